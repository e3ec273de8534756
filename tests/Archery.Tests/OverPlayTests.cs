using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;
using Xunit;

public class OverPlayTests
{
    private static bool Logged(string text) { return Game.Log.Any(l => l.Contains(text)); }

    [Fact]
    public void EscapeOnTheSplashQuitsTheApplication()
    {
        Game.Start(Level.Splash);
        Game.Do("wait 0.5", "key Escape", "wait 0.1");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("Application.Quit", Game.Log);
    }

    [Fact]
    public void TabAndButton4FadeTheBowPanelInAndOutFreeingAndLockingTheCursor()
    {
        Game.Start(Level.World);
        CanvasGroup panel = Game.Find<BowPanelController>().GetComponent<CanvasGroup>();
        Game.Run(0.5f);
        Assert.Equal(0f, panel.alpha);
        Game.Do("key Tab", "wait 0.25");
        Assert.InRange(panel.alpha, 0.3f, 0.7f);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Game.Do("wait 0.35");
        Assert.Equal(1f, panel.alpha);
        Game.Do("button \"Button 4\"", "wait 0.6");
        Assert.Equal(0f, panel.alpha);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Game.Do("key Tab", "wait 0.6");
        Assert.Equal(1f, panel.alpha);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void TheFpsCounterAndTheCameraLogsRunOnlyInADevelopmentBuild()
    {
        Game.Start(Level.LevelOne, development: true);
        Text fps = Game.Find<FPSCounter>().GetComponentInChildren<Text>();
        Game.Run(0.4f);
        Assert.Equal("", fps.text);
        Game.Run(0.2f);
        Assert.Equal("59 FPS", fps.text);
        Game.Start(Level.LevelOne);
        Game.Run(1f);
        Assert.Null(Game.Find<FPSCounter>());

        Game.Start(Level.Splash, development: true);
        Game.Run(0.1f);
        Assert.Equal(new[] { "LogCameraFOV:  at Start(), 60", "LogCameraFOV:  at FixedUpdate(), 60", "LogCameraFOV:  at EndOfFrame, 60" },
            Game.Log.Where(l => l.Contains(" at ")).ToArray());
        Assert.Equal(6, Game.Log.Count(l => l == "LogCameraFOV: 60"));
        Assert.Equal(6, Game.Log.Count(l => l == "Head rotation: (0.0, 0.0, 0.0, 1.0)"));
        Game.Start(Level.Splash);
        Game.Run(0.1f);
        Assert.DoesNotContain(Game.Log, l => l.StartsWith("LogCameraFOV") || l.StartsWith("Head rotation"));
    }
}
