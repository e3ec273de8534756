// The helpers' objects, each where the game has it: the frame rate at start-up; on the head, the eye
// cameras with their fade, the aim zoom, a UI camera keeping the head's view and the gaze; in the hub,
// the gamepad message, the version text, the tips sign and the menus' small UI and scene behaviours;
// in the levels, the fade in, the walk along the wall (its path, with the designers' guide line hidden
// in play, its door and trigger), the teleport positions, the move tutorial sign's place, the enemies'
// state machine behaviours. Scenes.cs, World.cs and Levels.cs call these, one
// line each; View.cs calls HelpersView.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Kit;

public static partial class Scenes
{
    /// <summary>Splash: the frame rate is set once, at start-up.</summary>
    private static void SplashHelpers()
    {
        Add<TargetFPS>(Obj("Target FPS"));
    }

    /// <summary>The head's helpers (the hub and the levels): each eye camera has its fade and CameraFOV
    /// zooms them, AimFOV zooms the head camera, the UI camera matches the head's view, and the gaze
    /// looks out from the head.</summary>
    private static OVRFade[] HeadHelpers(Camera head)
    {
        GameObject go = head.gameObject;
        Camera left = Obj("LeftEyeAnchor", head.transform, new Vector3(-0.032f, 0f, 0f)).AddComponent<Camera>();
        Camera right = Obj("RightEyeAnchor", head.transform, new Vector3(0.032f, 0f, 0f)).AddComponent<Camera>();
        OVRFade[] fades = { left.gameObject.AddComponent<OVRFade>(), right.gameObject.AddComponent<OVRFade>() };
        Add<CameraFOV>(go, "m_LeftEye", left, "m_RightEye", right);
        Add<AimFOV>(go);
        Add<AimInput>(go);
        Camera ui = Obj("UI Camera", head.transform).AddComponent<Camera>();
        ui.cullingMask = 1 << LayerMask.NameToLayer("UI");
        Add<MatchFOV>(ui.gameObject, "m_OtherCamera", head);
        Add<PlayerGaze>(go);
        return fades;
    }

    /// <summary>The hub (World).</summary>
    private static void WorldHelpers()
    {
        Camera head = Camera.main;
        Vector3 eye = head.transform.position;
        HeadHelpers(head);

        // The gamepad message, on a screen-space canvas of its own.
        GameObject detector = Obj("GamePad Detector");
        Canvas screen = Canvas("Screen Canvas");
        screen.transform.SetParent(detector.transform, false);
        CanvasGroupFader message = Panel("Gamepad Message", screen.transform, 0f);
        Label("Text", message.transform, "Connect a gamepad to play");
        Add<GamePadDetector>(detector, "screenSpaceCanvas", screen, "messageFader", message);

        // Below the menus: the build version, the welcome banner, the hint to shoot with its flash
        // and shine, the save cards' grid.
        Canvas info = Canvas("Info Canvas");
        info.transform.position = eye + new Vector3(0f, -1.5f, 6f);
        Add<TextBundleVersion>(Label("Version", info.transform, "").gameObject);
        Add<TimedDestroy>(Label("Welcome Banner", info.transform, "Welcome to the castle").gameObject, "m_DestroyTime", 3f);
        Image hint = Picture("Shoot Hint", info.transform);
        Add<FlashImageRenderer>(hint.gameObject);
        Add<flashDown>(Picture("Shine", hint.transform).gameObject);
        GameObject grid = Obj("Cards Grid", info.transform);
        grid.AddComponent<RectTransform>().sizeDelta = new Vector2(800f, 200f);
        Set(grid.AddComponent<GridLayoutGroup>(), "constraint", GridLayoutGroup.Constraint.FixedColumnCount, "constraintCount", 4);
        Add<GridLayoutSize>(grid);

        // Behind the player: a tip that changes while nobody looks.
        Canvas tips = Canvas("Tips Sign");
        tips.transform.position = eye + new Vector3(0f, 0f, -6f);
        tips.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Text tip = Label("Tip", tips.transform, "Aim with your head; hold the trigger to draw.");
        Add<UnseenTextRandomizer>(tips.gameObject, "mainCamera", head, "visibleRectTransform", tip.rectTransform, "textLabel", tip, "goInOrder", true,
            "randomTexts", new[] { tip.text, "Hold the left shoulder button to zoom.", "Headshots kill at once.", "Double-click to switch arrows." });

        // The hub's scenery: a display arrow spinning, the menus turning with the head, a flag
        // writhing, a marker flashing, and a practice ball on its pedestal.
        Add<Spinner>(Obj("Arrow Display", null, eye + new Vector3(2f, -0.5f, 4f)));
        Add<RotationAlign>(Obj("Menu Anchor", null, eye), "m_Target", head.transform, "m_AlignYaw", true);
        Add<Writhe>(Obj("Banner Flag", null, eye + new Vector3(-4f, 2f, 8f)));
        Add<FlashSpriteRenderer>(Obj("Target Marker", null, eye + new Vector3(0f, 0f, 10f)), "flashDuration", 0.5f).gameObject.AddComponent<SpriteRenderer>();
        GameObject pedestal = Obj("Pedestal", null, eye + new Vector3(3f, -2f, 5f));
        pedestal.AddComponent<BoxCollider>();
        GameObject ball = Obj("Practice Ball", null, pedestal.transform.position + new Vector3(0f, 1.5f, 0f));
        ball.AddComponent<SphereCollider>().radius = 0.25f;
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Ball" };
        Add<ChangeColorOnCollision>(ball);
        Add<OutOfBoundsReset>(ball);
    }

