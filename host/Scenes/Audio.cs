// The scenes' audio as the inspector holds it, with blank clips (a name and a length): the shared
// sound effects, the signs' thud, the volume settings on the main menu's settings panel, the music's
// mix and the ambience's snapshots, the enemies' cue catalogues and footstep events, the closing
// cutscenes' sound and the player's footsteps. The builders that need them call these, one line each.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using static Kit;

public static partial class Scenes
{
    /// <summary>
    /// The shared sound effects: AudioEffectsPlayer with its SignAudio. Each cue has a pool of
    /// sources (a busy pool drops the sound), a prevention timer and pitch between 0.95 and 1.05.
    /// </summary>
    public static AudioEffectsPlayer EffectsAudio()
    {
        Transform ea = Obj("Audio Effects").transform;
        SignAudio sign = Add<SignAudio>(Obj("Sign Audio", ea), "m_show", Cues("sign-show", ea, 0.5f, 2, 0.1f), "m_hide", Cues("sign-hide", ea, 0.5f, 2, 0.1f));
        return Add<AudioEffectsPlayer>(ea.gameObject, "m_signAudio", sign, "hit", Cues("arrow-hit", ea, 0.4f, 4, 0.05f),
            "armorRicochet", Cues("ricochet-armor", ea, 0.5f, 2, 0.1f), "rockRicochet", Cues("ricochet-rock", ea, 0.5f, 2, 0.1f),
            "shieldRicochet", Cues("ricochet-shield", ea, 0.5f, 2, 0.1f), "castleRicochet", Cues("ricochet-castle", ea, 0.5f, 2, 0.1f),
            "arrowWobble", Cues("arrow-wobble", ea, 0.6f, 3, 0.05f), "longShot", Cues("longshot", ea, 1f, 1, 0.5f),
            "multiShot", new[] { Cues("multishot-x3", ea, 1f, 1, 0.5f), Cues("multishot-x5", ea, 1f, 1, 0.5f), Cues("multishot-x10", ea, 1f, 1, 0.5f) },
            "ricochetShot", Cues("ricochet-shot", ea, 1f, 1, 0.5f), "emptyInventory", Cues("empty-inventory", ea, 0.5f, 1, 0.3f));
    }

    /// <summary>
    /// A cue with `sources` sources under parent (named clip, clip 2, ...), one blank clip of `length`
    /// seconds, and at most one play every `gap` seconds (0: no prevention timer).
    /// </summary>
    public static LimitedAudio Cues(string clip, Transform parent, float length, int sources, float gap)
    {
        LimitedAudio cue = Cue(clip, parent, length);
        for (int i = 2; i <= sources; i++) cue.audioSources.Add(Add<AudioSource>(Obj(clip + " " + i, parent), "playOnAwake", false));
        Set(cue, "usePreventionTimer", gap > 0f, "preventPlayDuration", gap);
        return cue;
    }

    /// <summary>
    /// The volume settings on the settings panel: AudioPrefs and its master, FX and music sliders.
    /// Each slider's fill shows its value and a row of notches (0, 25, 50, 75, 100 %) below it sets
    /// the value when an arrow hits one, as the inspector wires ArrowCollisionTriggerEvents to
    /// Slider.value.
    /// </summary>
    public static AudioPrefs AudioSettings(Transform panel)
    {
        Slider master = VolumeSlider("Master", panel, 5.4f), fx = VolumeSlider("FX", panel, 4.1f), music = VolumeSlider("Music", panel, 2.8f);
        AudioPrefs prefs = Add<AudioPrefs>(Obj("Audio Prefs"), "m_MasterSlider", master, "m_FXSlider", fx, "m_MusicSlider", music);
        master.onValueChanged.AddListener(prefs.SetMaster);
        fx.onValueChanged.AddListener(prefs.SetFX);
        music.onValueChanged.AddListener(prefs.SetMusic);
        return prefs;
    }

