using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelpersTests
{
    private static T Named<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().First(c => c.name == name);
    }

    private static float FadeAlpha(OVRFade fade) { return Kit.Get<Material>(fade, "m_FadeMaterial").color.a; }

    [Fact]
    public void LevelFadesInFromBlackAndEveryEyeCameraFadesAndEntersGuiMode()
    {
        Game.Start(Level.LevelOne);
        OVRFade[] fades = Object.FindObjectsOfType<OVRFade>();
        Assert.Equal(2, fades.Length);
        Game.Run(1.5f);
        Assert.All(fades, f => Assert.InRange(FadeAlpha(f), 0.45f, 0.55f));
        Game.Run(1.6f);
        Assert.All(fades, f => Assert.False(Kit.Get<bool>(f, "m_IsFading")));

        OVRFade.FadeOutAll();
        Game.Run(3.1f);
        Assert.All(fades, f => Assert.Equal(1f, FadeAlpha(f)));
        OVRFade.ResetAll();
        Assert.All(fades, f => Assert.False(Kit.Get<bool>(f, "m_IsFading")));
        OVRFade.BlackOutAll();
        Assert.All(fades, f => Assert.True(Kit.Get<bool>(f, "m_IsFading")));

        Camera eye = fades[0].GetComponent<Camera>();
        OVRFade.EnterGUIModeAll();
        Assert.Equal(1 << LayerMask.NameToLayer("UI"), eye.cullingMask);
        Assert.Equal(CameraClearFlags.SolidColor, eye.clearFlags);
        OVRFade.ExitGUIModeAll();
        Assert.Equal(-1, eye.cullingMask);
        Assert.Equal(CameraClearFlags.Skybox, eye.clearFlags);
    }

    [Fact]
    public void HoldingLeftShoulderZoomsEveryCameraToThreeQuartersAndReleasingRestores()
    {
        Game.Start(Level.World);
        Camera head = Camera.main;
        Camera left = Named<Camera>("LeftEyeAnchor"), ui = Named<Camera>("UI Camera");
        Game.Do("wait 0.2", "button LeftShoulder down", "wait 0.1");
        Assert.Equal(45f, head.fieldOfView);
        Assert.Equal(45f, left.fieldOfView);
        Assert.Equal(45f, ui.fieldOfView);
        Game.Do("button LeftShoulder up", "wait 0.1");
        Assert.Equal(60f, head.fieldOfView);
        Assert.Equal(60f, left.fieldOfView);
        Assert.Equal(60f, ui.fieldOfView);
    }

    [Fact]
    public void ZoomReturnsToTheViewRecordedAfterTheFirstFixedUpdate()
    {
        Game.Start(Level.World);
        Camera head = Camera.main;
        head.fieldOfView = 90f;
        Game.Do("wait 0.2", "button LeftShoulder down", "wait 0.1");
        Assert.Equal(67.5f, head.fieldOfView);
        Game.Do("button LeftShoulder up", "wait 0.1");
        Assert.Equal(90f, head.fieldOfView);
    }

    private class GazeCounter : MonoBehaviour
    {
        public int count;
        private void OnPlayerGaze() { count++; }
    }

    [Fact]
    public void GazeTellsTheBodiesInFrontOfTheHeadTenTimesASecond()
    {
        Game.Start(Level.LevelOne);
        GazeCounter left = Named<Position>("Position 0").gameObject.AddComponent<GazeCounter>();
        GazeCounter right = Named<Position>("Position 2").gameObject.AddComponent<GazeCounter>();
        Game.Do("look -90 0", "wait 1");
        Assert.InRange(left.count, 9, 11);
        Assert.Equal(0, right.count);
    }

    [Fact]
    public void APositionLightsItsGlowOnlyWhileInView()
    {
        Game.Start(Level.LevelOne);
        Position position = Named<Position>("Position 0");
        GameObject glow = Kit.Get<GameObject>(position, "m_highlightGlow");
        Game.Run(0.1f);
        Assert.False(glow.activeSelf);
        Vector3 d = position.transform.position - Camera.main.transform.position;
        Commands.Look(Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg);
        Game.Run(0.1f);
        Assert.True(position.IsInView);
        position.SetGlowState(true);
        Assert.True(glow.activeSelf);
        Game.Do("look 90 0", "wait 0.1");
        Assert.True(position.IsInRearView);
        position.SetGlowState(true);
        Assert.False(glow.activeSelf);
    }

    [Fact]
    public void VersionTextShowsTheShippedBundleVersion()
    {
        Game.Start(Level.World);
        Game.Run(0.1f);
        Assert.Equal("1.0.0", Game.Find<TextBundleVersion>().GetComponent<Text>().text);
    }

    [Fact]
    public void TipChangesToItsNextLabelOnlyAfterLeavingTheView()
    {
        Game.Start(Level.World);
        UnseenTextRandomizer tips = Game.Find<UnseenTextRandomizer>();
        string first = tips.textLabel.text;
        Game.Do("wait 0.2", "look 180 0", "wait 0.2");
        Assert.Equal(first, tips.textLabel.text);
        Game.Do("look 0 0", "wait 0.5");
        Assert.Equal(tips.randomTexts[1], tips.textLabel.text);
        Game.Do("look 170 0", "wait 0.1", "look 10 0", "wait 0.1");
        Assert.Equal(tips.randomTexts[2], tips.textLabel.text);
    }

    [Fact]
    public void GamepadMessageFadesInWithoutAGamepadAndOutWhenOneIsConnected()
    {
        Game.Start(Level.World);
        CanvasGroupFader message = Game.Find<GamePadDetector>().messageFader;
        Game.Run(1.1f);
        Assert.True(message.IsShown);
        Game.Do("gamepad on", "wait 2.1");
        Assert.True(message.IsHidden);
        Game.Do("gamepad off", "wait 2.1");
        Assert.True(message.IsShown);
    }

    [Fact]
    public void SplashSetsTheTargetFrameRateTo75()
    {
        Application.targetFrameRate = -1;
        Game.Start(Level.Splash);
        Game.Run(0.1f);
        Assert.Equal(75, Application.targetFrameRate);
    }
}