    /// <summary>The levels (after the player's rig, EnemyDefense and the enemy pools).</summary>
    private static void LevelHelpers()
    {
        Camera head = Camera.main;
        OVRFade[] fades = HeadHelpers(head);
        GenericStarter starter = Add<GenericStarter>(Obj("Fade In"), "onAwake", new UnityEvent(), "onStart", new UnityEvent());
        foreach (OVRFade fade in fades)
        {
            starter.onAwake.AddListener(fade.BlackOut);
            starter.onStart.AddListener(fade.FadeIn);
        }

        Player player = Object.FindObjectOfType<Player>();
        Vector3 feet = player.transform.position;

        // The wall's path from its left end to its right, through the player's place.
        GameObject wall = Obj("Wall Path");
        Transform[] points = new Transform[5];
        for (int i = 0; i < points.Length; i++) points[i] = Obj("Point " + i, wall.transform, feet + new Vector3(-10f + 5f * i, 0f, 0.3f * (i % 2))).transform;
        Set(Add<SplineWallTraversal>(wall), "m_SplinePoints", SplinePoints(points));
        LineRenderer guide = Add<LineRenderer>(Obj("Path Guide", wall.transform));
        guide.SetVertexCount(points.Length);
        for (int i = 0; i < points.Length; i++) guide.SetPosition(i, points[i].position);
        Add<DisableOnAwake>(guide.gameObject);

        // The tower door on the right blocks the way; walking up to it creaks it.
        GameObject door = Obj("Tower Door", null, feet + new Vector3(4.5f, 0f, 0f));
        door.layer = LayerMask.NameToLayer("PlayerBlocker");
        door.AddComponent<BoxCollider>().size = new Vector3(0.5f, 3f, 3f);
        door.AddComponent<Rigidbody>().isKinematic = true;
        GameObject doorway = Obj("Doorway Trigger", null, feet + new Vector3(3.5f, 0f, 0f));
        BoxCollider zone = doorway.AddComponent<BoxCollider>();
        zone.size = new Vector3(1f, 3f, 3f);
        zone.isTrigger = true;
        AudioSource creak = doorway.AddComponent<AudioSource>();
        creak.playOnAwake = false;
        creak.clip = AudioClip.Create("Door Creak", 1.5f);
        Add<PlayerCollisionTriggerEvents>(doorway, "onPlayerTriggerEnter", new UnityEvent()).onPlayerTriggerEnter.AddListener(creak.Play);

        // Teleport positions along the wall, each a gaze target with its glow.
        Position[] positions = new Position[3];
        for (int i = 0; i < positions.Length; i++)
        {
            GameObject p = Obj("Position " + i, null, feet + new Vector3(-6f + 6f * i, 0f, 0f));
            p.layer = LayerMask.NameToLayer("PlayerGaze");
            p.AddComponent<Rigidbody>().isKinematic = true;
            Set(p.AddComponent<SphereCollider>(), "center", Vector3.up, "radius", 1f, "isTrigger", true);
            positions[i] = Add<Position>(p, "m_highlightGlow", Obj("Glow", p.transform));
        }
        Add<TeleportPositions>(Obj("Teleport Positions"), "m_Positions", positions);

        // The player walks the wall with a controller; the footsteps cue.
        CharacterController controller = Add<CharacterController>(player.gameObject, "center", new Vector3(0f, 0.9f, 0f), "height", 1.8f, "radius", 0.3f);
        AudioSource step = Add<AudioSource>(player.gameObject, "playOnAwake", false);
        LimitedAudio footsteps = new LimitedAudio { audioClips = new List<AudioClip> { AudioClip.Create("Footstep", 0.3f) } };
        Set(footsteps, "m_audioSources", new List<AudioSource> { step });
        Add<SimpleMovement>(player.gameObject, "m_CharacterController", controller, "centerEyeCamera", head.transform, "m_footsteps", footsteps);
        Footsteps(controller);

        // The move tutorial's sign goes back to its place each time it shows.
        Animator tutorial = Get<Animator>(Object.FindObjectOfType<EnemyDefense>(), "m_MoveTutorialAnimator");
        Add<ResetPositionOnEnable>(tutorial.gameObject, "position", tutorial.transform.position);

        foreach (FastPool pool in Object.FindObjectOfType<EnemyPools>().pools) EnemyAnimatorHelpers(pool.sourcePrefab.GetComponent<Animator>());
    }

