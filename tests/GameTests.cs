/*
 * Drives the coin-pusher game through scripted steps (clicks, taps, hits, waits and keys) and
 * checks the texts, active objects, coin counts and the log of sounds, urls and scores that
 * result. Every test but the last opens with Play.Start, either directly or through StartGame, and
 * then goes on with Play.Run, Play.Fire or raw Engine.Frame calls, so steps happen in the order
 * written, frame after frame. The last test instead launches the example program twice on one
 * working folder, to check that the best score is written to disk and read back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>Starts a round in the mode; slot hits count only 1.2 s of wall clock after the start.</summary>
    private static void StartGame(string modeButton, bool waitForSlots = false)
    {
        Play.Start("click MainMenuCanvas PlayClicked", "click " + modeButton + " ButtonClicked");
        if (waitForSlots)
            Thread.Sleep(1250);
    }

    [Fact]
    public void NormalRoundFiresScoresReturnsAndRemovesCoins()
    {
        StartGame("NormalButton", true);
        // A normal round starts with 50 coins, and the tap fires one coin and takes it off the
        // counter, going from 50 to 49.
        Assert.Equal("50", Play.Text("CoinsText"));

        Play.Run("tap RedButton");
        Assert.Equal("49", Play.Text("CoinsText"));
        Assert.Equal(1, Play.Coins());
        // Hitting a pin and then slot 1 scores 1 and leaves the coin count at 1.
        Play.Run("wait 0.6", "hit Pin1", "hit Slot1");
        Assert.Equal(1, Play.Coins());
        Assert.Equal("001", Play.Text("ScoreText"));

        Play.Fire();
        Play.Run("hit ReturnLeft");
        Assert.Equal(2, Play.Coins());
        Play.Run("hit BottomSensor");
        Play.Fire();
        // ReturnLeftFull pays out after a delay that the 1.5 s wait covers; by then the score has
        // gone from 1 to 5 and four coins have joined the fired one.
        Play.Run("hit ReturnLeftFull", "wait 1.5");
        Assert.Equal("005", Play.Text("ScoreText"));
        Assert.Equal(1 + 4, Play.Coins());
        Play.Run("hit BottomSensor");

        // The three TapSounds line up with the tap and the two Play.Fire calls, so this order also
        // fixes which hit plays which sound between them.
        Assert.Equal(new[] { "sound TapSound", "sound ClickSound", "sound TapSound", "sound CoinDelayedSound", "sound TapSound", "sound CoinSound" },
            Play.Log.Where(l => l.StartsWith("sound ")));
    }

    [Fact]
    public void SlotsReleaseFromTheFullestColumnsTiesTowardsTheMiddleAndTopsRefill()
    {
        StartGame("NormalButton", true);
        Play.Fire();
        Play.Run("hit Slot4");
        // Slot 4 takes one coin from each of the two middle columns, 7 and 8; the next slot 4 hit
        // takes from 6 and 9, so among equally full columns the ones nearest the middle go first.
        Assert.Equal((11, 11), (Play.Column(7), Play.Column(8)));
        Play.Fire();
        Play.Run("hit Slot4");
        Assert.Equal((11, 11), (Play.Column(6), Play.Column(9)));
        Play.Fire();
        Play.Run("hit Slot3");
        Assert.Equal(new[] { 12, 12, 12, 11, 11, 11, 11, 11, 11, 11, 11, 12, 12, 12 }, Enumerable.Range(1, 14).Select(Play.Column));
        Play.Fire();
        Play.Run("hit Slot2", "wait 0.3");
        // After the four hits the columns hold 11 fewer coins than the full 14 × 12 = 168, which
        // is 2 + 2 + 4 + 3, and those 11 coins are on the board beside the fired one.
        Assert.Equal(14 * 12 - 11, Enumerable.Range(1, 14).Sum(Play.Column));
        Assert.Equal("014", Play.Text("ScoreText"));
        Assert.Equal(1 + 11, Play.Coins());

        // A coin reaching the top of column 7 refills it to 12 and leaves the board, taking the
        // count from 11 to 10. On column 1, which is already full, the top hit changes neither the
        // column nor the count.
        Play.Run("hit CoinColumn7Top");
        Assert.Equal(12, Play.Column(7));
        Assert.Equal(1 + 10, Play.Coins());
        Play.Run("hit CoinColumn1Top");
        Assert.Equal(12, Play.Column(1));
        Assert.Equal(1 + 10, Play.Coins());
    }

    [Fact]
    public void RedButtonForceGrowsWithTheHoldUpToOne()
    {
        StartGame("NormalButton");
        // The number after the tap is the hold in seconds, so a 0.5 s hold should give a factor
        // near 0.5, and the later 2 s hold must stop at 1.
        Play.Run("tap RedButton 0.5");
        var half = Force(Engine.Objects.First(o => o.name == "Coin(Clone)"));
        Assert.Equal(1f, Play.Find("ForceTop").transform.localScale.y);
        Assert.False(Play.Active("RedButtonOn"));
        Play.Run("wait 0.6", "tap RedButton 2");
        // Engine.Objects keeps creation order, so Last picks the newest coin that has a launch
        // velocity.
        var full = Force(Engine.Objects.Last(o => o.name == "Coin(Clone)" && o.GetComponent<Rigidbody2D>().velocity.x != 0));

        Assert.InRange(half, 0.45f, 0.55f);
        Assert.Equal(1f, full, 3);
    }

    private static float Force(GameObject coin)
    {
        // Works the hold factor back out of the launch velocity. The stub's AddForce adds force ×
        // 0.02, and the coin flies left, so −vx / 0.02 gives the force, which the formula takes to
        // be 10 + 300 × factor. For example, vx = −3.2 gives (160 − 10) / 300 = 0.5.
        return (-coin.GetComponent<Rigidbody2D>().velocity.x / 0.02f - 10f) / 300f;
    }

    [Fact]
    public void TimeModeRoundEndsWhenTimeIsUpAndTheNextStartsFresh()
    {
        StartGame("TimeButton");
        var panel = Play.Get<TimeCoinsPanelBehaviour>("TimeCoinsPanel");
        // Time mode starts at 60 and its clock does not run until the first tap; a restart puts
        // both back.
        Assert.Equal("60", Play.Text("CoinsText"));
        Assert.False(panel.IsTimeRunning());
        Play.Run("tap RedButton", "wait 2", "tap RestartButton", "wait 2");
        Assert.Equal("60", Play.Text("CoinsText"));
        Assert.False(panel.IsTimeRunning());
        // After 58 s the clock still runs and the round is not over; 6 s more pass the limit and
        // open the game-over dialog.
        Play.Run("tap RedButton", "wait 58");
        Assert.True(panel.IsTimeRunning());
        Assert.False(Play.Active("GameOverDialog"));

        Play.Run("wait 6");
        Assert.True(Play.Active("GameOverDialog"));
        Assert.Equal("Time", Play.Text("ModeText"));
        // 0.5 s is 30 frames at the stub's 1/60 s step, which is the guard the dialog keeps before
        // a close counts.
        Play.Run("wait 0.5", "click GameOverDialog CloseGameOver");
        Assert.Equal("60", Play.Text("CoinsText"));
        Assert.False(panel.IsTimeRunning());
        Play.Run("tap RedButton");
        Assert.True(panel.IsTimeRunning());
    }

    [Fact]
    public void TimeModeCoinsOutStopsTheCountdownAndEndsOnce()
    {
        StartGame("TimeButton");
        Play.Run("click TimeCoinsPanel SetCount 20");
        var panel = Play.Get<TimeCoinsPanelBehaviour>("TimeCoinsPanel");
        // With 20 coins left, firing until the panel is finished uses them all, and the clock must
        // then stop.
        while (!panel.IsFinished())
            Play.Fire();
        Assert.False(panel.IsTimeRunning());

        Play.Run("wait 12");
        // Twelve more seconds play PlingSound only once, so the end of the round is signalled a
        // single time.
        Assert.Equal(1, Play.Count("sound PlingSound"));

        // With 2 coins, the first UseCoin returns true and the panel is not finished; the second
        // returns false and finishes the panel.
        panel.SetCount(2);
        Assert.True(panel.UseCoin());
        Assert.False(panel.IsFinished());
        Assert.False(panel.UseCoin());
        Assert.True(panel.IsFinished());
    }

    [Fact]
    public void BonusModeThreeInARowAddsCoinsAndTurnsAnotherSlotGreen()
    {
        StartGame("BonusButton", true);
        Assert.True(Play.Active("FrontBonus"));
        Assert.False(Play.Active("Front"));
        var diodes = Enumerable.Range(1, 5).Select(i => Play.Get<SlotDiodesBehaviour>("Diodes" + i)).ToArray();

        // Each hit on slot 1 lights one more white diode on that slot.
        for (int hit = 1; hit <= 3; hit++)
        {
            Play.Fire();
            Play.Run("hit Slot1");
            Assert.Equal(hit, diodes[0].GetWhiteCount());
        }
        // After three in a row the counter still reads 50, BonusSound has played once, and exactly
        // one slot other than slot 1 has turned green.
        Assert.Equal("50", Play.Text("CoinsText"));
        Assert.Equal(1, Play.Count("sound BonusSound"));
        var green = Array.FindIndex(diodes, d => d.GetIsGreen());
        Assert.Single(diodes, d => d.GetIsGreen());
        Assert.NotEqual(0, green);

        Play.Fire();
        Play.Run("hit Slot" + (green + 1));
        // The expected score is 3 from the slot 1 hits, plus the green slot's value from the
        // table, plus a bonus of 10; for slot 3 that is 3 + 7 + 10 = 20.
        Assert.Equal(3 + new[] { 1, 3, 7, 2, 1 }[green] + 10, Play.Get<ScorePanelBehaviour>("ScorePanel").GetScore());
        Assert.Equal(2, Play.Count("sound BonusSound"));
        Assert.True(Play.Child("Diodes" + (green + 1), "GreenHit").activeSelf);
        // The green hit clears every white diode, and GreenHit goes off again within 1.1 s.
        Assert.All(diodes, d => Assert.Equal(0, d.GetWhiteCount()));
        Play.Run("wait 1.1");
        Assert.False(Play.Child("Diodes" + (green + 1), "GreenHit").activeSelf);
    }

    [Fact]
    public void BonusDiodesClearOnAMissAndAnyOtherSlotCanTurnGreen()
    {
        StartGame("BonusButton", true);
        var diodes = Enumerable.Range(1, 5).Select(i => Play.Get<SlotDiodesBehaviour>("Diodes" + i)).ToArray();
        Play.Fire();
        Play.Run("hit Slot1");
        Play.Fire();
        Play.Run("hit MissSensor");
        // A miss clears the run of white diodes.
        Assert.Equal(0, diodes[0].GetWhiteCount());

        Play.Fire();
        Play.Run("hit Slot2");
        Play.Fire();
        Play.Run("hit Slot1");
        // A hit on another slot clears the run on the slot before, so only the latest slot holds a
        // count.
        Assert.Equal((0, 1), (diodes[1].GetWhiteCount(), diodes[0].GetWhiteCount()));

        var greens = new bool[5];
        // The green slot is chosen at random; 40 hits make many green turns, so every slot except
        // slot 1 is expected to have been green at least once.
        for (int hit = 0; hit < 40; hit++)
        {
            Play.Fire();
            Play.Run("hit Slot1");
            for (int i = 0; i < 5; i++)
                greens[i] |= diodes[i].GetIsGreen();
        }
        Assert.Equal(new[] { false, true, true, true, true }, greens);
    }

    [Fact]
    public void GameOverShowsTheRoundPostsItWhenSignedInAndClosesAfterItsGuard()
    {
        Play.Start("click MainMenuCanvas SignInClicked", "click MainMenuCanvas PlayClicked", "click NormalButton ButtonClicked",
            "click TimeCoinsPanel SetCount 1", "click ScorePanel AddScore 42", "tap RedButton", "wait 2.9");
        Assert.False(Play.Active("GameOverDialog"));
        Play.Run("wait 0.2");
        Assert.True(Play.Active("GameOverDialog"));
        Assert.Equal(("42", "Normal", "042"), (Play.Text("GameOverScoreText"), Play.Text("ModeText"), Play.Text("HighText")));
        Assert.True(Play.Active("NewHighscoreImage"));
        Assert.False(Play.Active("SignInPanel"));
        // Signing in at the start means the score is posted to the normal board and SignInPanel
        // stays hidden.
        Assert.Contains("score 42 reported to leaderboard_normal", Play.Log);
        Play.Run("wait 1");
        // A second later ScorePostedPanel has slid above y = 70.
        Assert.True(Play.Find("ScorePostedPanel").transform.localPosition.y > 70f);

        Play.Run("click GameOverDialog MainMenuClicked");
        Assert.Equal("MainMenu", Engine.SceneName);
    }

    [Fact]
    public void GameOverCloseIsIgnoredFor30FramesThenStartsANewRound()
    {
        StartGame("NormalButton");
        Play.Run("click ScorePanel AddScore 5");
        var gameOver = Play.Get<GameOverBehaviour>("GameOverDialog");
        gameOver.ShowGameOver(5, ModeType.Normal);
        Assert.True(Play.Active("SignInPanel"));
        Assert.DoesNotContain(Play.Log, l => l.StartsWith("score "));
        Play.Run("key Escape");
        // The frame count starts at 4 to include the frames the Escape step already ran. The close
        // just before the last frame is ignored and the one right after it succeeds, so the length
        // of the guard is checked to the frame.
        for (int frame = 4; frame < 29; frame++)
            Engine.Frame();
        gameOver.CloseGameOver();
        Assert.True(gameOver.IsOpen);
        Engine.Frame();
        gameOver.CloseGameOver();
        Assert.False(gameOver.IsOpen);
        // Closing starts a new round, so the score is back at 000.
        Assert.Equal("000", Play.Text("ScoreText"));

        // A score of 3, below the stored 5, shows no new-highscore image, and the high text stays
        // at 005.
        gameOver.ShowGameOver(3, ModeType.Normal);
        Assert.False(Play.Active("NewHighscoreImage"));
        Assert.Equal("005", Play.Text("HighText"));
        // Once the guard has passed, Escape closes the dialog without leaving the Game scene.
        Play.Run("wait 0.5", "key Escape");
        Assert.False(gameOver.IsOpen);
        Assert.Equal("Game", Engine.SceneName);
    }

    [Fact]
    public void SignInFromGameOverHidesThePanelAndPostsTheKeptScore()
    {
        StartGame("NormalButton");
        Play.Run("click TimeCoinsPanel SetCount 1", "click ScorePanel AddScore 7", "tap RedButton", "wait 3.5");
        // Signed out, the dialog opens with the sign-in panel showing.
        Assert.True(Play.Active("SignInPanel"));

        // Signing in from the dialog hides the panel and posts the score the dialog kept.
        Play.Run("click GameOverDialog SignInClicked");
        Assert.True(Social.localUser.authenticated);
        Assert.False(Play.Active("SignInPanel"));
        Assert.Contains("score 7 reported to leaderboard_normal", Play.Log);
    }

    [Fact]
    public void ButtonsRestartGoBackAndToTheMenuAndEscapeLeadsBack()
    {
        StartGame("NormalButton");
        Play.Run("click ScorePanel AddScore 5", "tap RedButton", "tap RestartButton");
        Assert.Equal(("000", "50"), (Play.Text("ScoreText"), Play.Text("CoinsText")));
        Play.Run("tap MenuButton");
        Assert.Equal("MainMenu", Engine.SceneName);
        Play.Run("click MainMenuCanvas PlayClicked", "click NormalButton ButtonClicked", "tap BackButton");
        Assert.Equal("SelectMode", Engine.SceneName);

        Play.Run("click NormalButton ButtonClicked");
        Play.Get<GameOverBehaviour>("GameOverDialog").ShowGameOver(0, ModeType.Normal);
        Play.Run("key Escape");
        Assert.Equal("Game", Engine.SceneName);
        // With the guard passed, the first Escape closes the dialog and the second goes back to
        // SelectMode.
        Play.Run("wait 0.5", "key Escape", "key Escape");
        Assert.Equal("SelectMode", Engine.SceneName);
    }

    [Fact]
    public void RestartClearsTheFinishingWaitAndAReturnColumnPayout()
    {
        StartGame("NormalButton");
        Play.Fire();
        // The restart comes after ReturnLeftFull but before its delayed payout. No coin may then
        // appear at x = −2.4, the column keeps Coin4, and the one-coin finish must not open the
        // dialog.
        Play.Run("click TimeCoinsPanel SetCount 1", "tap RedButton", "hit ReturnLeftFull", "tap RestartButton", "wait 3.5");
        Assert.False(Play.Active("GameOverDialog"));
        Assert.Equal(0, Engine.Objects.Count(o => o.name == "Coin(Clone)" && o.transform.position.x == -2.4f));
        Assert.True(Play.Child("CoinColumnReturnLeft", "Coin4").activeSelf);
        Play.Run("tap RedButton");
        Assert.Equal("49", Play.Text("CoinsText"));

        Play.Fire();
        // After a payout, a restart refills the column; a later ReturnLeftFull then takes Coin4
        // within 0.25 s and leaves Coin3.
        Play.Run("hit ReturnLeftFull", "wait 1.5", "tap RestartButton");
        Play.Fire();
        Play.Run("hit ReturnLeftFull", "wait 0.25");
        Assert.False(Play.Child("CoinColumnReturnLeft", "Coin4").activeSelf);
        Assert.True(Play.Child("CoinColumnReturnLeft", "Coin3").activeSelf);
    }

    [Fact]
    public void TutorialsOpenOnTheFirstGameAndFirstBonusVisitOnly()
    {
        // The first game opens the normal tutorial, and the first bonus visit opens the bonus one;
        // later visits open neither.
        StartGame("NormalButton");
        Assert.True(Play.Active("TutorialImage"));
        Play.Run("click Tutorial Close");
        Assert.False(Play.Active("Tutorial"));
        Play.Run("tap BackButton", "click BonusButton ButtonClicked");
        Assert.True(Play.Active("TutorialBonusImage"));
        Assert.False(Play.Active("TutorialImage"));
        Play.Run("tap BackButton", "click BonusButton ButtonClicked");
        Assert.False(Play.Active("Tutorial"));
        Play.Run("tap BackButton", "click NormalButton ButtonClicked");
        Assert.False(Play.Active("Tutorial"));
    }

    [Fact]
    public void HighscoresAreKeptPerModeAndPostedOnlyWhenSignedInWithPostingOn()
    {
        Play.Start();
        // A score equal to the best is not a new best. Each mode keeps its own best, and the best
        // is shown with three digits.
        Assert.True(HighscoreManager.HandleScore(10, ModeType.Normal, ok => { }));
        Assert.False(HighscoreManager.HandleScore(10, ModeType.Normal, ok => { }));
        Assert.True(HighscoreManager.HandleScore(5, ModeType.Time, ok => { }));
        Assert.Equal(("010", "005", "000"), (HighscoreManager.GetFormattedHighScore(ModeType.Normal),
            HighscoreManager.GetFormattedHighScore(ModeType.Time), HighscoreManager.GetFormattedHighScore(ModeType.Bonus)));

        var answers = 0;
        // Once signed in through the plug-in, posting off gives no report and no callback. With
        // posting on there is one report and the callback gets true, so answers ends at 1 rather
        // than 100 or 2.
        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
        AppSettings.PostScores = false;
        HighscoreManager.HandleScore(3, ModeType.Bonus, ok => answers++);
        AppSettings.PostScores = true;
        HighscoreManager.HandleScore(4, ModeType.Bonus, ok => answers += ok ? 1 : 100);
        Assert.Equal(new[] { "score 4 reported to leaderboard_bonus" }, Play.Log.Where(l => l.StartsWith("score ")));
        Assert.Equal(1, answers);
    }

    [Fact]
    public void BestScoreOutlivesTheProgram()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        // Both runs share a working folder, where PlayerPrefs keeps its file, so the second run's
        // 5 does not replace the 42.
        var first = RunExample(folder, 42);
        var second = RunExample(folder, 5);

        Assert.Contains("  text HighText: 042", first);
        Assert.Contains("  text GameOverScoreText: 5", second);
        Assert.Contains("  text HighText: 042", second);
    }

    private static string[] RunExample(string folder, int score)
    {
        // The steps go to the example program's standard input, which is closed so the program
        // reaches its end. All of its output is then read before waiting for it to exit.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var process = Process.Start(start);
        process.StandardInput.Write("click MainMenuCanvas PlayClicked\nclick NormalButton ButtonClicked\nclick TimeCoinsPanel SetCount 1\n"
            + "click ScorePanel AddScore " + score + "\ntap RedButton\nwait 3.2\nshow\n");
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd().Split('\n');
        process.WaitForExit();
        return output;
    }
}
