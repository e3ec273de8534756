// TEMPORARY: a bowless player until the bow issue's Scenes.PlayerRig lands on main (then this file goes).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static partial class Scenes
{
    public static Player PlayerRig(Vector3 position)
    {
        GameObject root = Obj("Player", null, position);
        root.layer = Player.Layer;
        Add<CapsuleCollider>(root, "center", new Vector3(0f, 0.9f, 0f), "height", 1.8f, "radius", 0.3f);
        Camera head = Head("Head", root.transform);
        head.transform.localPosition = new Vector3(0f, 1.6f, 0f);
        Transform weapon = Obj("Weapon", head.transform).transform;
        WeaponInput input = Add<WeaponInput>(Obj("Weapon Input", root.transform), "m_DoubleClickTime", 0.3f);
        List<WeaponController.ArrowInfo> quiver = new List<WeaponController.ArrowInfo>();
        foreach (Arrow.Type t in new[] { Arrow.Type.Standard, Arrow.Type.Lightning, Arrow.Type.Explosive, Arrow.Type.Fungi, Arrow.Type.Frost })
        {
            WeaponController.ArrowInfo info = new WeaponController.ArrowInfo();
            Set(info, "m_Type", t, "m_IsInfinite", t == Arrow.Type.Standard, "m_IsUnlocked", t == Arrow.Type.Standard);
            quiver.Add(info);
        }
        Add<WeaponController>(Obj("Weapon Controller", root.transform), "m_WeaponInput", input, "m_Quiver", quiver, "m_Bows", new List<WeaponController.BowInfo>());
        Add<Player>(root, "m_hit", Cue("player-hit", root.transform, 0.5f), "m_death", Cue("player-death", root.transform, 1.5f), "m_Weapon", weapon, "m_Ammo", weapon);
        Add<ArrowPools>(Obj("Arrow Pools"));
        Add<EffectPools>(Obj("Effect Pools"));
        GameObject ea = Obj("Audio Effects");
        SignAudio signAudio = Add<SignAudio>(Obj("Sign Audio", ea.transform), "m_show", Cue("sign-show", ea.transform, 0.5f), "m_hide", Cue("sign-hide", ea.transform, 0.5f));
        Add<AudioEffectsPlayer>(ea, "m_signAudio", signAudio, "hit", Cue("arrow-hit", ea.transform, 0.4f), "armorRicochet", Cue("a", ea.transform, 0.5f),
            "rockRicochet", Cue("b", ea.transform, 0.5f), "shieldRicochet", Cue("c", ea.transform, 0.5f), "castleRicochet", Cue("d", ea.transform, 0.5f),
            "arrowWobble", Cue("e", ea.transform, 0.5f), "longShot", Cue("f", ea.transform, 0.5f), "multiShot", new[] { Cue("x3", ea.transform, 1f), Cue("x5", ea.transform, 1f), Cue("x10", ea.transform, 1f) },
            "ricochetShot", Cue("g", ea.transform, 0.5f), "emptyInventory", Cue("h", ea.transform, 0.5f));
        GameObject cues = Obj("Inventory Cues");
        Add<InventoryCues>(cues, "m_Swap", Cue("arrow-swap", cues.transform, 0.4f), "m_ExplosiveAward", Cue("award-explosive", cues.transform, 0.8f),
            "m_LightningAward", Cue("award-lightning", cues.transform, 0.8f), "m_FungiAward", Cue("award-fungi", cues.transform, 0.8f), "m_FrostAward", Cue("award-frost", cues.transform, 0.8f));
        GameObject eyes = Obj("Eyes Overlay", head.transform);
        Animator a = eyes.AddComponent<Animator>();
        a.AddState("FadeTransparent", 1f, "FadeTransparent", true);
        a.AddState("FadeRedToBlack", 1f, "FadeRedToBlack", false, "FadeBlack");
        a.AddState("FadeBlack", 1f, "FadeBlack", true);
        a.AddTransition("FadeTransparent", "FadeRedToBlack", "FadeIndex", 1);
        a.AddTransition("FadeBlack", "FadeTransparent", "FadeIndex", 0);
        a.AddState("EyesClosed", 1f, "EyesClosed", true, null, 1);
        a.AddState("EyesOpened", 1f, "EyesOpened", true, null, 1);
        a.AddTransition("EyesClosed", "EyesOpened", "EyesOpen", true, 1);
        a.AddTransition("EyesOpened", "EyesClosed", "EyesOpen", false, 1);
        eyes.AddComponent<EyesOverlay>();
        return root.GetComponent<Player>();
    }

    public static LimitedAudio Cue(string clip, Transform parent, float length)
    {
        AudioSource source = Add<AudioSource>(Obj(clip, parent), "playOnAwake", false);
        LimitedAudio cue = new LimitedAudio { audioClips = new List<AudioClip> { AudioClip.Create(clip, length) } };
        Set(cue, "m_audioSources", new List<AudioSource> { source });
        return cue;
    }
}