    private static Slider VolumeSlider(string name, Transform panel, float y)
    {
        GameObject go = new GameObject(name + " Volume", typeof(RectTransform));
        go.transform.SetParent(panel, false);
        go.transform.localPosition = new Vector3(0f, y, 0f);
        Label("Label", go.transform, name);
        Image fill = Picture(name + " Fill", go.transform);
        Slider slider = Add<Slider>(go, "m_Value", 1f);
        slider.onValueChanged.AddListener(v => fill.fillAmount = v);
        for (int i = 0; i <= 4; i++)
        {
            float value = i / 4f;
            GameObject notch = Obj(name + " " + (i * 25) + "%", go.transform, new Vector3(-3f + 1.5f * i, -0.6f, 0f));
            Add<BoxCollider>(notch, "size", new Vector3(1.2f, 0.5f, 0.2f));
            UnityEvent hit = new UnityEvent();
            hit.AddListener(() => slider.value = value);
            Add<ArrowCollisionTriggerEvents>(notch, "onArrowCollisionEnter", hit);
            SignHitAudio(hit, notch);
        }
        return slider;
    }

    /// <summary>
    /// The player's footsteps (PlayerFootSteps) on the object that walks with `controller`: four
    /// step clips on one source, a step every 1 of the step cycle (about two a second at walking pace).
    /// </summary>
    public static PlayerFootSteps Footsteps(CharacterController controller)
    {
        AudioSource source = Add<AudioSource>(Obj("Footsteps", controller.transform), "playOnAwake", false);
        AudioClip[] steps = new AudioClip[4];
        for (int i = 0; i < steps.Length; i++) steps[i] = AudioClip.Create("footstep-" + (i + 1), 0.3f);
        return Add<PlayerFootSteps>(controller.gameObject, "m_AudioSource", source, "m_CharacterController", controller, "m_FootstepSounds", steps, "m_StepInterval", 1f);
    }

    /// <summary>
    /// A SnapshotControl that, at the scene's start, steps `mixer` through the named snapshots:
    /// each entry is (name, seconds to reach it, seconds before the next).
    /// </summary>
    public static SnapshotControl Snapshots(AudioMixer mixer, params (string name, float transitionTo, float playDuration)[] steps)
    {
        SnapshotControl.SnapshotTransition[] transitions = new SnapshotControl.SnapshotTransition[steps.Length];
        for (int i = 0; i < steps.Length; i++)
            transitions[i] = new SnapshotControl.SnapshotTransition(new AudioMixerSnapshot(mixer, steps[i].name), steps[i].transitionTo, steps[i].playDuration);
        return Add<SnapshotControl>(Obj(mixer.name + " Snapshots"), "m_SnapshotTransitions", transitions);
    }

