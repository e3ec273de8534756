// The World scene (build index 2): the hub where the menus live. The player faces +z: the save-slot signs
// ahead, the wave board to the right, the start target to the left, the panel main menu behind.
// Every sign is "clicked" by an arrow: an ArrowCollisionTriggerEvents wired to its handler, as the
// inspector wires its UnityEvent.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using static Kit;

public static partial class Scenes
{
    private static void World()
    {
        Vector3 feet = new Vector3(0f, 10f, 0f);
        // The head is the first Camera found under the rig that PlayerRig returns.
        Camera head = PlayerRig(feet).GetComponentInChildren<Camera>();
        // Range gets the same point as feet, so the range's terrain top lies at y = 0 and the
        // player stands on the wall top, 10 m up.
        Range(new Vector3(0f, 10f, 0f));
        head.gameObject.AddComponent<OVRFade>();
        // The eyelids are parented to the head, so they follow the camera.
        Eyelids(head.transform);
        WorldMusic();
        WorldSigns(feet);
        WaveBoard(feet);
        StartTarget(feet);
        MainMenu(feet);
        WorldHelpers();
        UniversalMenu();
        BowPanel();
        TamperingWatch();
        WaveBoardCheat();
    }

    /// <summary>A sign: a box the arrows hit, its ArrowCollisionTriggerEvents wired to handler, and a label.</summary>
    private static GameObject MenuSign(string name, Transform parent, Vector3 position, string text, UnityAction handler, Vector3? size = null)
    {
        // When size is null the box is 2 × 1 × 0.2.
        GameObject go = Obj(name, parent, position);
        go.AddComponent<BoxCollider>().size = size ?? new Vector3(2f, 1f, 0.2f);
        // The same event goes to ArrowCollisionTriggerEvents as onArrowCollisionEnter and to
        // SignHitAudio, with handler as the first listener.
        UnityEvent hit = new UnityEvent();
        hit.AddListener(handler);
        Add<ArrowCollisionTriggerEvents>(go, "onArrowCollisionEnter", hit);
        SignHitAudio(hit, go);
        // A null text gives no label here; callers that pass null add their own Text label
        // afterwards.
        if (text != null) Label("Text", go.transform, text);
        return go;
    }

    // An animator with a bool that raises (true) and lowers (false) its object, posed as the levels'
    // signs: lowered, its face (a canvas group over its texts) is gone and it has nothing to hit. The
    // raise and lower clips' events play its WorldSignAudio's show and hide sounds.
    private static Animator RaiseAnimator(GameObject go, string parameter)
    {
        // The CanvasGroup is added before the animator, so the sign's face is covered by a canvas
        // group.
        go.AddComponent<CanvasGroup>();
        Animator a = SignAnimator(go, parameter, 0.5f, 0.5f);
        // Each event sits at time 0 of its state, so the sound starts as raising or lowering
        // begins; Unity sends animation events to components on the animator's own object, which
        // is why WorldSignAudio is added to go.
        State(a, "Showing").AddEvent(0f, "PlayShowSound");
        State(a, "Hiding").AddEvent(0f, "PlayHideSound");
        // The show and hide source is a child object that doesn't play on awake, so it sounds only
        // when an event calls it.
        Add<WorldSignAudio>(go, "m_ShowAndHideSource", Add<AudioSource>(Obj("Show Hide Audio", go.transform), "playOnAwake", false),
            "m_ShowClip", AudioClip.Create("world-sign-show", 1f), "m_HideClip", AudioClip.Create("world-sign-hide", 1f));
        return a;
    }

    private static void WorldMusic()
    {
        // All four snapshots are created on this one mixer.
        AudioMixer mixer = new AudioMixer { name = "Music" };
        GameObject go = Obj("Background Music");
        // Each source is a child of Background Music that doesn't play on awake; loop is set per
        // source.
        AudioSource Source(string name, bool loop) { return Add<AudioSource>(Obj(name, go.transform), "playOnAwake", false, "loop", loop); }
        // The wave, dead and ambient sources loop; the sting doesn't.
        AudioSource wave = Source("Wave Music", true), dead = Source("Dead Music", true), sting = Source("Sting", false), ambient = Source("Ambient", true);
        ambient.clip = AudioClip.Create("World Ambience", 30f);
        // waveClips has one entry per build index, e.g. 7 for the seven names; only the World
        // entry (index 2) is given a clip, and the rest stay null.
        AudioClip[] waveClips = new AudioClip[Names.Length];
        waveClips[Level.World] = AudioClip.Create("Menu Music", 60f);
        Add<SwarmBackgroundMusic>(go, "waveClip", waveClips,
            "cutsceneClip", AudioClip.Create("Cutscene Music", 60f), "waveSource", wave, "deadSource", dead, "stingSource", sting, "ambientSource", ambient,
            "waveSilent", new AudioMixerSnapshot(mixer, "Wave Silent"), "waveLoud", new AudioMixerSnapshot(mixer, "Wave Loud"),
            "deadSilent", new AudioMixerSnapshot(mixer, "Dead Silent"), "deadLoud", new AudioMixerSnapshot(mixer, "Dead Loud"),
            "deadClip", AudioClip.Create("Dead Music", 30f), "victoryClip", AudioClip.Create("Victory Sting", 3f), "defeatClip", AudioClip.Create("Defeat Sting", 3f));
        // MusicMix receives the component added just above.
        MusicMix(go.GetComponent<SwarmBackgroundMusic>());
    }

