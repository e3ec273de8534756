/*
 * Drives the World scene and its main menu through simulated shots and checks the results in
 * saves, sign and card texts, animator flags, panel alphas and the next requested level. Each test
 * first seeds the PlayerPrefs save slots through StartWorld, runs the scene for a set time and
 * then shoots named targets. Slot keys are zero-based, so the second slot is "save_1". The sign
 * text checked throughout equals previousLevels plus wave plus one.
 */
using System;
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class WorldTests
{
    /// <summary>Starts World with these saves in the PlayerPrefs file, as a player who played before.</summary>
    private static void StartWorld(params Save[] saves)
    {
        // The first start sets up the scene so the saves can be written. The second start, with
        // keepSaves, makes the World read those saves back as a returning player would. A null
        // entry leaves its slot empty, and the current index of -1 means no slot is chosen.
        Game.Start(Level.World);
        for (int i = 0; i < saves.Length; i++) if (saves[i] != null) SaveController.SetSave(saves[i], i);
        SaveController.SetCurrentSaveIndex(-1);
        Game.Start(Level.World, keepSaves: true);
    }

    private static WorldMenuController Menu { get { return Game.Find<WorldMenuController>(); } }
    private static string[] SignTexts() { return Kit.Get<worldSign[]>(Menu, "m_worldSigns").Select(s => Kit.Get<Text>(s, "m_text").text).ToArray(); }
    private static bool SignsUp() { return Kit.Get<Animator[]>(Menu, "m_signAnimators").All(a => a.GetBool("show")); }
    private static Save At(int level, int wave, int maxWave = 0, int previous = 0) { return new Save { levelIndex = level, wave = wave, maxWave = maxWave, previousLevels = previous }; }

    [Fact]
    public void SlotSignsShowTheirSavesAndShootingOneLoadsItsLevel()
    {
        // A completed game reads "Replay Win" instead of a wave. At(LevelTwo, 2, 2, 5) reads "Wave
        // 8", since 5 + 2 + 1 = 8.
        Save won = At(Level.LevelFour, 5);
        won.gameCompleted = true;
        StartWorld(null, won, At(Level.LevelTwo, 2, 2, 5));
        // Time scale and volume start at zero so the asserts below show that the scene itself
        // restores both to 1.
        Time.timeScale = 0f;
        AudioListener.volume = 0f;
        Game.Run(3.5f);
        Assert.Equal(new[] { "Empty", "Replay Win", "Wave 8", "Empty" }, SignTexts());
        // A delete sign shows only above a filled slot, here slots 2 and 3.
        Assert.Equal(new[] { false, true, true, false }, Enumerable.Range(1, 4).Select(i => Kit.Get<GameObject>(Kit.Get<worldSign[]>(Menu, "m_worldSigns")[i - 1], "m_deleteSign").activeSelf));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(EyesOverlay.Instance.GetComponent<Animator>().GetBool(EyesOverlay.eyesOpenParameterName));
        Assert.True(Game.Find<MainMenuEyelids>().blinkAnimator.GetBool("EyesOpen"));
        Assert.True(SignsUp());

        Shoot("Slot Sign 3");
        Assert.Equal(2, SaveController.CurrentSave);
        Assert.Equal(Level.Loading, Game.Scene);
        Assert.Equal(Level.LevelTwo, LevelLoader.NextRequestedLevel);
    }

    [Fact]
    public void ADeleteSignAsksAndYesErasesTheSlotWhileNoGoesBack()
    {
        StartWorld(At(Level.LevelOne, 1, 1), At(Level.LevelOne, 2, 2));
        Game.Run(3.5f);
        // Entering delete mode turns the middle signs into the Yes and NO question and hides the
        // other signs, including the delete signs.
        Shoot("Delete Sign 2", 2f);
        Assert.True(Kit.Get<bool>(Menu, "m_inDeleteMode"));
        Assert.True(Kit.Get<Animator>(Menu, "m_sureSign").GetBool("show"));
        Assert.Equal(new[] { "", "Yes", "NO", "" }, SignTexts());
        Assert.False(GameObject.Find("Delete Sign 1"));
        // Slot Sign 3 is NO here. It leaves delete mode and keeps save_1, and the texts return to
        // Wave 2 (0 + 1 + 1) and Wave 3 (0 + 2 + 1).
        Shoot("Slot Sign 3", 2.8f);
        Assert.Equal(new[] { "Wave 2", "Wave 3", "Empty", "Empty" }, SignTexts());
        Assert.True(ObscuredPrefs.HasKey("save_1"));

        Shoot("Delete Sign 2", 2f);
        // Slot Sign 2 is Yes, so the second slot is erased and the signs rise again without
        // leaving the World.
        Shoot("Slot Sign 2", 2.8f);
        Assert.False(ObscuredPrefs.HasKey("save_1"));
        Assert.Equal(new[] { "Wave 2", "Empty", "Empty", "Empty" }, SignTexts());
        Assert.False(Kit.Get<Animator>(Menu, "m_sureSign").GetBool("show"));
        Assert.True(SignsUp());
        Assert.Equal(Level.World, Game.Scene);
    }

    [Fact]
    public void TheSlotSignsSoundAsTheyRiseAndFall()
    {
        StartWorld(At(Level.LevelOne, 1, 1));
        Game.Run(1.5f);
        Assert.Contains("world-sign-show", AudioSource.nowPlaying);
        Shoot("Delete Sign 1", 0.5f);
        Assert.Contains("world-sign-hide", AudioSource.nowPlaying);
    }

    private static WaveSelectionOption[] Options { get { return Kit.Get<WaveSelectionOption[]>(Game.Find<WaveSelectionController>(), "m_positions"); } }
    private static string[] OptionTexts() { return Options.Select(o => Kit.Get<Text>(o, "m_OptionText").text).ToArray(); }

    [Fact]
    public void TheWaveBoardPagesTheWavesTenAtATimeAndShootingOneStartsTheSaveThere()
    {
        StartWorld(At(Level.LevelOne, 1, 1));
        Game.Run(1f);
        // Before the board opens, every lock image is white. Once it opens for the current save,
        // the locks turn clear.
        Assert.All(Options, o => Assert.Equal(Color.white, Kit.Get<Image>(o, "m_LockImage").color));
        Shoot("Wave Select Sign");
        Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), OptionTexts());
        Assert.All(Options, o => Assert.True(o.GetComponent<Animator>().GetBool("isShowing")));
        Assert.All(Options, o => Assert.Equal(Color.clear, Kit.Get<Image>(o, "m_LockImage").color));
        Assert.Equal("Back", GameObject.Find("Previous Button").GetComponentInChildren<Text>().text);

        // Levels of 3, 4, 5 and 6 waves: 18 entries and the one past them that loads LevelFour.
        Shoot("Next Button");
        // The second page fills only nine options and hides the tenth. The Next button disappears
        // and the left button reads Previous instead of Back.
        Assert.Equal(Enumerable.Range(11, 9).Select(i => i.ToString()).Concat(new[] { "" }), OptionTexts());
        Assert.False(Options[9].GetComponent<Animator>().GetBool("isShowing"));
        Assert.False(GameObject.Find("Next Button"));
        Assert.Equal("Previous", GameObject.Find("Previous Button").GetComponentInChildren<Text>().text);

        // The fourth option on page two is entry 14. LevelOne to LevelThree hold 3 + 4 + 5 = 12
        // waves, so the save becomes LevelFour at wave 1 with previousLevels 12, and 12 + 1 + 1 =
        // 14.
        Shoot("Wave Option 4");
        Save save = SaveController.GetSave(0);
        Assert.Equal(new[] { Level.LevelFour, 1, 12 }, new[] { save.levelIndex, save.wave, save.previousLevels });
        Assert.Equal(Level.Loading, Game.Scene);
        Assert.Equal(Level.LevelFour, LevelLoader.NextRequestedLevel);
    }

    [Fact]
    public void AWaveOptionIsNotThereToHitBeforeTheBoardOpens()
    {
        StartWorld();
        Game.Run(1f);
        // With the board closed, the option is not hit and the scene stays in the World.
        Shoot("Wave Option 3");
        Assert.Equal(Level.World, Game.Scene);
    }

    [Fact]
    public void PreviousStepsBackAPageThenBackHidesTheBoardAndRaisesTheSlotSigns()
    {
        StartWorld();
        Game.Run(1f);
        Shoot("Wave Select Sign");
        Shoot("Next Button");
        Shoot("Previous Button");
        Assert.Equal("1", OptionTexts()[0]);
        Assert.Equal("Back", GameObject.Find("Previous Button").GetComponentInChildren<Text>().text);
        // On page one the left button is Back. Shooting it hides every option and both buttons and
        // raises the slot signs.
        Shoot("Previous Button", 2.5f);
        Assert.All(Options, o => Assert.False(o.GetComponent<Animator>().GetBool("isShowing")));
        Assert.False(GameObject.Find("Previous Button") || GameObject.Find("Next Button"));
        Assert.True(SignsUp());
    }

    [Fact]
    public void TheFirstWaveOfALaterLevelReopensThePreviousLevelAtItsEnd()
    {
        StartWorld();
        Game.Run(1f);
        WaveSelectionController board = Game.Find<WaveSelectionController>();
        board.ShowWavesForSave();
        Game.Run(0.6f);
        // Target 3 is the fourth entry, the first wave of LevelTwo after LevelOne's three. The
        // test expects the save to reopen LevelOne at wave 3, past its last wave, instead.
        board.HitTarget(3);
        Save save = SaveController.GetCurrentSave();
        Assert.Equal(new[] { Level.LevelOne, 3 }, new[] { save.levelIndex, save.wave });
        Assert.Equal(Level.LevelOne, LevelLoader.NextRequestedLevel);
    }

    [Fact]
    public void TheStartTargetDropsTheBarrelAndStartsAFreshGameInSlotZero()
    {
        StartWorld(At(Level.LevelThree, 2, 2));
        Game.Run(1f);
        Rigidbody barrel = GameObject.Find("Barrel").GetComponent<Rigidbody>();
        // Losing its hinge lets the barrel fall fast. Shooting stays disabled while the fresh game
        // starts in slot 0, and the old LevelThree save there is removed.
        Shoot("Start Target", 0.3f);
        Assert.Null(barrel.GetComponent<HingeJoint>());
        Assert.True(barrel.velocity.y < -10f);
        Assert.True(WeaponController.Instance.shootingDisabled);
        Assert.Equal(0, SaveController.CurrentSave);
        Assert.False(ObscuredPrefs.HasKey("save_0"));
        // After 3.5 seconds the eyes have closed but the scene is still the World. Only 0.6
        // seconds later does it switch to Loading for LevelOne.
        Game.Run(3.5f);
        Assert.False(EyesOverlay.Instance.GetComponent<Animator>().GetBool(EyesOverlay.eyesOpenParameterName));
        Assert.Equal(Level.World, Game.Scene);
        Game.Run(0.6f);
        Assert.Equal(Level.Loading, Game.Scene);
        Assert.Equal(Level.LevelOne, LevelLoader.NextRequestedLevel);
    }

    private static GameCard Card(int i) { return Game.Find<MainMenuController>().gameCards[i]; }
    /// <summary>
    /// A panel that cannot be found counts as alpha 0, so a deactivated panel reads the same as a
    /// faded one.
    /// </summary>
    private static float Alpha(string name) { return GameObject.Find(name) ? GameObject.Find(name).GetComponent<CanvasGroup>().alpha : 0f; }

    [Fact]
    public void MainMenuPanelsCrossFadeAndEachCardShowsItsSlot()
    {
        Save dead = At(Level.LevelTwo, 4);
        // A save with isAlive false shows its wave text in red.
        dead.isAlive = false;
        dead.bows[2] = true;
        dead.arrows = new uint[] { 5, 0, 3, 0 };
        StartWorld(null, dead);
        Game.Run(1f);
        Assert.Equal(1f, Alpha("Game Cards"));
        Assert.Equal(1f, Card(0).newGameFader.Alpha);
        Assert.Equal(0f, Card(0).gameDataFader.Alpha);
        Assert.Equal(1f, Card(1).gameDataFader.Alpha);
        Assert.Equal("Wave 4", Card(1).waveText.text);
        Assert.Equal(Color.red, Card(1).waveText.color);
        Assert.Equal(new[] { "5", "0", "3", "0" }, Card(1).arrowTexts.Select(t => t.text));
        // Owned bows show at alpha 1 and others at 0.25. Bow 0 is owned by default and bow 2 is
        // set above. The values are rounded because shownAlpha is a float.
        Assert.Equal(new[] { 1f, 0.25f, 1f, 0.25f, 0.25f }, Card(1).bowImages.Select(b => (float)Math.Round(b.shownAlpha, 2)));
        // The card's wave text reads "Wave 4" from wave 4, while the button label reads 5.
        Assert.Equal("5", Card(1).GetComponent<MainMenuGameButton>().waveTextLabel.text);

        // The Controls panel replaces the cards while the main buttons stay visible, and Play
        // swaps the panels back.
        Shoot("Controls Button", 1.2f);
        Assert.Equal(1f, Alpha("Controls"));
        Assert.Equal(0f, Alpha("Game Cards"));
        Assert.Equal(1f, Alpha("Main Buttons"));
        Shoot("Play", 1.2f);
        Assert.Equal(1f, Alpha("Game Cards"));
        Assert.Equal(0f, Alpha("Controls"));
    }

    [Fact]
    public void ACardWithDataOpensAndDeleteConfirmsAndErasesThenTheEmptyCardLoadsLevelOne()
    {
        StartWorld(null, At(Level.LevelTwo, 4));
        Game.Run(1f);
        Shoot("Game Card 2", 1.2f);
        Assert.Equal(1f, Alpha("Game Data"));
        Assert.Equal(0f, Alpha("Game Cards"));
        Shoot("Delete", 0.8f);
        Assert.Equal(1f, Alpha("Confirm Delete"));
        // Yes erases save_1 and returns to the cards, where the second card now shows its new-game
        // face.
        Shoot("Yes", 1.2f);
        Assert.False(ObscuredPrefs.HasKey("save_1"));
        Assert.Equal(0f, Alpha("Confirm Delete"));
        Assert.Equal(1f, Alpha("Game Cards"));
        Assert.Equal(1f, Card(1).newGameFader.Alpha);
        Assert.Equal(1f, Card(1).GetComponent<MainMenuGameButton>().newGameCanvasGroup.alpha);

        // Another card chosen while the first one loads changes nothing.
        Shoot("Game Card 2", 0.5f);
        // Card 2 is now empty and starts a new game in slot index 1. Card 1, shot while that
        // loads, does not change the current slot.
        Shoot("Game Card 1", 2.7f);
        Assert.Equal(1, SaveController.CurrentSave);
        Assert.Equal(Level.Loading, Game.Scene);
        Game.Run(6f);
        Assert.Equal(Level.LevelOne, Game.Scene);
    }

    [Fact]
    public void ResumeLoadsTheChosenCardsSaveAtItsLevelThroughTheLoadingScene()
    {
        StartWorld(null, null, At(Level.LevelTwo, 4));
        Game.Run(1f);
        Shoot("Game Card 3", 1.2f);
        Shoot("Resume", 3.8f);
        Assert.Equal(2, SaveController.CurrentSave);
        Assert.Equal(Level.Loading, Game.Scene);
        Game.Run(6f);
        Assert.Equal(Level.LevelTwo, Game.Scene);
    }

    [Fact]
    public void ResumeAndDeleteWithNoCardChosenDoNothing()
    {
        StartWorld(At(Level.LevelTwo, 4));
        Game.Run(1f);
        MainMenuController menu = Game.Find<MainMenuController>();
        // No card has been chosen, so both calls leave save_0 in place and the scene in the World.
        menu.DeleteGame();
        menu.ResumeGame();
        Game.Run(3.5f);
        Assert.True(ObscuredPrefs.HasKey("save_0"));
        Assert.Equal(Level.World, Game.Scene);
    }

    [Fact]
    public void ASaveLastsToTheNextRunAndABlankSlotReadsAsANewSave()
    {
        Game.Start(Level.World);
        // The PLAYERPREFS_FILE variable selects the backing file. Under the other file the key is
        // absent, and after switching back the restarted World reads slot 2 from disk as "Wave 9"
        // (7 + 1 + 1).
        string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
        SaveController.SetSave(At(Level.LevelThree, 1, 1, 7), 2);
        // Another file in between, so the next start reads this one back from disk.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file + ".other");
        Assert.False(PlayerPrefs.HasKey("save_2"));
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
        Game.Start(Level.World, keepSaves: true);
        Game.Run(1f);
        Assert.Equal("Wave 9", SignTexts()[2]);
        // An empty slot yields a blank save at LevelOne that owns only the first bow.
        Save blank = SaveController.GetSave(3);
        Assert.True(blank.isBlank);
        Assert.Equal(Level.LevelOne, blank.levelIndex);
        Assert.Equal(new[] { true, false, false, false, false }, blank.bows);
        Assert.False(SaveController.GetSave(2).isBlank);
    }

    [Fact]
    public void AnUnseenCutsceneSendsTheSaveBackOneLevel()
    {
        Save seen = At(Level.LevelThree, 0);
        seen.hasSeenCutscene[1] = true;
        StartWorld(At(Level.LevelTwo, 0), seen);
        Game.Run(1f);
        // The first slot's save at LevelTwo has not seen the cutscene. It is moved to LevelOne
        // with wave int.MaxValue, and LevelOne is requested.
        Menu.OnSignTargetHit(0);
        Save back = SaveController.GetSave(0);
        Assert.Equal(new[] { Level.LevelOne, int.MaxValue }, new[] { back.levelIndex, back.wave });
        Assert.Equal(Level.LevelOne, LevelLoader.NextRequestedLevel);
        // The World is restarted because the first hit has already sent the game toward Loading.
        // The second save has hasSeenCutscene[1] set, so it stays at LevelThree.
        Game.Start(Level.World, keepSaves: true);
        Game.Run(0.1f);
        Menu.OnSignTargetHit(1);
        Assert.Equal(Level.LevelThree, SaveController.GetSave(1).levelIndex);
        Assert.Equal(Level.LevelThree, LevelLoader.NextRequestedLevel);
    }
}