    /// <summary>
    /// An enemy type's shared cue catalogue (GruntSoundCues, CyclopsSoundCues or MageSoundCues) on
    /// AudioEffectsPlayer (build after PlayerRig): each cue a blank clip "prefix-name" of a second
    /// (footsteps 0.3 s) on two sources, each FallScreamAudio with its fall cue "prefix-name-fall" (its scream is paired
    /// in the catalogue's Awake).
    /// </summary>
    public static T EnemyCues<T>(string prefix) where T : MonoBehaviour
    {
        GameObject go = Obj(typeof(T).Name);
        T cues = go.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            string cue = prefix + "-" + f.Name.Substring(2);
            if (f.FieldType == typeof(LimitedAudio)) Set(cues, f.Name, Cues(cue, go.transform, f.Name == "m_footsteps" ? 0.3f : 1f, 2, 0f));
            if (f.FieldType != typeof(FallScreamAudio)) continue;
            FallScreamAudio fallScream = new FallScreamAudio();
            Set(fallScream, "fall", Cues(cue + "-fall", go.transform, 1f, 2, 0f));
            Set(cues, f.Name, fallScream);
        }
        Set(Object.FindObjectOfType<AudioEffectsPlayer>(), "m_" + char.ToLowerInvariant(typeof(T).Name[0]) + typeof(T).Name.Substring(1), cues);
        return cues;
    }

    /// <summary>The walk cycle's clip events: a footstep (PlayFootstep) at each foot fall.</summary>
    public static AnimatorState Steps(AnimatorState walk)
    {
        return walk.AddEvent(walk.length * 0.25f, "PlayFootstep").AddEvent(walk.length * 0.75f, "PlayFootstep");
    }

    /// <summary>
    /// The music's mix: SwarmBackgroundMusic's wave, dead and sting sources play through groups of
    /// its snapshots' mixer; the ambient loop plays through its own mixer, which a SnapshotControl
    /// fades in at the scene's start (silent for a second, then full over two).
    /// </summary>
    public static void MusicMix(SwarmBackgroundMusic music)
    {
        AudioMixer mixer = Get<AudioMixerSnapshot>(music, "waveLoud").audioMixer;
        foreach (string source in new[] { "waveSource", "deadSource", "stingSource" })
            Get<AudioSource>(music, source).outputAudioMixerGroup = new AudioMixerGroup { name = source.Replace("Source", ""), audioMixer = mixer };
        AudioMixer ambience = new AudioMixer { name = "Ambience Mixer" };
        Get<AudioSource>(music, "ambientSource").outputAudioMixerGroup = new AudioMixerGroup { name = "Ambience", audioMixer = ambience };
        Snapshots(ambience, ("Ambience Silent", 0f, 1f), ("Ambience Full", 2f, 0f));
    }

    /// <summary>
    /// The closing cutscene's sound on the cutscene object (level 0 .. 3): its animation's clip events
    /// play the cyclopes' rock throw on LevelOne (CutsceneZeroAudio, a source each side) and the
    /// grunt's throw on LevelTwo (CutsceneOneAudio); the later levels have none.
    /// </summary>
    public static void CutsceneAudio(GameObject cutscene, int level)
    {
        if (level > 1) return;
        Animator a = cutscene.GetComponent<Animator>() ?? cutscene.AddComponent<Animator>();
        AnimatorState clip = a.AddState("Cutscene Audio", CutsceneLength, layer: a.layerCount);
        AudioSource Source(string name) { return Add<AudioSource>(Obj(name, cutscene.transform), "playOnAwake", false); }
        if (level == 1)
        {
            Add<CutsceneOneAudio>(cutscene, "m_Source", Source("Cutscene Audio"), "m_gruntThrow", AudioClip.Create("grunt-throw", 0.8f),
                "m_rockHitHead", AudioClip.Create("rock-hit-head", 0.6f), "m_headHitWall", AudioClip.Create("head-hit-wall", 0.6f), "m_boom", AudioClip.Create("boom", 2f));
            clip.AddEvent(0.5f, "PlayGruntThrow").AddEvent(1.5f, "PlayRockHitHead").AddEvent(2.3f, "PlayHeadHitWall").AddEvent(3f, "PlayBoom");
            return;
        }
        List<object> fields = new List<object> { "m_leftSource", Source("Left Audio"), "m_rightSource", Source("Right Audio") };
        foreach (string side in new[] { "left", "right" })
            foreach ((string cue, string clipName) in new[] { ("CyclopsPush", "cyclops-push"), ("RockLaunch", "rock-launch"), ("RockRicochet", "rock-ricochet"), ("RockImpact", "rock-impact") })
                fields.AddRange(new object[] { "m_" + side + cue, AudioClip.Create(side + "-" + clipName, 0.8f) });
        Add<CutsceneZeroAudio>(cutscene, fields.ToArray());
        string[] calls = { "Push", "Launch", "Ricochet", "Impact" };
        for (int i = 0; i < calls.Length; i++) clip.AddEvent(0.5f + i, "PlayLeft" + calls[i]).AddEvent(0.8f + i, "PlayRight" + calls[i]);
    }

    /// <summary>A sign's thud when an arrow hits it: an ArrowAudioSource whose hit clip its hit event plays.</summary>
    public static void SignHitAudio(UnityEvent hit, GameObject sign)
    {
        Add<AudioSource>(sign, "playOnAwake", false);
        hit.AddListener(Add<ArrowAudioSource>(sign, "arrowHitClip", AudioClip.Create("sign-thud", 1f)).PlayHitClip);
    }
}