    // Four slot signs in a row ahead, each with its delete sign below; the "sure" sign above them.
    private static void WorldSigns(Vector3 feet)
    {
        GameObject menu = Obj("World Menu", null, feet);
        WorldMenuController controller = menu.AddComponent<WorldMenuController>();
        // There is one sign per save slot; with four slots, x = -3.75 + 2.5i gives -3.75, -1.25,
        // 1.25 and 3.75, a row centred on the player.
        worldSign[] signs = new worldSign[SaveController.numberOfSaveSlots];
        Animator[] animators = new Animator[signs.Length];
        for (int i = 0; i < signs.Length; i++)
        {
            // The lambda captures slot, a copy made in each pass; capturing i would leave every
            // sign calling with signs.Length.
            int slot = i;
            GameObject sign = MenuSign("Slot Sign " + (i + 1), menu.transform, new Vector3(-3.75f + 2.5f * i, 4f, 18f), null, () => controller.OnSignTargetHit(slot));
            // The delete sign is a child 1.2 m below the centre of its slot sign, so it moves with
            // it, and it has a smaller 1.2 × 0.5 box.
            GameObject delete = MenuSign("Delete Sign " + (i + 1), sign.transform, new Vector3(0f, -1.2f, 0f), "Delete", () => controller.OnSignDeleteHit(slot), new Vector3(1.2f, 0.5f, 0.2f));
            // The slot sign was made with null text, so this empty label is its only Text, and
            // worldSign is given it.
            signs[i] = Add<worldSign>(sign, "m_deleteSign", delete, "m_text", Label("Text", sign.transform, ""));
            animators[i] = RaiseAnimator(sign, "show");
        }
        // The sure sign is built without MenuSign, so it has no collider and no hit event, only
        // its label and the raise animator.
        GameObject sure = Obj("Sure Sign", menu.transform, new Vector3(0f, 5.5f, 18f));
        Label("Text", sure.transform, "Are you sure?");
        // The controller gets the signs, the sure sign's animator and the slot animators, in slot
        // order.
        Set(controller, "m_worldSigns", signs, "m_sureSign", RaiseAnimator(sure, "show"), "m_signAnimators", animators);
    }

    // The wave board to the right: ten wave slots (two rows of five), Previous/Back and Next, and the
    // sign that opens it beside the slot signs. The four levels' wave systems are prefabs it counts.
    private static void WaveBoard(Vector3 feet)
    {
        // The board sits 12 m right and 8 m ahead of the feet and is turned 60° about the vertical
        // axis.
        GameObject board = Obj("Wave Board", null, feet + new Vector3(12f, 0f, 8f));
        board.transform.localRotation = Quaternion.Euler(0f, 60f, 0f);
        WaveSelectionController controller = board.AddComponent<WaveSelectionController>();
        // Both sprites are shared by all ten options.
        Sprite empty = Sprite.Create("Shield Empty"), full = Sprite.Create("Shield Full");
        WaveSelectionOption[] options = new WaveSelectionOption[10];
        for (int i = 0; i < options.Length; i++)
        {
            int index = i;
            // The column is i % 5 and the row is i / 5; e.g. i = 7 gives x = -4 + 2·2 = 0 and y =
            // 3.5 - 1.5·1 = 2.
            GameObject option = MenuSign("Wave Option " + (i + 1), board.transform, new Vector3(-4f + 2f * (i % 5), 3.5f - 1.5f * (i / 5), 0f), null,
                () => controller.HitTarget(index), new Vector3(1.5f, 1.2f, 0.2f));
            // Wave options raise and lower on the bool isShowing, not show.
            RaiseAnimator(option, "isShowing");
            Image[] shields = { Picture("Shield 1", option.transform), Picture("Shield 2", option.transform), Picture("Shield 3", option.transform) };
            options[i] = Add<WaveSelectionOption>(option, "m_OptionText", Label("Text", option.transform, ""), "m_LockImage", Picture("Lock", option.transform),
                "m_ShieldImages", shields, "m_emptyShieldSprite", empty, "m_fillShieldSprite", full);
        }
        // Previous and Next sit either side, at y 0.5, below both rows.
        WaveSelectButton previous = WaveButton("Previous", board.transform, new Vector3(-3f, 0.5f, 0f), controller.HitPrevious);
        WaveSelectButton next = WaveButton("Next", board.transform, new Vector3(3f, 0.5f, 0f), controller.HitNext);
        Set(controller, "m_positions", options, "m_previousButton", previous, "m_nextButton", next,
            "m_waveSystems", new[] { Waves.WaveSystemFor(0, null), Waves.WaveSystemFor(1, null), Waves.WaveSystemFor(2, null), Waves.WaveSystemFor(3, null) });
        // The opening sign isn't parented to the board; it stands at (8, 4, 14) from the feet,
        // beside the slot signs.
        MenuSign("Wave Select Sign", null, feet + new Vector3(8f, 4f, 14f), "Waves", controller.ShowWavesForSave);
    }