    // The enemies' state machine behaviours: a random walk-cycle offset on entering locomotion, a
    // random flinch pose on each hit, the attack swings in turn, a random taunt and the threaten
    // roar's taunt pose, both facing the player.
    private static void EnemyAnimatorHelpers(Animator a)
    {
        if (State(a, "Taunt") == null) return;
        a.AddParameter("CycleOffset", AnimatorControllerParameterType.Float);
        a.AddParameter("FlinchBlend", AnimatorControllerParameterType.Float);
        a.AddParameter("AttackIndex", AnimatorControllerParameterType.Int);
        a.AddParameter("TauntIndex", AnimatorControllerParameterType.Int);
        State(a, "Locomotion").AddBehaviour(new FloatRandomizer { parameterName = "CycleOffset" });
        State(a, "HitFlinch").AddBehaviour(new StateFloatRandomizer { parameterName = "FlinchBlend" });
        State(a, "Attack").AddBehaviour(Behaviour<IntSequencer>("parameterName", "AttackIndex", "max", 2));
        State(a, "Taunt").AddBehaviour(Behaviour<IntRandomizer>("parameterName", "TauntIndex", "min", 1, "max", 3)).AddBehaviour(new RotateTowardsPlayer());
        State(a, "Threaten").AddBehaviour(Behaviour<SetIntParameterOnStateEnter>("parameterName", "TauntIndex", "value", 0)).AddBehaviour(new RotateTowardsPlayer());
    }

    private static T Behaviour<T>(params object[] fieldsAndValues) where T : StateMachineBehaviour, new()
    {
        T b = new T();
        Set(b, fieldsAndValues);
        return b;
    }

    // The animator's state of this name (on the first layer that has it), as the controller holds it.
    private static AnimatorState State(Animator a, string name)
    {
        foreach (object layer in Get<IList>(a, "m_Layers"))
            foreach (AnimatorState state in Get<List<AnimatorState>>(layer, "states"))
                if (state.name == name) return state;
        return null;
    }

    // SplineWallTraversal's list of its private SplineFocus entries, as the inspector fills it.
    private static object SplinePoints(Transform[] points)
    {
        System.Type focus = typeof(SplineWallTraversal).GetNestedType("SplineFocus", System.Reflection.BindingFlags.NonPublic);
        IList list = (IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(focus));
        foreach (Transform t in points) list.Add(System.Activator.CreateInstance(focus, t, 0f));
        return list;
    }

    /// <summary>For `show`: where the head is and its field of view, the eye cameras' fade, and the
    /// states of the eyes overlay's layers and of the main menu's eyelids, as the player sees them.</summary>
    public static string HelpersView()
    {
        Camera head = Camera.main;
        if (head == null) return "";
        Vector3 eye = head.transform.position;
        string view = string.Format(CultureInfo.InvariantCulture, "  view: from ({0:0.0}, {1:0.0}, {2:0.0}), field of view {3:0.#}", eye.x, eye.y, eye.z, head.fieldOfView);
        foreach (OVRFade fade in Object.FindObjectsOfType<OVRFade>())
        {
            if (Get<bool>(fade, "m_IsGUIMode")) { view += ", GUI only"; break; }
            if (Get<bool>(fade, "m_IsFading")) { view += string.Format(CultureInfo.InvariantCulture, ", faded {0:0.00}", Get<Material>(fade, "m_FadeMaterial").color.a); break; }
        }
        view += "\n";
        if (EyesOverlay.Instance != null)
            view += "  eyes overlay: " + States(EyesOverlay.Instance.GetComponent<Animator>(), EyesOverlay.fadeTransparentStateName, EyesOverlay.fadeRedToBlackStateName, EyesOverlay.fadeBlackStateName,
                EyesOverlay.eyesOpenedStateName, EyesOverlay.eyesClosedStateName, EyesOverlay.hiddenCursorStateName, EyesOverlay.shownCursorStateName,
                EyesOverlay.hiddenGearVRCircleStateName, EyesOverlay.shownGearVRCircleStateName, EyesOverlay.hiddenGearVRVolumeBarStateName, EyesOverlay.shownGearVRVolumeBarStateName) + "\n";
        MainMenuEyelids eyelids = Object.FindObjectOfType<MainMenuEyelids>();
        if (eyelids != null && eyelids.blinkAnimator != null) view += "  eyelids: " + States(eyelids.blinkAnimator, "EyesOpen", "EyesClosed") + "\n";
        return view;
    }

    // The current state of each of the animator's layers, found among these names.
    private static string States(Animator animator, params string[] names)
    {
        List<string> shown = new List<string>();
        if (animator == null || !animator.isActiveAndEnabled) return "";
        for (int l = 0; l < animator.layerCount; l++)
            foreach (string name in names)
                if (animator.GetCurrentAnimatorStateInfo(l).IsName(name)) { shown.Add(name); break; }
        return string.Join(", ", shown);
    }
}
