/*
 * Checks camera, UI and scenery behaviours by starting a scene through Game.Start and advancing
 * time or issuing console commands such as look, key, button, wait and gamepad. Each test then
 * reads public state, or private fields through Kit.Get, to confirm fades, zoom, gaze messages,
 * view-dependent glow and text, hub animations, eye-overlay animator layers, walking along the
 * wall and grunt animator parameters. Several assertions sample a timed animation at fixed
 * moments, so their ranges encode the durations those behaviours run in game seconds. Static
 * events subscribed by a test are removed in a finally block so they cannot leak into later tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelpersTests
{
    /// <summary>
    /// Returns the first component of type T on an object with exactly this name; LINQ's First
    /// throws when there is none.
    /// </summary>
    private static T Named<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().First(c => c.name == name);
    }

    /// <summary>
    /// The alpha of the private fade material: 1 once a fade to black has finished.
    /// </summary>
    private static float FadeAlpha(OVRFade fade) { return Kit.Get<Material>(fade, "m_FadeMaterial").color.a; }

    [Fact]
    public void LevelFadesInFromBlackAndEveryEyeCameraFadesAndEntersGuiMode()
    {
        Game.Start(Level.LevelOne);
        OVRFade[] fades = Object.FindObjectsOfType<OVRFade>();
        // Exactly two fade components are expected in LevelOne.
        Assert.Equal(2, fades.Length);
        Game.Run(1.5f);
        // Halfway through the fade-in from black, at 1.5 s, alpha is near 0.5; by 3.1 s the fading
        // has stopped.
        Assert.All(fades, f => Assert.InRange(FadeAlpha(f), 0.45f, 0.55f));
        Game.Run(1.6f);
        Assert.All(fades, f => Assert.False(Kit.Get<bool>(f, "m_IsFading")));

        OVRFade.FadeOutAll();
        Game.Run(3.1f);
        // A fade out reaches full black, alpha 1, within 3.1 seconds.
        Assert.All(fades, f => Assert.Equal(1f, FadeAlpha(f)));
        OVRFade.ResetAll();
        // ResetAll stops the fading at once, while BlackOutAll starts it at once.
        Assert.All(fades, f => Assert.False(Kit.Get<bool>(f, "m_IsFading")));
        OVRFade.BlackOutAll();
        Assert.All(fades, f => Assert.True(Kit.Get<bool>(f, "m_IsFading")));

        Camera eye = fades[0].GetComponent<Camera>();
        OVRFade.EnterGUIModeAll();
        // GUI mode culls every layer except UI and clears to a solid colour; leaving it restores
        // culling of everything (-1) and the skybox.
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
        // The wait before the press lets the scene start; 45° is three quarters of the normal 60°.
        Game.Do("wait 0.2", "button LeftShoulder down", "wait 0.1");
        Assert.Equal(45f, head.fieldOfView);
        Assert.Equal(45f, left.fieldOfView);
        Assert.Equal(45f, ui.fieldOfView);
        Game.Do("button LeftShoulder up", "wait 0.1");
        Assert.Equal(60f, head.fieldOfView);
        Assert.Equal(60f, left.fieldOfView);
        Assert.Equal(60f, ui.fieldOfView);
    }

    /// <summary>
    /// Counts OnPlayerGaze messages; the method is private, so it can only be reached by a message
    /// sent by name.
    /// </summary>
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
        // Looking 90° to the left should message the left position about ten times in one second
        // and the right one not at all.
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
        // At the start the glow is off, before anything has been looked at.
        Assert.False(glow.activeSelf);
        Vector3 d = position.transform.position - Camera.main.transform.position;
        // Yaw and pitch are computed from the head to the position, as in the enemy tests' aiming.
        Commands.Look(Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg);
        Game.Run(0.1f);
        Assert.True(position.IsInView);
        position.SetGlowState(true);
        Assert.True(glow.activeSelf);
        Game.Do("look 90 0", "wait 0.1");
        Assert.True(position.IsInRearView);
        // In the rear view the same call leaves the glow off.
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
        // While the player looks away the text must not change; it advances once they look back.
        Game.Do("wait 0.2", "look 180 0", "wait 0.2");
        Assert.Equal(first, tips.textLabel.text);
        Game.Do("look 0 0", "wait 0.5");
        Assert.Equal(tips.randomTexts[1], tips.textLabel.text);
        // A brief look away and back advances the text again, so each return steps to the next
        // entry in order.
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
        // A gamepad connecting hides the message within 2.1 seconds.
        Game.Do("gamepad on", "wait 2.1");
        Assert.True(message.IsHidden);
    }

    [Fact]
    public void SplashSetsTheTargetFrameRateTo75()
    {
        // Clearing the frame rate first means only the splash scene can have set it to 75.
        Application.targetFrameRate = -1;
        Game.Start(Level.Splash);
        Game.Run(0.1f);
        Assert.Equal(75, Application.targetFrameRate);
    }

    [Fact]
    public void HubImagesFlashAndSweep()
    {
        Game.Start(Level.World);
        Image hint = Named<Image>("Shoot Hint");
        SpriteRenderer marker = Named<SpriteRenderer>("Target Marker");
        RectTransform shine = Named<Image>("Shine").rectTransform;
        // The hub images are sampled at 0.25, 0.5, 1 and 2 s, each time against the fade expected
        // at that moment.
        Game.Run(0.25f);
        Assert.Equal(0.5f, shine.anchorMax.y, 2);
        Assert.Equal(-0.5f, shine.anchorMin.y, 2);
        Assert.Equal(0.5f, marker.color.a, 1);
        Game.Run(0.25f);
        Assert.Equal(0.5f, hint.color.a, 1);
        Assert.InRange(marker.color.a, 0f, 0.05f);
        Game.Run(0.5f);
        Assert.InRange(hint.color.a, 0f, 0.05f);
        Assert.InRange(marker.color.a, 0.95f, 1f);
        Game.Run(1f);
        Assert.InRange(hint.color.a, 0.95f, 1f);
    }

    [Fact]
    public void HubCardsGridSizesItsCellsToFillIt()
    {
        Game.Start(Level.World);
        Game.Run(0.1f);
        GridLayoutGroup grid = Game.Find<GridLayoutGroup>();
        Assert.Equal(new Vector2(200f, 200f), grid.cellSize);
        // Cells that aren't square: four columns across 800 x 100, four rows down 100 x 800.
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 100f);
        // Each clone freezes one layout: the first keeps the column constraint at 800 × 100, the
        // second the row constraint at 100 × 800.
        GridLayoutGroup columns = Object.Instantiate(grid.gameObject).GetComponent<GridLayoutGroup>();
        grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 800f);
        GridLayoutGroup rows = Object.Instantiate(grid.gameObject).GetComponent<GridLayoutGroup>();
        Game.Run(0.1f);
        // Four columns across 800 give cells 200 wide and as tall as the grid, 100; the row case
        // is the transpose.
        Assert.Equal(new Vector2(200f, 100f), columns.cellSize);
        Assert.Equal(new Vector2(100f, 200f), rows.cellSize);
    }

    [Fact]
    public void HubSceneryTurnsWrithesAndTheBallChangesColourAndComesBack()
    {
        Game.Start(Level.World);
        Transform spinner = Game.Find<Spinner>().transform;
        Transform anchor = Game.Find<RotationAlign>().transform;
        Writhe flag = Game.Find<Writhe>();
        GameObject ball = Game.Find<ChangeColorOnCollision>().gameObject;
        Vector3 start = ball.transform.position;
        Color before = ball.GetComponent<MeshRenderer>().sharedMaterial.color;
        // After one second of looking at yaw 30 and pitch 20, the anchor follows the yaw but keeps
        // no pitch.
        Game.Do("look 30 20", "wait 1");
        Assert.Equal(45f, spinner.eulerAngles.y, 1);
        Assert.Equal(30f, anchor.eulerAngles.y, 1);
        Assert.Equal(0f, anchor.eulerAngles.x, 1);
        Assert.NotEqual(Quaternion.identity, flag.transform.localRotation);
        // The flag writhes by less than 9°, and disabling it snaps its rotation back to identity.
        Assert.True(Quaternion.Angle(Quaternion.identity, flag.transform.localRotation) < 9f);
        flag.enabled = false;
        Assert.Equal(Quaternion.identity, flag.transform.localRotation);
        Assert.NotEqual(before, ball.GetComponent<MeshRenderer>().material.color);
        Assert.True(ball.transform.position.y < start.y);

        // A ball dropped far below the scene is returned to its start on the next frame.
        ball.transform.position = new Vector3(0f, -60f, 0f);
        Game.Run(1f / 60f);
        Assert.Equal(start, ball.transform.position);
    }

    [Fact]
    public void LoadingGruntsFadeOutOneAfterTheOtherWhileTimeStands()
    {
        Game.Start(Level.Loading);
        SpriteFader left = Named<SpriteFader>("Left Grunt"), right = Named<SpriteFader>("Right Grunt");
        // At 1.1 s the left grunt is mid-fade while the right one is still fully shown; a second
        // later their roles have moved on.
        Game.Run(1.1f);
        Assert.InRange(left.Alpha, 0.3f, 0.7f);
        Assert.True(right.IsShown);
        Game.Run(1f);
        Assert.True(left.IsHidden);
        Assert.InRange(right.Alpha, 0.3f, 0.7f);
        // A grunt already half faded fades on from there.
        Game.Start(Level.Loading);
        right = Named<SpriteFader>("Right Grunt");
        right.SetAlpha(0.5f);
        // Starting from 0.5, the grunt is below 0.45 after 1.8 seconds.
        Game.Run(1.8f);
        Assert.InRange(right.Alpha, 0f, 0.45f);
    }

    [Fact]
    public void TheWelcomeBannerGoesAfterThreeSecondsAndThePathGuideIsHiddenInPlay()
    {
        Game.Start(Level.World);
        Game.Run(2.9f);
        // The welcome banner's timed destroy has not run at 2.9 s and has run by 3.1 s.
        Assert.NotNull(Game.Find<TimedDestroy>());
        Game.Run(0.2f);
        Assert.Null(Game.Find<TimedDestroy>());
        Game.Start(Level.LevelOne);
        Assert.DoesNotContain(Object.FindObjectsOfType<LineRenderer>(), l => l.name == "Path Guide");
    }

    /// <summary>
    /// Matches the current state of the overlay animator's given layer by tag, not by name.
    /// </summary>
    private static bool InState(int layer, string tag)
    {
        return EyesOverlay.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(layer).IsTag(tag);
    }

    [Fact]
    public void EyesCloseAndOpenAndStayClosedWhileThePauseMenuHoldsThem()
    {
        Game.Start(Level.World);
        Game.Run(0.1f);
        EyesOverlay eyes = EyesOverlay.Instance;
        // Instant calls change the state with no frame run, while the routine needs a frame.
        eyes.OpenEyesInstant();
        Assert.True(InState(EyesOverlay.blinkDefaultLayer, EyesOverlay.eyesOpenedStateTagName));
        eyes.CloseEyesInstant();
        Assert.True(InState(EyesOverlay.blinkDefaultLayer, EyesOverlay.eyesClosedStateTagName));
        eyes.StartCoroutine(eyes.OpenEyesRoutine());
        Game.Run(0.1f);
        Assert.True(InState(EyesOverlay.blinkDefaultLayer, EyesOverlay.eyesOpenedStateTagName));

        eyes.CloseEyesForPauseMenu();
        Game.Run(0.1f);
        eyes.OpenEyes();
        // While the pause menu holds the eyes closed, neither OpenEyes nor OpenEyesInstant opens
        // them; only OpenEyesForPauseMenu does.
        eyes.OpenEyesInstant();
        Game.Run(0.1f);
        Assert.True(InState(EyesOverlay.blinkDefaultLayer, EyesOverlay.eyesClosedStateTagName));
        eyes.OpenEyesForPauseMenu();
        Game.Run(0.1f);
        Assert.True(InState(EyesOverlay.blinkDefaultLayer, EyesOverlay.eyesOpenedStateTagName));
    }

    [Fact]
    public void FadesGoToBlackToRedThenBlackAndBackAndTheInstantOnesSetTheSameIndex()
    {
        Game.Start(Level.World);
        Game.Run(0.1f);
        EyesOverlay eyes = EyesOverlay.Instance;
        Animator animator = eyes.GetComponent<Animator>();
        eyes.FadeToBlack();
        Game.Run(0.1f);
        Assert.True(InState(EyesOverlay.fadeDefaultLayer, EyesOverlay.fadeBlackStateTagName));
        eyes.StartCoroutine(eyes.FadeToTransparentRoutine());
        Game.Run(0.1f);
        Assert.True(InState(EyesOverlay.fadeDefaultLayer, EyesOverlay.fadeTransparentStateTagName));
        eyes.StartCoroutine(eyes.FadeToRedThenBlackRoutine());
        Game.Run(0.5f);
        // The red-then-black fade is still red at 0.5 s and black by 1.1 s.
        Assert.True(InState(EyesOverlay.fadeDefaultLayer, EyesOverlay.fadeRedToBlackStateTagName));
        Game.Run(0.6f);
        Assert.True(InState(EyesOverlay.fadeDefaultLayer, EyesOverlay.fadeBlackStateTagName));

        eyes.FadeToTransparentInstant();
        Assert.True(InState(EyesOverlay.fadeDefaultLayer, EyesOverlay.fadeTransparentStateTagName));
        eyes.FadeToBlackInstant();
        // Each instant fade sets the fade index parameter to its matching constant as well as the
        // state.
        Assert.Equal(EyesOverlay.fadeBlackIndex, animator.GetInteger(EyesOverlay.fadeIndexParameterName));
        Assert.True(InState(EyesOverlay.fadeDefaultLayer, EyesOverlay.fadeBlackStateTagName));
        eyes.FadeToTransparentInstant();
        eyes.FadeToRedThenBlackInstant();
        Assert.Equal(EyesOverlay.fadeRedToBlackIndex, animator.GetInteger(EyesOverlay.fadeIndexParameterName));
        Assert.True(InState(EyesOverlay.fadeDefaultLayer, EyesOverlay.fadeRedToBlackStateTagName));
    }

    [Fact]
    public void CursorRingAndVolumeBarShowAndHide()
    {
        Game.Start(Level.World);
        Game.Run(0.1f);
        EyesOverlay eyes = EyesOverlay.Instance;
        eyes.ShowCursorForPauseMenu();
        Game.Run(0.1f);
        eyes.HideCursor();
        // A cursor shown for the pause menu stays shown through the plain hide calls; only
        // HideCursorForPauseMenu hides it.
        eyes.HideCursorInstant();
        Game.Run(0.1f);
        Assert.True(InState(EyesOverlay.cursorDefaultLayer, EyesOverlay.shownCursorStateTagName));
        eyes.HideCursorForPauseMenu();
        Game.Run(0.1f);
        Assert.True(InState(EyesOverlay.cursorDefaultLayer, EyesOverlay.hiddenCursorStateTagName));

        eyes.ShowGearVRCircle();
        eyes.SetGearVRCircleFill(0.5f);
        eyes.ShowGearVRVolumeBarInstant();
        eyes.SetGearVRVolumeBarSetting(12);
        Game.Run(0.1f);
        Assert.True(InState(EyesOverlay.gearVRCircleDefaultLayer, EyesOverlay.shownGearVRCircleStateTagName));
        Assert.Equal(0.5f, eyes.gearVRCircleImageView.fillAmount);
        Assert.True(InState(EyesOverlay.gearVRVolumeBarDefaultLayer, EyesOverlay.shownGearVRVolumeBarStateTagName));
        // A volume setting of 12 picks the last sprite in the list.
        Assert.Same(eyes.gearVRVolumeBarSprites[eyes.gearVRVolumeBarSprites.Count - 1], eyes.gearVRVolumeBarImageView.sprite);
        eyes.HideGearVRCircleInstant();
        eyes.HideGearVRVolumeBar();
        Game.Run(0.1f);
        Assert.True(InState(EyesOverlay.gearVRCircleDefaultLayer, EyesOverlay.hiddenGearVRCircleStateTagName));
        Assert.True(InState(EyesOverlay.gearVRVolumeBarDefaultLayer, EyesOverlay.hiddenGearVRVolumeBarStateTagName));
    }

    [Fact]
    public void MainMenuEyelidsOpenOnEnteringTheHubAndCloseAndOpenAsAsked()
    {
        Game.Start(Level.World);
        MainMenuEyelids eyelids = Game.Find<MainMenuEyelids>();
        Animator blink = eyelids.blinkAnimator;
        // The lids start closed and open within the first tenth of a second in the hub.
        Assert.True(blink.GetCurrentAnimatorStateInfo(0).IsName("EyesClosed"));
        Game.Run(0.1f);
        Assert.True(blink.GetCurrentAnimatorStateInfo(0).IsName("EyesOpen"));
        eyelids.CloseEyes();
        Game.Run(0.1f);
        Assert.True(blink.GetCurrentAnimatorStateInfo(0).IsName("EyesClosed"));
        eyelids.InstantOpenEyes();
        Assert.True(blink.GetCurrentAnimatorStateInfo(0).IsName("EyesOpen"));
        eyelids.InstantCloseEyes();
        Assert.True(blink.GetCurrentAnimatorStateInfo(0).IsName("EyesClosed"));
    }

    [Fact]
    public void ArrowKeysAndHeadRollWalkTheWallUntilTheTowerDoorBlocksIt()
    {
        Game.Start(Level.LevelOne);
        Transform player = Player.Instance.transform;
        bool left = false, right = false;
        System.Action onLeft = () => left = true, onRight = () => right = true;
        // These are static events, so the handlers are removed in finally even when an assert
        // fails.
        SimpleMovement.OnMovedLeft += onLeft;
        SimpleMovement.OnMovedRight += onRight;
        try
        {
            // A 30° head roll walks the player left along the wall.
            Game.Do("wait 0.2", "look 0 0 30", "wait 2");
            Assert.True(left);
            Assert.InRange(player.position.x, -3f, -1.5f);
            Game.Do("look 0 0 0", "key RightArrow down", "wait 4");
            // The door's creak must not sound within 4 s of holding right, but must by 5 s.
            Assert.DoesNotContain("Door Creak", AudioSource.nowPlaying);
            Game.Do("wait 1");
            Assert.Contains("Door Creak", AudioSource.nowPlaying);
            Game.Do("wait 2");
            Assert.True(right);
            // The tower door stops the walk between x = 3.5 and 4, at wall height 0.
            Assert.InRange(player.position.x, 3.5f, 4f);
            Assert.Equal(0f, player.position.y);
        }
        finally
        {
            SimpleMovement.OnMovedLeft -= onLeft;
            SimpleMovement.OnMovedRight -= onRight;
        }
    }

    [Fact]
    public void TheWallPathEndsAtItsFirstAndLastPoints()
    {
        Game.Start(Level.LevelOne);
        SplineWallTraversal path = Game.Find<SplineWallTraversal>();
        Transform first = path.transform.Find("Point 0"), last = path.transform.Find("Point 4");
        // Nine seconds of walking left is enough to reach the start of the wall path.
        Game.Do("wait 0.1", "key LeftArrow down", "wait 9");
        Assert.Equal(0f, path.PlayerPosition);
        Assert.Equal(first.position.x, Player.Instance.transform.position.x, 1);
        Assert.Equal(first.position, path.SplineInterpolate(0.005f));
        // Parameters within 0.005 of either end give exactly the end points.
        Assert.Equal(last.position, path.SplineInterpolate(0.995f));
        Assert.Equal(last.position, SplineWallTraversal.NewPosition(100f));
        // NewPosition(100) gives the last point and leaves the player's position on the path at 1.
        Assert.Equal(1f, path.PlayerPosition);
    }

    [Fact]
    public void TheMoveTutorialWaveShowsItsSignUntilThePlayerHasMovedBothWays()
    {
        Game.StartLevel(Level.LevelOne, 2);
        Animator sign = Kit.Get<Animator>(EnemyDefense.Instance, "m_MoveTutorialAnimator");
        Vector3 place = sign.transform.position;
        // The sign is moved 5 m up so the test can tell that the wave puts it back in place.
        sign.transform.position = place + Vector3.up * 5f;
        Game.Run(4f);
        Assert.True(sign.gameObject.activeSelf);
        Assert.True(sign.GetBool("Show"));
        Assert.Equal(place, sign.transform.position);
        // Moving left alone leaves the sign showing; only a move right as well completes the
        // tutorial.
        Game.Do("wait 2", "key LeftArrow down", "wait 0.5", "key LeftArrow up", "wait 1");
        Assert.True(sign.GetBool("Show"));
        Game.Do("look 0 0 -30", "wait 0.5", "look 0 0 0", "wait 2");
        Assert.False(sign.gameObject.activeSelf);
        Assert.True(Kit.Get<bool>(EnemyDefense.Instance, "m_MovedTutorialCompleted"));
    }

    /// <summary>
    /// Measures the angle on the horizontal plane between the unit's facing and the player.
    /// </summary>
    private static float AngleToPlayer(Transform t)
    {
        Vector3 d = Player.Instance.transform.position - t.position;
        d.y = 0f;
        return Vector3.Angle(t.forward, d);
    }

    [Fact]
    public void GruntStatesSetTheirParametersOnEntryAndThreateningTurnsTowardThePlayer()
    {
        Game.Start(Level.LevelOne);
        Game.Run(0.2f);
        // The grunt comes straight from its pool with no route and facing +z.
        Grunt grunt = EnemyPools.GetPool(Enemy.Type.Grunt).FastInstantiate<Grunt>(new Vector3(0f, 0f, 8f), Quaternion.identity);
        Animator a = grunt.GetComponent<Animator>();
        Game.Run(0.05f);
        // Entering a state gives CycleOffset a value in (0, 1].
        Assert.InRange(a.GetFloat("CycleOffset"), 0.0001f, 1f);
        a.SetTrigger("Threaten");
        Game.Run(0.5f);
        Assert.Equal(0, a.GetInteger("TauntIndex"));
        // Half a second into Threaten, the grunt is turned 133° to 137° from the player, and
        // taunting keeps turning it closer.
        Assert.InRange(AngleToPlayer(grunt.transform), 133f, 137f);
        a.SetBool("IsTaunting", true);
        Game.Run(1f);
        Assert.InRange(a.GetInteger("TauntIndex"), 1, 2);
        Assert.True(AngleToPlayer(grunt.transform) < 133f);

        a.SetBool("IsTaunting", false);
        a.SetTrigger("Attack");
        Game.Run(0.05f);
        // The attack index steps from 0 to 1 on the next attack after 1.6 seconds.
        Assert.Equal(0, a.GetInteger("AttackIndex"));
        Game.Run(1.6f);
        a.SetTrigger("Attack");
        Game.Run(0.05f);
        Assert.Equal(1, a.GetInteger("AttackIndex"));
        a.SetTrigger("HitFlinch");
        Game.Run(0.05f);
        Assert.InRange(a.GetFloat("FlinchBlend"), 0.0001f, 1f);

        // Every bool, int and float parameter is forced to a non-default value so the reset below
        // is seen to clear them.
        a.SetAllBools(a.parameters, true);
        a.SetAllInts(a.parameters, 3);
        a.SetAllFloats(a.parameters, 0.5f);
        Assert.True(a.GetBool("Frozen"));
        Assert.Equal(3, a.GetInteger("AttackIndex"));
        // The reset returns Frozen, AttackIndex and CycleOffset to their defaults.
        grunt.ResetAndSeekPlayer();
        Assert.False(a.GetBool("Frozen"));
        Assert.Equal(0, a.GetInteger("AttackIndex"));
        Assert.Equal(0f, a.GetFloat("CycleOffset"));
    }
}
