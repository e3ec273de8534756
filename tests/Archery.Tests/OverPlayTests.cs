/*
 * Covers input handling, pause, cursor and bow-panel behaviour, cheats, save-edit detection, the
 * output console and analytics reports by scripting Game.Do command strings (keys, buttons, mouse,
 * look angles, focus changes, waits) against running scenes. Checks read time scale, camera
 * settings, animator states, private fields through Kit.Get, and the log. Several behaviours are
 * run once in a development start and once in a release start, so each test picks its build
 * through the development flag. Tamper rewrites the stored PlayerPrefs file between starts, and
 * keepSaves carries that file into the next start.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;
using Xunit;
using static Game;

public class OverPlayTests
{
    /// <summary>
    /// Matches the text anywhere in any log line.
    /// </summary>
    private static bool Logged(string text) { return Game.Log.Any(l => l.Contains(text)); }

    private static string BlinkState()
    {
        AnimatorStateInfo state = Kit.Get<Animator>(EyesOverlay.Instance, "m_OverlayAnimator").GetCurrentAnimatorStateInfo(EyesOverlay.blinkDefaultLayer);
        // Only a state tagged as eyes-closed counts as closed; every other state, transitions
        // included, reads as open.
        return state.tagHash == Animator.StringToHash(EyesOverlay.eyesClosedStateTagName) ? "closed" : "open";
    }

    /// <summary>
    /// Edits slot 0 of the PlayerPrefs file as a cheating player would: the stored value is XOR-ed
    /// text, so flipping the bits of maxWave's digit turns "1" into "9" without knowing the key.
    /// </summary>
    private static void Tamper(Save save)
    {
        string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
        JsonNode prefs = JsonNode.Parse(File.ReadAllText(file));
        // The decoded bytes line up one to one with the save's JSON characters, so an index into
        // the JSON text is also an index into the stored bytes.
        byte[] stored = Convert.FromBase64String((string)prefs["strings"]["save_0"]);
        // The substring "maxWave": is 10 characters long, so +10 lands on the digit; the save must
        // serialize with maxWave 1 for IndexOf to find it.
        stored[JsonUtility.ToJson(save).IndexOf("\"maxWave\":1") + 10] ^= (byte)('1' ^ '9');
        prefs["strings"]["save_0"] = Convert.ToBase64String(stored);
        File.WriteAllText(file, prefs.ToJsonString());
    }

    /// <summary>Looks at the named object (allowing for the arrow's drop) and looses a full draw.</summary>
    private static void Shoot(string name, float after = 0.5f) { ShootAt(GameObject.Find(name).transform.position, Vector3.zero, after); }

    /// <summary>Starts LevelOne and waits for its first wave to be under way.</summary>
    private static void StartLevel(bool development = false)
    {
        Game.Start(Level.LevelOne, development);
        // Three seconds lets the first wave get under way.
        Game.Run(3f);
    }

    /// <summary>Starts LevelOne with the player moved 2 m along the wall.</summary>
    private static Player StartLevelMoved()
    {
        StartLevel();
        Player player = Game.Find<Player>();
        // Moving the player 2 m lets tests see the pause menu reset the position to the origin and
        // resume put it back.
        player.transform.position += new Vector3(2f, 0f, 0f);
        return player;
    }

    [Fact]
    public void ThePauseKeyStopsTimeAndShowsOnlyThePauseMenuAndResumeRestoresThePlay()
    {
        Player player = StartLevelMoved();
        Camera head = Camera.main;
        int mask = head.cullingMask;
        Vector3 moved = player.transform.position;
        Game.Do("key Escape", "wait 0.1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("closed", BlinkState());
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.Equal(SimplePauseMenu.PauseMenuCullingMask, head.cullingMask);
        Assert.Equal(CameraClearFlags.SolidColor, head.clearFlags);
        Assert.Equal(Color.black, head.backgroundColor);
        Assert.True(Playing("pause-open"));
        Assert.Contains("Analytics: openedPauseMenu {}", Game.Log);
        // After 3 s in the menu, the look angles aim the click at the resume choice; the press and
        // release are separate steps.
        Game.Do("wait 3", "look -14 -7", "wait 0.1", "mouse down", "wait 0.1", "mouse up", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(moved, player.transform.position);
        Assert.Equal(mask, head.cullingMask);
        Assert.Equal(CameraClearFlags.Depth, head.clearFlags);
        Assert.True(Playing("pause-close"));
        // timeInMenu starts with "3." because the menu stayed open for the 3 s wait.
        Assert.Contains(Game.Log, l => l.StartsWith("Analytics: pauseMenuReturn {timeInMenu: 3."));
        Game.Run(1f);
        // The eyes reopen within a second of resuming.
        Assert.Equal("open", BlinkState());
    }

    [Fact]
    public void LosingFocusPausesAndWhilePausedTheBowFocusAndThePauseKeyAreIgnored()
    {
        Player player = StartLevelMoved();
        Vector3 moved = player.transform.position;
        int shots = 0;
        // Counting BowShot events shows whether any arrow left the bow while paused; the handler
        // is removed before the asserts.
        BowBase.BowShotAction count = (bow, arrow) => shots++;
        BowBase.BowShot += count;
        Game.Do("focus off", "wait 0.1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(SimplePauseMenu.PauseMenuCullingMask, Camera.main.cullingMask);
        // Regaining focus does not unpause, so the draw and the Escape press are both ignored and
        // focus is then lost again.
        Game.Do("focus on", "look 0 30", "mouse down", "wait 1", "mouse up", "wait 0.1", "key Escape", "focus off", "wait 0.1");
        BowBase.BowShot -= count;
        Assert.Equal(0, shots);
        Assert.Equal(0f, Game.Find<BowBase>().normalizedCharge);
        Assert.Equal(0f, Time.timeScale);
        // The pause-open sound does not play for the ignored Escape press.
        Assert.False(Playing("pause-open"));
        Game.Do("look -14 -7", "wait 0.1", "mouse down", "mouse up", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(moved, player.transform.position);
    }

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
        // Tab fades the panel over roughly half a second, so at 0.25 s alpha is mid-way and at 0.6
        // s it is full; the cursor is freed at once.
        Assert.InRange(panel.alpha, 0.3f, 0.7f);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Game.Do("wait 0.35");
        Assert.Equal(1f, panel.alpha);
        // Button 4 fades the panel out and locks and hides the cursor again.
        Game.Do("button \"Button 4\"", "wait 0.6");
        Assert.Equal(0f, panel.alpha);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Game.Do("key Tab", "wait 0.6");
        Assert.Equal(1f, panel.alpha);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Opened again while it fades out, it turns back from where it is and stays open.
        Game.Do("key Tab", "wait 0.1");
        float closing = panel.alpha;
        Game.Do("key Tab", "wait 0.02");
        Assert.True(panel.alpha >= closing);
        Game.Do("wait 0.6");
        Assert.Equal(1f, panel.alpha);
    }

    [Fact]
    public void TheUnlockKeyFreesTheLockedCursor()
    {
        Game.Start(Level.World);
        Game.Do("key Tab", "wait 0.6", "button \"Button 4\"", "wait 0.6");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Game.Do("key BackQuote", "wait 0.1");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void TheFpsCounterAndTheCameraLogsRunOnlyInADevelopmentBuild()
    {
        Game.Start(Level.LevelOne, development: true);
        Text fps = Game.Find<FPSCounter>().GetComponentInChildren<Text>();
        Game.Run(0.4f);
        // The FPS text stays empty until its first refresh, which comes between 0.4 s and 0.6 s.
        Assert.Equal("", fps.text);
        Game.Run(0.2f);
        Assert.Equal("59 FPS", fps.text);
        Game.Start(Level.LevelOne);
        Game.Run(1f);
        Assert.Null(Game.Find<FPSCounter>());

        Game.Start(Level.Splash, development: true);
        Game.Run(0.1f);
        // Each timed camera log line appears once, while the plain FOV and head-rotation lines
        // appear six times each within 0.1 s.
        Assert.Equal(new[] { "LogCameraFOV:  at Start(), 60", "LogCameraFOV:  at FixedUpdate(), 60", "LogCameraFOV:  at EndOfFrame, 60" },
            Game.Log.Where(l => l.Contains(" at ")).ToArray());
        Assert.Equal(6, Game.Log.Count(l => l == "LogCameraFOV: 60"));
        Assert.Equal(6, Game.Log.Count(l => l == "Head rotation: (0.0, 0.0, 0.0, 1.0)"));
        Game.Start(Level.Splash);
        Game.Run(0.1f);
        Assert.DoesNotContain(Game.Log, l => l.StartsWith("LogCameraFOV") || l.StartsWith("Head rotation"));
    }

    [Fact]
    public void ASaveEditedBetweenRunsIsCaughtAndBansThePlayerButAnUntouchedOneIsNot()
    {
        Game.Start(Level.World);
        Save save = new Save { isBlank = false, maxWave = 1 };
        SaveController.SetSave(save, 0);
        // Restarting with keepSaves reloads the untouched slot without a tampering report or a
        // ban.
        Game.Start(Level.World, keepSaves: true);
        Game.Run(0.5f);
        Assert.False(Logged("Tampering"));
        Assert.False(CheatingDetected.Banned);

        Tamper(save);
        Game.Start(Level.World, keepSaves: true);
        Game.Run(0.5f);
        Assert.Contains("Error: PlayerPref Tampering Detected", Game.Log);
        // The tampering is reported, yet the edited value 9 is still what the slot holds.
        Assert.Equal(9, SaveController.GetSave(0).maxWave);
        Game.Start(Level.World, keepSaves: true);
        // The ban shows only on the following start.
        Assert.True(CheatingDetected.Banned);
    }

    [Fact]
    public void ChoosingQuitReportsTheWaveFailureAndGoesBackToWorldThroughLoading()
    {
        StartLevel();
        // The look angles aim at the quit choice; the scene must not change while the button is
        // only held down.
        Game.Do("key Escape", "wait 3", "look 14 -7", "wait 0.1", "mouse down", "wait 0.1");
        Assert.Equal(Level.LevelOne, Game.Scene);
        Game.Do("mouse up", "wait 0.1");
        // The quit report carries the wave number and a time in the menu starting with "3.",
        // matching the 3 s wait.
        Assert.Contains(Game.Log, l => l.StartsWith("Analytics: pauseMenuQuit {timeInWave: 0, enemiesLeft: 0, shots: 0,") && l.Contains("wave: 1, timeInMenu: 3."));
        Assert.Equal(Level.Loading, Game.Scene);
        Assert.Equal(Level.World, LevelLoader.NextRequestedLevel);
    }

    [Fact]
    public void TheCheatSignShowsTheCheatsWhichUnlockEveryArrowStopDamageAndSkipTheLevel()
    {
        StartLevel(development: true);
        Shoot("Cheat Sign");
        CheatsMenu menu = Game.Find<CheatsMenu>();
        Assert.All(Kit.Get<ArrowCollisionTriggerEvents[]>(menu, "cheats"), c => Assert.True(c.gameObject.activeSelf));
        Shoot("Unlimited Arrows");
        Assert.Contains("Unlimited Arrows", Game.Log);
        Assert.All(WeaponController.Instance.quiver, a => Assert.True(a.isUnlocked && Kit.Get<bool>(a, "m_IsInfinite")));
        HealthComponent health = Player.Instance.unitHealth;
        // Before the cheat, a 1-point hit takes 1 off health; afterwards a hit for full health
        // changes nothing.
        Player.Instance.OnHit(1, "Grunt", "front");
        Game.Run(0.1f);
        Assert.Equal(health.initialHealth - 1, (uint)health.currentHealth);
        Shoot("Invulnerable");
        Player.Instance.OnHit(health.initialHealth, "Grunt", "front");
        Game.Run(0.1f);
        Assert.Equal(health.initialHealth - 1, (uint)health.currentHealth);
        Game.Run(6f);
        // The grunts alive now are kept so the Skip Level cheat can be checked against exactly
        // these.
        Grunt[] grunts = UnityEngine.Object.FindObjectsOfType<Grunt>();
        Assert.Contains(grunts, g => !g.isDead);
        Shoot("Skip Level");
        Assert.Contains("Skip Level", Game.Log);
        Assert.All(grunts, g => Assert.True(g.isDead));
        // The wave's later groups die as they come, and the wave ends.
        for (int i = 0; i < 20 && SaveController.GetCurrentSave().wave == 0; i++) Game.Run(1f);
        Assert.Equal(1, SaveController.GetCurrentSave().wave);
        // No analytics line appears in this development run.
        Assert.DoesNotContain(Game.Log, l => l.StartsWith("Analytics"));
    }

    [Fact]
    public void TheConsoleKeepsTheLatestLineFreezesOnTheFirstErrorAndTheCheatSignShowsIt()
    {
        // Slot 0 is made current because Tamper edits slot 0.
        SaveController.SetCurrentSaveIndex(0);
        StartLevel(development: true);
        OutputConsole console = Game.Find<OutputConsole>();
        Text condition = Kit.Get<Text>(console, "condition");
        Shoot("Cheat Sign");
        Assert.True(Kit.Get<GameObject>(console, "popUp").activeSelf);
        Shoot("Unlimited Arrows");
        // The console's condition text holds the latest log line in white, with the calling method
        // in the stack trace.
        Assert.Equal("Unlimited Arrows", condition.text);
        Assert.Contains("CheatsMenu.UnlimitedArrows", Kit.Get<Text>(console, "stacktrace").text);
        Assert.Equal(Color.white, condition.color);

        Save save = SaveController.GetCurrentSave();
        save.maxWave = 1;
        SaveController.UpdateCurrentSave(save);
        Tamper(save);
        Game.Start(Level.LevelOne, development: true, keepSaves: true);
        condition = Kit.Get<Text>(Game.Find<OutputConsole>(), "condition");
        Game.Run(3f);
        Shoot("Cheat Sign");
        Shoot("Unlimited Arrows");
        Assert.Contains("Unlimited Arrows", Game.Log);
        // After the tampering error the console stays frozen on it in red, even though a later
        // line is logged.
        Assert.Equal("PlayerPref Tampering Detected", condition.text);
        Assert.Equal(Color.red, condition.color);
    }

    [Fact]
    public void TheConsoleOutlivesItsLevelAndOpensFromTheCheatSignOfTheNextOne()
    {
        StartLevel(development: true);
        OutputConsole console = Game.Find<OutputConsole>();
        // Pausing and choosing quit reaches World within 7 s, and the same console instance is
        // still there.
        Game.Do("key Escape", "wait 0.1", "look 14 -7", "wait 0.1", "mouse down", "mouse up", "wait 7");
        Assert.Equal(Level.World, Game.Scene);
        Assert.Same(console, Game.Find<OutputConsole>());
        // Shooting the save-slot sign with an 8 s wait loads LevelOne again, and the console
        // survives that load too.
        Shoot("Slot Sign 1", 8f);
        Assert.Equal(Level.LevelOne, Game.Scene);
        Assert.Same(console, Game.Find<OutputConsole>());
        Shoot("Cheat Sign");
        Assert.True(Kit.Get<GameObject>(console, "popUp").activeSelf);
    }

    /// <summary>
    /// The wave board's options come from the controller's private m_positions array.
    /// </summary>
    private static WaveSelectionOption[] WaveOptions() { return Kit.Get<WaveSelectionOption[]>(Game.Find<WaveSelectionController>(), "m_positions"); }

    [Fact]
    public void TheWaveBoardCheatShowsEveryWave()
    {
        Game.Start(Level.World, development: true);
        Game.Run(1f);
        Shoot("Wave Cheat Sign", 1f);
        // The cheat lists waves 1 to 10, each showing and with a clear lock image, which means
        // unlocked.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), WaveOptions().Select(o => Kit.Get<Text>(o, "m_OptionText").text));
        Assert.All(WaveOptions(), o => Assert.True(o.GetComponent<Animator>().GetBool("isShowing")));
        Assert.All(WaveOptions(), o => Assert.Equal(Color.clear, Kit.Get<Image>(o, "m_LockImage").color));
        Assert.Equal(0, SaveController.CurrentSave);
    }

    [Fact]
    public void TheCheatSignsDoNothingInAReleaseBuild()
    {
        StartLevel();
        Shoot("Cheat Sign");
        // In a release build the cheat toggles stay inactive and the console pop-up stays hidden.
        Assert.All(Kit.Get<ArrowCollisionTriggerEvents[]>(Game.Find<CheatsMenu>(), "cheats"), c => Assert.False(c.gameObject.activeSelf));
        Assert.False(Kit.Get<GameObject>(Game.Find<OutputConsole>(), "popUp").activeSelf);
        Game.Start(Level.World);
        Game.Run(1f);
        Shoot("Wave Cheat Sign", 1f);
        Assert.DoesNotContain(WaveOptions(), o => o.GetComponent<Animator>().GetBool("isShowing"));
    }

    [Fact]
    public void AReleaseBuildReportsEachWaveFailedAndFinishedWithItsData()
    {
        Game.Start(Level.LevelOne);
        // The player does not shoot, so a failure report appears once the player dies, within 60
        // s, with all four enemies left.
        for (int i = 0; i < 60 && !Logged("Analytics: waveFailed"); i++) Game.Run(1f);
        Assert.Contains("Analytics: waveFailed {timeInWave: 0, enemiesLeft: 4, shots: 0, dribbledShots: 0, hits: 0, headshots: 0, airShots: 0, totalKills: 0, killingEnemyType: Grunt, killedFrom: front, wave: 1}", Game.Log);

        Game.Start(Level.LevelOne);
        Game.Run(10f);
        for (int i = 0; i < 100 && EnemyDefense.Instance.currentWaveStatus[EnemyDefense.remaining] > 0; i++)
        {
            // Only grunts within 30 m are targeted, nearest first, with a head-height aim led by
            // their velocity.
            Grunt next = UnityEngine.Object.FindObjectsOfType<Grunt>().Where(g => !g.isDead && g.transform.position.magnitude < 30f).OrderBy(g => g.transform.position.magnitude).FirstOrDefault();
            if (next == null) Game.Run(0.5f);
            else ShootAt(next.transform.position + Vector3.up * 1.75f, next.GetComponent<NavMeshAgent>().velocity);
        }
        Game.Run(3f);
        string finished = Game.Log.Single(l => l.StartsWith("Analytics: waveFinished"));
        // Four shots, four hits and four headshots means every shot has to kill.
        Assert.Matches(@"^Analytics: waveFinished \{timeInWave: \d+(\.\d+)?, shots: 4, dribbledShots: 0, hits: 4, airShots: 0, headshots: 4, wave: 1, totalKills: 4\}$", finished);
    }

    [Fact]
    public void TheBackKeyFillsTheRingALongPressOpensTheGlobalMenuAShortPressOrADoubleTapTheConfirmQuitMenu()
    {
        const string globalMenu = "Oculus headset: global menu", confirmQuit = "Oculus headset: confirm-quit menu";
        Game.Start(Level.World);
        Image ring = EyesOverlay.Instance.gearVRCircleImageView;
        Animator overlay = EyesOverlay.Instance.GetComponent<Animator>();
        // Half a second into a hold the ring is about half full and shown, and the global menu
        // does not open yet.
        Game.Do("wait 0.5", "key Escape down", "wait 0.5");
        Assert.InRange(ring.fillAmount, 0.45f, 0.55f);
        Assert.True(overlay.GetBool(EyesOverlay.showGearVRCircleParameterName));
        Assert.False(Logged(globalMenu));
        Game.Do("wait 0.3");
        // By 0.8 s the global menu has opened, and the ring is emptied and hidden.
        Assert.True(Logged(globalMenu));
        Assert.Equal(0f, ring.fillAmount);
        Assert.False(overlay.GetBool(EyesOverlay.showGearVRCircleParameterName));
        Game.Do("wait 1", "key Escape up", "wait 0.1");
        // Holding longer and releasing adds no second menu line.
        Assert.Single(Game.Log, l => l.StartsWith("Oculus"));

        Game.Do("key Escape", "wait 0.2");
        Assert.False(Logged(confirmQuit));
        Game.Do("wait 0.1");
        // A short press opens the confirm-quit menu only after a delay of between 0.2 s and 0.3 s.
        Assert.True(Logged(confirmQuit));
        Game.Log.Clear();
        Game.Do("wait 0.5", "key Escape", "wait 0.1", "key Escape", "wait 0.1");
        // Two quick taps also lead to confirm-quit, and neither tap quits the application.
        Assert.True(Logged(confirmQuit));
        Assert.False(Engine.QuitRequested);

        // In a level the pause menu takes a short press; the headset's menus still open on a long one.
        StartLevel();
        // Inside a level a short press pauses and opens no headset menu.
        Game.Do("key Escape", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.DoesNotContain(Game.Log, l => l.StartsWith("Oculus"));
        Game.Do("key Escape down", "wait 0.8", "key Escape up", "wait 0.1");
        Assert.True(Logged(globalMenu));
    }
}