    private static WaveSelectButton WaveButton(string name, Transform parent, Vector3 position, UnityAction handler)
    {
        GameObject go = MenuSign(name + " Button", parent, position, null, handler, new Vector3(1.8f, 0.8f, 0.2f));
        // The button is switched off right after being built, so its collider takes no hits until
        // something activates it.
        go.SetActive(false);
        return Add<WaveSelectButton>(go, "m_buttonLabel", Label("Text", go.transform, name));
    }

    // The start target to the left, under a barrel hung on a hinge.
    private static void StartTarget(Vector3 feet)
    {
        MainMenuStartGameTarget start = null;
        GameObject target = MenuSign("Start Target", null, feet + new Vector3(-10f, 2f, 10f), "Start", () => start.StartTheGame(), new Vector3(1.5f, 1.5f, 0.3f));
        // MenuSign's ArrowCollisionTriggerEvents is then given a maxEmits of 1, the same value
        // Range gives the bell sign.
        Set(target.GetComponent<ArrowCollisionTriggerEvents>(), "maxEmits", 1u);
        // The barrel hangs 3 m above the target and 1.5 m beyond it.
        GameObject barrel = Obj("Barrel", null, feet + new Vector3(-10f, 5f, 11.5f));
        barrel.AddComponent<CapsuleCollider>();
        // The barrel's rigidbody has gravity off and a mass of 50, and the target script gets both
        // it and the hinge.
        start = Add<MainMenuStartGameTarget>(target, "m_barrelBody", Add<Rigidbody>(barrel, "useGravity", false, "mass", 50f), "m_barrelJoint", barrel.AddComponent<HingeJoint>());
    }

    private static void Eyelids(Transform head)
    {
        GameObject go = Obj("Eyelids", head);
        Animator blink = go.AddComponent<Animator>();
        // EyesOpen starts false; setting it true moves the animator to EyesOpen, and false moves
        // it back to EyesClosed.
        blink.AddParameter("EyesOpen", AnimatorControllerParameterType.Bool, false);
        blink.AddState("EyesClosed", 0.3f);
        blink.AddState("EyesOpen", 0.3f);
        blink.AddTransition("EyesClosed", "EyesOpen", "EyesOpen", true);
        blink.AddTransition("EyesOpen", "EyesClosed", "EyesOpen", false);
        Add<MainMenuEyelids>(go, "blinkAnimator", blink);
    }

