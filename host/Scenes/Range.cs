// World's practice range (in front of the player on the castle wall, facing +z): the things to
// shoot at, the ground and wall they stand on, and the tutorial nudge to shoot.
using UnityEngine;
using UnityEngine.Events;
using static Kit;

public static partial class Scenes
{
    /// <summary>Builds the range around a player standing at `player` (feet) on a 10 m wall.</summary>
    public static void Range(Vector3 player)
    {
        // The terrain box is centred 10.5 m below the feet and is 1 m thick, so its top face lies
        // 10 m below the player, at the foot of the wall; the tag is what Arrow compares against
        // to know it hit the ground.
        Add<BoxCollider>(Obj("Terrain", null, player + new Vector3(0f, -10.5f, 0f)), "size", new Vector3(600f, 1f, 600f)).tag = Arrow.terrainTag;
        // The wall box runs from 10 m below the feet up to the feet themselves, so the player
        // stands on its top face.
        Add<BoxCollider>(Obj("Castle Wall", null, player + new Vector3(0f, -5f, 0f)), "size", new Vector3(40f, 10f, 3f)).tag = Arrow.castleTag;

        // The target is centred 1 m above the terrain top (-9 against -10), 25 m out and 6 m to
        // the left.
        GameObject target = Obj("Practice Target", null, player + new Vector3(-6f, -9f, 25f));
        Add<BoxCollider>(target, "size", new Vector3(1.2f, 1.2f, 0.1f));
        // The Flash particle system is a child of the target, so it moves with it; the
        // SimpleTarget gets that component and a zero local centre.
        Add<SimpleTarget>(target, "m_ParticleSystem", Add<ParticleSystem>(Obj("Flash", target.transform)), "m_TargetLocalCenter", Vector3.zero);

        // The ring is centred 4 m above the terrain, 30 m out and 8 m to the right.
        GameObject ring = Obj("Practice Ring", null, player + new Vector3(8f, -6f, 30f));
        Add<BoxCollider>(ring, "size", new Vector3(1.5f, 1.5f, 0.1f));
        Add<SimpleRing>(ring, "m_ParticleSystem", Add<ParticleSystem>(Obj("Sparkle", ring.transform)));

        // The capsule is 1.8 m tall and centred 0.9 m above the feet, so it spans from the wall
        // top up to 1.8 m.
        GameObject guard = Obj("Castle Guard", null, player + new Vector3(-12f, 0.9f, 2f));
        Add<CapsuleCollider>(guard, "height", 1.8f, "radius", 0.4f);
        // The bool Show drives the bubble: true moves it from Hidden to Shown, and false moves it
        // back.
        Animator bubble = guard.AddComponent<Animator>();
        bubble.AddState("Hidden", 1f, loop: true);
        bubble.AddState("Shown", 1f, loop: true);
        bubble.AddTransition("Hidden", "Shown", "Show", true);
        bubble.AddTransition("Shown", "Hidden", "Show", false);
        Add<CastleChatPopUp>(guard, "m_ChatBubbleAnimator", bubble);

        GameObject sign = Obj("Bell Sign", null, player + new Vector3(4f, 1.5f, 15f));
        Add<BoxCollider>(sign, "size", new Vector3(1.5f, 1f, 0.1f));
        // With playOnAwake off, the bell sounds only when onHit calls Play.
        AudioSource bell = Add<AudioSource>(sign, "playOnAwake", false);
        bell.clip = AudioClip.Create("sign-bell", 1f);
        UnityEvent onHit = new UnityEvent();
        onHit.AddListener(bell.Play);
        // onHit is the event raised when an arrow hits the sign, and playing the bell is its only
        // listener; maxEmits is 1.
        Add<ArrowCollisionTriggerEvents>(sign, "maxEmits", 1u, "onArrowCollisionEnter", onHit);

        GameObject armor = Obj("Armored Dummy", null, player + new Vector3(0f, -9f, 40f));
        // The dummy is 2 m tall and centred 1 m above the terrain top, so it stands on the ground
        // 40 m out, and it carries the armor tag.
        Add<BoxCollider>(armor, "size", new Vector3(1f, 2f, 0.5f)).tag = Arrow.armorTag;

        // The shoot sign is 2.5 m above the feet and 8 m ahead; it gets an animator and the
        // tutorial script but no collider.
        GameObject shoot = Obj("Shoot Sign", null, player + new Vector3(0f, 2.5f, 8f));
        Animator shootAnimator = shoot.AddComponent<Animator>();
        shootAnimator.AddState("Hidden", 1f, loop: true);
        shootAnimator.AddState("Shown", 1f, loop: true);
        // The transitions use the same Show bool wiring as the guard's bubble.
        shootAnimator.AddTransition("Hidden", "Shown", "Show", true);
        shootAnimator.AddTransition("Shown", "Hidden", "Show", false);
        Add<ShootTutorialSign>(shoot, "m_SignAnimator", shootAnimator, "timeToShow", 10f);
    }
}
