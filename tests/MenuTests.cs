/*
 * Checks the main menu, its dialogs and the mode menu: ad calls, link urls, the rate reminder,
 * sign-in, options, the first-visit message and the two animations. These tests use the same
 * scripted Play steps as the game tests. Escape on the mode menu returns to the main menu, which
 * is how the tests count visits.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuKeepsOneAdObjectAndCountsVisits()
    {
        // The start plus two returns by Escape make three main-menu visits, and the ad object is
        // still kept only once.
        Play.Start("click MainMenuCanvas PlayClicked", "key Escape", "click MainMenuCanvas PlayClicked", "key Escape");

        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.Single(Engine.Objects, o => o.name == "adGameObject");
        Assert.Equal(3, AppSettings.RateNagCounter);
        Assert.True(Play.Active("SignInButton"));
        Assert.False(Play.Active("OnlineButton"));
    }

    [Fact]
    public void RateNagOpensOnVisits14_28_56_112OnlyAndNeverOnceRated()
    {
        Play.Start();
        // Visits 2 to 121 are stepped one at a time. The reminder opens only on 14, 28, 56 and
        // 112, each double the one before.
        var opened = Enumerable.Range(2, 120).Where(visit =>
        {
            Play.Run("click MainMenuCanvas PlayClicked", "key Escape");
            var open = Play.Active("RateNagDialog");
            Play.Run("click RateNagDialog NoClicked");
            return open;
        });
        Assert.Equal(new[] { 14, 28, 56, 112 }, opened.ToArray());

        // Once rated, setting the counter to 13 and visiting again neither opens the reminder nor
        // raises the counter.
        Play.Start("click MainMenuCanvas RateClicked");
        AppSettings.RateNagCounter = 13;
        Play.Run("click MainMenuCanvas PlayClicked", "key Escape");
        Assert.False(Play.Active("RateNagDialog"));
        Assert.Equal(13, AppSettings.RateNagCounter);
    }

    [Fact]
    public void MainMenuLinksOpenTheirUrls()
    {
        Play.Start("click MainMenuCanvas WebClicked", "click MainMenuCanvas ShareFacebookClicked", "click MainMenuCanvas ShareTwitterClicked",
            "click MainMenuCanvas ShareMailClicked", "click MainMenuCanvas RateClicked");

        var id = Application.identifier;
        // Each share link carries the store address percent-encoded, ending in the package id.
        Assert.Equal(new[]
        {
            "url http://www.coingames.example",
            "url http://www.facebook.com/sharer.php?u=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3D" + id,
            "url https://twitter.com/intent/tweet?url=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3D" + id,
            "url mailto:?subject=Kronespill%20for%20Android&body=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3D" + id,
            "url http://play.google.com/store/apps/details?id=" + id,
        }, Play.Log.Where(l => l.StartsWith("url ")));
        Assert.True(AppSettings.HasRated);
    }

    [Fact]
    public void AboutDialogOpensLinksAndClosesOnCloseAndEscape()
    {
        Play.Start("click MessageDialog OkClicked", "click MainMenuCanvas AboutClicked", "click AboutDialog MailClicked",
            "click AboutDialog WebClicked", "click AboutDialog PrivacyClicked");
        Assert.True(Play.Active("AboutDialog"));
        Assert.Equal(new[]
        {
            "url mailto:apps@studio.example?subject=Kronespill%20v.1.0.1%20%28Android%29&body=",
            "url http://www.studio.example",
            "url http://studio.example/privacy/privacy_policy_kronespill.html",
        }, Play.Log.Where(l => l.StartsWith("url ")));

        Play.Run("click AboutDialog CloseClicked");
        Assert.False(Play.Active("AboutDialog"));
        Play.Run("click MainMenuCanvas AboutClicked", "key Escape");
        Assert.False(Play.Active("AboutDialog"));
        // Escape closes the dialog and does not quit.
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void ScoresAndSignInSignInAndSwitchTheButtons()
    {
        Play.Start("click MainMenuCanvas ScoresClicked");
        // Pressing Scores while signed out signs in first and then opens the leaderboards.
        Assert.Equal(new[] { "signed in", "leaderboards: " }, Play.Log.Where(l => l.StartsWith("sign") || l.StartsWith("leader")));
        Assert.False(Play.Active("SignInButton"));
        Assert.True(Play.Active("OnlineButton"));

        Play.Start("click MainMenuCanvas SignInClicked");
        Assert.True(Social.localUser.authenticated);
        Assert.True(Play.Active("OnlineButton"));
        Assert.False(Play.Active("SignInButton"));
    }

    [Fact]
    public void EscapeClosesAnOpenDialogThenQuits()
    {
        Play.Start("key Escape");
        Assert.False(Play.Active("MessageDialog"));
        Assert.False(Engine.QuitRequested);

        // With no dialog open, Escape quits.
        Play.Run("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void RateNagYesStoresAndOpensTheStoreNoAndEscapeDoNot()
    {
        Play.Start();
        // No and Escape both close the reminder without marking the app as rated. The counter is
        // set back to 13 before each, so the next visit opens the reminder again.
        foreach (var close in new[] { "click RateNagDialog NoClicked", "key Escape" })
        {
            AppSettings.RateNagCounter = 13;
            Play.Run("click MainMenuCanvas PlayClicked", "key Escape");
            Assert.True(Play.Active("RateNagDialog"));
            Play.Run(close);
            Assert.False(Play.Active("RateNagDialog"));
            Assert.False(AppSettings.HasRated);
        }

        AppSettings.RateNagCounter = 13;
        Play.Run("click MainMenuCanvas PlayClicked", "key Escape", "click RateNagDialog YesClicked");
        Assert.False(Play.Active("RateNagDialog"));
        Assert.True(AppSettings.HasRated);
        Assert.Equal("url http://play.google.com/store/apps/details?id=" + Application.identifier, Play.Log.Last());
    }

    [Fact]
    public void MessageDialogShowsOnTheFirstVisitOnly()
    {
        Play.Start();
        Assert.True(Play.Active("MessageDialog"));
        Play.Run("click MessageDialog OkClicked");
        Assert.False(Play.Active("MessageDialog"));

        Play.Run("click MainMenuCanvas PlayClicked", "key Escape");
        Assert.False(Play.Active("MessageDialog"));
    }

    [Fact]
    public void OptionsLoadAndStoreTheSettingsAndSoundOffSilencesTheGame()
    {
        Play.Start("click MainMenuCanvas PlayClicked", "click OptionsDialog Open");
        Assert.True(Play.Get<Toggle>("SoundToggle").isOn);
        Assert.True(Play.Get<Toggle>("PostScoreToggle").isOn);
        Play.Run("toggle SoundToggle", "toggle PostScoreToggle");
        Assert.False(AppSettings.Sound);
        Assert.False(AppSettings.PostScores);
        Play.Run("click OptionsDialog CloseClicked");
        Assert.False(Play.Active("OptionsDialog"));
        Play.Run("click OptionsDialog Open");
        Assert.False(Play.Get<Toggle>("SoundToggle").isOn);
        var options = Play.Get<OptionsDialogBehavior>("OptionsDialog");
        Play.Run("key Escape");
        Assert.False(options.IsOpen);
        Assert.Equal("MainMenu", Engine.SceneName);

        // With sound off a tap still fires a coin, but no sound line is logged.
        Play.Run("click MainMenuCanvas PlayClicked", "click NormalButton ButtonClicked", "tap RedButton");
        Assert.Equal("49", Play.Text("CoinsText"));
        Assert.DoesNotContain(Play.Log, l => l.StartsWith("sound"));
    }

    [Theory]
    [InlineData("NormalButton", ModeType.Normal)]
    [InlineData("TimeButton", ModeType.Time)]
    [InlineData("BonusButton", ModeType.Bonus)]
    public void SelectModeStoresTheModeAndLoadsTheGame(string button, ModeType modeType)
    {
        Play.Start("click MainMenuCanvas PlayClicked");
        // Opening the mode menu leaves the banner shown as the last ad call.
        Assert.Equal("banner shown", Play.Log.Last());
        Play.Run("key Escape");
        Assert.Equal("MainMenu", Engine.SceneName);

        Play.Run("click MainMenuCanvas PlayClicked", "click " + button + " ButtonClicked");
        Assert.Equal(modeType, GameHelper.SelectedModeType);
        Assert.Equal("Game", Engine.SceneName);
    }

    [Fact]
    public void SignWobblesOnceAndIgnoresClicksWhileRunning()
    {
        Play.Start("click Sign Animate");
        Assert.True(Play.Active("SignClickedImage"));
        Assert.False(Play.Active("SignImage"));
        // A second click while the wobble runs is ignored, so the animation finishes only once.
        Play.Run("wait 0.2", "click Sign Animate", "wait 0.15");
        Assert.NotEqual(0f, Play.Find("SignClickedImage").transform.localEulerAngles.z);

        Play.Run("wait 0.1");
        Assert.Equal(1, Play.Count("sign animation finished"));
        Assert.False(Play.Get<MenuSignAnimationBehaviour>("Sign").GetIsAnimating());
        Assert.False(Play.Active("SignClickedImage"));
        Assert.True(Play.Active("SignImage"));
        Assert.Equal(0f, Play.Find("SignClickedImage").transform.localPosition.x);
    }

    [Fact]
    public void ShootingStarFliesFadingInAndOutAfterItsWaitAndReturns()
    {
        Play.Start();
        var star = Play.Find("ShootingStarRight");
        float maxAlpha = 0, lastAlpha = 0;
        int waitFrames = 0, flightFrames = 0;
        // The star rests at x = 300. The first loop counts frames until it moves, and the second
        // counts frames until it is back.
        for (; star.transform.position.x == 300f; waitFrames++)
            Engine.Frame();
        for (; star.transform.position.x != 300f; flightFrames++)
        {
            lastAlpha = star.GetComponent<Image>().color.a;
            maxAlpha = System.Math.Max(maxAlpha, lastAlpha);
            Engine.Frame();
        }
        // 240 to 901 frames is a wait of 4 to about 15 s at 60 frames a second.
        Assert.InRange(waitFrames, 240, 901);
        Assert.InRange(flightFrames, 85, 150);
        Assert.True(maxAlpha > 0.9f);
        Assert.True(lastAlpha < 0.1f);
        // Comparing as strings rounds to two decimals, so a small float error after the flight
        // still passes.
        Assert.Equal(new Vector3(300, 0, 0).ToString(), star.transform.position.ToString());
    }

    [Fact]
    public void AdsHideInGameShowOnSelectModeReloadEvery10thAndInterstitialEvery30th()
    {
        Play.Start("click MainMenuCanvas PlayClicked", "click NormalButton ButtonClicked");
        Assert.Equal(new[] { "banner loaded", "banner shown", "banner hidden" }, Play.Log.Where(l => l.StartsWith("banner")));

        var ads = Play.Get<AdBehaviour>("adGameObject");
        Play.Log.Clear();
        for (int call = 1; call <= 10; call++)
        {
            ads.ShowBannerWithReload();
            // Only every tenth banner call reloads.
            Assert.Equal(call == 10 ? 1 : 0, Play.Count("banner loaded"));
        }
        for (int call = 1; call <= 60; call++)
        {
            ads.ShowWithReload();
            // Every 30th call shows an interstitial, so call / 30 is the running count.
            Assert.Equal(call / 30, Play.Count("interstitial shown"));
        }
        // Ten banner shows plus 58 from the 60 interstitial calls: the two calls that show an
        // interstitial show no banner.
        Assert.Equal(10 + 58, Play.Count("banner shown"));
    }

    [Fact]
    public void HighscoreTextShowsTheStringAsGiven()
    {
        Play.Start("click MainMenuCanvas PlayClicked", "click Highscore SetFormattedHighscore 0042");
        Assert.Equal("0042", Play.Text("Highscore"));
    }
}