    // The panel main menu behind the player: game cards (or the chosen card's Resume/Delete and its
    // confirm prompt), and the row of buttons that swaps controls, settings and credits in.
    private static void MainMenu(Vector3 feet)
    {
        Canvas canvas = Canvas("Main Menu Canvas");
        // The canvas is 12 m behind the feet and turned 180°, so it faces back toward the player.
        canvas.transform.localPosition = feet + new Vector3(0f, 0f, -12f);
        canvas.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        MainMenuController controller = canvas.gameObject.AddComponent<MainMenuController>();
        // All seven panels go through MenuPanel, so each one starts at 0 with setActive on.
        CanvasGroupFader cards = MenuPanel("Game Cards", canvas.transform), buttons = MenuPanel("Main Buttons", canvas.transform);
        CanvasGroupFader data = MenuPanel("Game Data", canvas.transform), confirm = MenuPanel("Confirm Delete", canvas.transform);
        CanvasGroupFader controls = MenuPanel("Controls", canvas.transform), settings = MenuPanel("Settings", canvas.transform), credits = MenuPanel("Credits", canvas.transform);
        Label("Text", controls.transform, "Hold the trigger to draw, aim with your head, let go to shoot. Double-click to switch arrows.");
        Label("Text", settings.transform, "Settings");
        AudioSettings(settings.transform);
        Label("Text", credits.transform, "Credits");

        GameCard[] gameCards = new GameCard[SaveController.numberOfSaveSlots];
        MainMenuGameButton[] gameButtons = new MainMenuGameButton[gameCards.Length];
        for (int i = 0; i < gameCards.Length; i++)
        {
            int slot = i;
            // The cards are 3 m apart: with four slots, x runs -4.5, -1.5, 1.5, 4.5.
            GameObject card = MenuSign("Game Card " + (i + 1), cards.transform, new Vector3(-4.5f + 3f * i, 3f, 0f), null, () => controller.SelectGameCard(slot), new Vector3(2.5f, 2f, 0.2f));
            // Each card stacks a New Game panel made with 1f over a Saved Game panel made with 0f,
            // and GameCard fades between them.
            CanvasGroupFader fresh = Panel("New Game", card.transform, 1f), saved = Panel("Saved Game", card.transform, 0f);
            Label("Text", fresh.transform, "New Game");
            Image[] bows = new Image[5];
            // Five bow images and four arrow panels go under Saved Game, each arrow panel with its
            // own canvas group and count label.
            for (int b = 0; b < bows.Length; b++) bows[b] = Picture("Bow " + (b + 1), saved.transform);
            Text[] arrowTexts = new Text[4];
            for (int a = 0; a < arrowTexts.Length; a++)
            {
                GameObject panel = Obj("Arrow Panel " + (a + 1), saved.transform);
                panel.AddComponent<CanvasGroup>();
                arrowTexts[a] = Label("Count", panel.transform, "");
                Add<MainMenuArrowPanel>(panel, "arrowImageView", Picture("Arrow", panel.transform), "arrowCountTextLabel", arrowTexts[a]);
            }
            gameCards[i] = Add<GameCard>(card, "newGameFader", fresh, "gameDataFader", saved, "waveText", Label("Wave", saved.transform, ""),
                "goldText", Label("Gold", saved.transform, ""));
            // bowImages and arrowTexts are filled after the component is added, through the lists
            // themselves rather than Add's name/value pairs.
            gameCards[i].bowImages.AddRange(bows);
            gameCards[i].arrowTexts.AddRange(arrowTexts);
            GameObject start = Obj("Start", card.transform), resume = Obj("Continue", card.transform);
            start.AddComponent<CanvasGroup>();
            resume.AddComponent<CanvasGroup>();
            Label("Text", start.transform, "Start");
            // i is safe to use directly here because it is read at once, not captured.
            gameButtons[i] = Add<MainMenuGameButton>(card, "gameSaveIndex", i, "newGameCanvasGroup", start.GetComponent<CanvasGroup>(),
                "continueGameCanvasGroup", resume.GetComponent<CanvasGroup>(), "waveTextLabel", Label("Wave", resume.transform, ""));
        }
        MenuSign("Resume", data.transform, new Vector3(-2f, 3f, 0f), "Resume", controller.ResumeGame);
        MenuSign("Delete", data.transform, new Vector3(2f, 3f, 0f), "Delete", controller.ShowDeleteConfirm);
        Label("Text", confirm.transform, "Delete this game?");
        GameObject yes = MenuSign("Yes", confirm.transform, new Vector3(-2f, 4.5f, 0f), "Yes", controller.DeleteGame);
        // Every card's UpdateGUI is added to the Yes event after DeleteGame, so one Yes hit
        // deletes the game and then calls each card's UpdateGUI.
        foreach (MainMenuGameButton b in gameButtons) yes.GetComponent<ArrowCollisionTriggerEvents>().onArrowCollisionEnter.AddListener(b.UpdateGUI);
        MenuSign("No", confirm.transform, new Vector3(2f, 4.5f, 0f), "No", controller.CancelDelete);
        // Play calls ShowMainMenu, and the other three buttons each swap in their own panel.
        MenuSign("Play", buttons.transform, new Vector3(-4.5f, 0.8f, 0f), "Play", controller.ShowMainMenu);
        MenuSign("Controls Button", buttons.transform, new Vector3(-1.5f, 0.8f, 0f), "Controls", controller.ShowControls);
        MenuSign("Settings Button", buttons.transform, new Vector3(1.5f, 0.8f, 0f), "Settings", controller.ShowSettings);
        MenuSign("Credits Button", buttons.transform, new Vector3(4.5f, 0.8f, 0f), "Credits", controller.ShowCredits);
        // The controller gets every fader plus the card array, which is indexed by save slot.
        Set(controller, "mainCardsFader", cards, "mainButtonsFader", buttons, "dataFader", data, "controlsFader", controls,
            "settingsFader", settings, "creditsFader", credits, "confirmFader", confirm, "gameCards", gameCards);
    }

    // A panel of the main menu: hidden panels are switched off, so their signs can't be hit.
    private static CanvasGroupFader MenuPanel(string name, Transform parent)
    {
        CanvasGroupFader fader = Panel(name, parent, 0f);
        // setActive is true, and both fades take 0.5.
        Set(fader, "setActive", true, "fadeInDuration", 0.5f, "fadeOutDuration", 0.5f);
        return fader;
    }
}
