/*
 * Tests that the game scene's free-standing UI parts animate, count and time correctly by driving
 * them through Play's text commands. Each test checks transforms, colours, texts and log lines.
 * Timer checks sleep the thread before a wait command, so both real time and simulated time pass.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game scene's parts that no script drives, clicked as the example does.</summary>
public class PartsTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from cleared prefs and a
    /// freshly entered Normal game.
    /// </summary>
    public PartsTests()
    {
        Play.Start("click MainMenuCanvas PlayClicked", "click NormalButton ButtonClicked");
    }

    [Fact]
    public void FadingTextSlidesDownFadesThenHidesAndIsPutBack()
    {
        // After 0.5 s the text is mid-animation: part way down, near -100, and partly faded.
        Play.Run("click FadeText Animate", "wait 0.5");
        var text = Play.Get<Text>("FadeTextText");
        Assert.True(text.gameObject.activeSelf);
        Assert.InRange(text.transform.position.y, -110f, -90f);
        Assert.InRange(text.color.a, 0.5f, 0.7f);

        // At 1.3 s in total the animation is over, so the text is hidden with its y back at 0 and
        // full alpha.
        Play.Run("wait 0.8");
        Assert.False(text.gameObject.activeSelf);
        Assert.Equal(0f, text.transform.position.y);
        Assert.Equal(1f, text.color.a);
    }

    [Fact]
    public void ScoreShowsInTextAndShadowAndThePlusDropsFadesAndResets()
    {
        Play.Run("click Score AddScore", "click Score AddScore");
        // The shadow must mirror the value after each AddScore.
        Assert.Equal(("2", "2"), (Play.Text("ScoreValue"), Play.Text("ScoreShadow")));

        // After 0.2 s the plus is mid-drop and half transparent. The wait of 0.3 s later ends it.
        Play.Run("click Score AnimatePluss 1", "wait 0.2");
        var plus = Play.Get<Text>("ScorePluss");
        Assert.True(plus.gameObject.activeSelf);
        Assert.InRange(plus.transform.localPosition.y, -50f, -30f);
        Assert.InRange(plus.color.a, 0.3f, 0.6f);
        Play.Run("wait 0.3");
        Assert.False(plus.gameObject.activeSelf);
        Assert.Equal((0f, 1f), (plus.transform.localPosition.y, plus.color.a));

        Play.Run("click Score Reset");
        Assert.Equal("0", Play.Text("ScoreValue"));
    }

    [Fact]
    public void TimeBarStartsHalfGrowsShrinksWithTheClockAndFinishesOnce()
    {
        var bar = Play.Get<TimeBehaviour>("TimeBar");
        var foreground = (RectTransform)Play.Find("TimeForeground").transform;
        Play.Run("click TimeBar StartTimer");
        Assert.InRange(foreground.sizeDelta.x, 150f, 160f);
        Play.Run("click TimeBar AddTime 2000");
        var grown = foreground.sizeDelta.x;
        Assert.InRange(grown, 214f, 224f);
        // The sleep of 100 ms plus a wait of 0.02 s should shrink the bar by between 3 and 60
        // units.
        Thread.Sleep(100);
        Play.Run("wait 0.02");
        Assert.InRange(foreground.sizeDelta.x, grown - 60f, grown - 3f);

        // This removes enough time to empty the bar. The wait of 0.5 s then checks that "time
        // finished" is logged only once.
        Play.Run("click TimeBar AddTime -6900");
        Thread.Sleep(200);
        Play.Run("wait 0.5");
        Assert.Equal(1, Play.Count("time finished"));
        Assert.True(bar.IsFinished);
        Assert.False(bar.IsTimeRunning);
        Assert.Equal(0f, foreground.sizeDelta.x);

        Play.Run("click TimeBar Reset", "click TimeBar SetDisabled");
        Assert.Equal(160f, foreground.sizeDelta.x);
        Assert.False(bar.IsFinished);
        Assert.True(Play.Active("TimeDisabled"));
        // After Stop, the width must stay frozen while time passes.
        Play.Run("click TimeBar StartTimer", "click TimeBar Stop");
        var stopped = foreground.sizeDelta.x;
        Thread.Sleep(100);
        Play.Run("wait 0.1");
        Assert.False(bar.IsTimeRunning);
        Assert.Equal(stopped, foreground.sizeDelta.x);
    }
}
