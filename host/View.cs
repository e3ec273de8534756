// The `show` command: what a player would see and hear now.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Hosting;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds a plain-text report of what the main camera would show and what is heard: scene and time,
/// visible gameplay objects with direction and distance, lines, bubbles and signs, particle dust,
/// UI panels, texts, partial fills, cursor state, helper text, sounds and mixer snapshots. Objects
/// and UI are filtered by active state and by the camera's culling mask through Drawn. UI alpha is
/// the product of every CanvasGroup alpha from the element up to the root, via Alpha. Numbers go
/// through F with the invariant culture, so decimals always use a dot.
/// </summary>
public static class View
{
    /// <summary>Kinds of object a player picks out in the world: signs, targets, enemies, mines.</summary>
    private static readonly Type[] s_Visible = { typeof(ArrowCollisionTriggerEvents), typeof(SimpleTarget), typeof(SimpleRing), typeof(Enemy), typeof(CastleChatPopUp), typeof(FungiMine) };

    public static string Describe()
    {
        StringBuilder sb = new StringBuilder();
        Camera head = Camera.main;
        // With no main camera, directions are measured from the origin and Drawn counts every
        // layer as drawn.
        Vector3 eye = head != null ? head.transform.position : Vector3.zero;
        sb.AppendLine(F("scene {0} ({1}), time {2:0.00} s", SceneManager.GetActiveScene().name, SceneManager.GetActiveScene().buildIndex, Time.time));
        foreach (GameObject go in Engine.Objects())
        {
            if (!go.activeInHierarchy || !Drawn(head, go)) continue;
            // The first enabled type from s_Visible names the object, and the break lists it only
            // once.
            foreach (Type t in s_Visible)
            {
                Component c = go.GetComponent(t);
                // Components that are not Behaviours have no enabled flag and always count.
                if (c == null || (c is Behaviour && !((Behaviour)c).enabled)) continue;
                Vector3 d = go.transform.position - eye;
                // Yaw is world-space, from +z toward +x: an object straight along +z gives 0, one
                // along +x gives 90.
                float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
                // Horizontal distance is the adjacent side: d = (3, 4, 0) gives atan2(4, 3), about
                // 53 degrees.
                float pitch = Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg;
                sb.AppendLine(F("  {0} '{1}' at yaw {2:0} pitch {3:0} distance {4:0.0}{5}", t.Name, go.name, yaw, pitch, d.magnitude, c is Enemy ? Status((Enemy)c) : ""));
                break;
            }
        }
        foreach (LineRenderer line in UnityEngine.Object.FindObjectsOfType<LineRenderer>())
            if (line.enabled && line.vertexCount > 1) sb.AppendLine(F("  line {0}: {1} points", line.name, line.vertexCount));
        // Bubbles and signs are listed with no culling check; their animator is fetched through
        // Kit.Get under the named field.
        foreach (CastleChatPopUp guard in UnityEngine.Object.FindObjectsOfType<CastleChatPopUp>()) sb.AppendLine(Shown("chat bubble", guard, "m_ChatBubbleAnimator"));
        foreach (ShootTutorialSign sign in UnityEngine.Object.FindObjectsOfType<ShootTutorialSign>()) sb.AppendLine(Shown("shoot sign", sign, "m_SignAnimator"));
        foreach (EnemyClimbingSystem climbing in UnityEngine.Object.FindObjectsOfType<EnemyClimbingSystem>())
            sb.AppendLine("  climbing dust: " + (Kit.Get<ParticleSystem>(climbing, "particleSystem").emission.enabled ? "emitting" : "off"));
        // Panels whose combined alpha is under 0.01 count as invisible.
        foreach (CanvasGroup group in UnityEngine.Object.FindObjectsOfType<CanvasGroup>())
            if (Alpha(group.transform) >= 0.01f && Drawn(head, group.gameObject)) sb.AppendLine(F("  panel {0}: alpha {1:0.00}", group.name, Alpha(group.transform)));
        if (Cursor.lockState != CursorLockMode.None || !Cursor.visible) sb.AppendLine(F("  cursor {0}, {1}", Cursor.lockState, Cursor.visible ? "shown" : "hidden"));
        foreach (Graphic g in UnityEngine.Object.FindObjectsOfType<Graphic>())
        {
            // A disabled or culled graphic scores 0; otherwise its own alpha 0.5 under a group at
            // 0.5 gives 0.25.
            float alpha = g.enabled && Drawn(head, g.gameObject) ? g.shownAlpha * Alpha(g.transform) : 0f;
            if (alpha < 0.01f) continue;
            Text text = g as Text;
            Image image = g as Image;
            // Newlines become " / " so each text stays on one report line; images show only when
            // partly filled.
            if (text != null && text.text.Length > 0) sb.AppendLine(F("  text {0}: \"{1}\"", g.name, text.text.Replace("\n", " / ")));
            else if (image != null && image.fillAmount < 1f) sb.AppendLine(F("  image {0}: fill {1:0.00}", g.name, image.fillAmount));
        }
        sb.Append(Scenes.HelpersView());
        foreach (string sound in AudioSource.nowPlaying) sb.AppendLine("  sound " + sound);
        // Distinct keeps a mixer shared by several sources to one line.
        foreach (AudioMixer mix in UnityEngine.Object.FindObjectsOfType<AudioSource>().Select(s => s.outputAudioMixerGroup != null ? s.outputAudioMixerGroup.audioMixer : null).Where(m => m != null && m.currentSnapshot != null).Distinct()) sb.AppendLine("  mix " + mix.name + ": " + mix.currentSnapshot.name);
        return sb.ToString();
    }

    // Whether the head camera draws go's layer (its culling mask).
    private static bool Drawn(Camera head, GameObject go) { return head == null || (head.cullingMask & (1 << go.layer)) != 0; }

    // Whether a chat bubble or sign is up: its animator's "Show" state.
    private static string Shown(string what, Component c, string animator) { return F("  {0} {1}: {2}", what, c.name, Kit.Get<Animator>(c, animator).GetBool("Show") ? "shown" : "hidden"); }

    // What a player sees of an enemy's state: its status poses, and death.
    private static string Status(Enemy enemy)
    {
        string s = "";
        // A frozen, dead enemy builds ", frozen, dead" here.
        foreach (string pose in new[] { "Frozen", "Stunned", "Shocked", "Poisoned" }) if (enemy.UnitAnimator.GetBool(pose)) s += ", " + pose.ToLowerInvariant();
        if (enemy.isDead) s += ", dead";
        // Substring(2) drops the leading ", ", giving " (frozen, dead)"; with no pose and alive
        // the result is empty.
        return s.Length > 0 ? " (" + s.Substring(2) + ")" : "";
    }

    // What the canvas groups above t leave of its alpha.
    private static float Alpha(Transform t)
    {
        float alpha = 1f;
        // The walk starts at t itself, so a CanvasGroup on t counts too.
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null) alpha *= group.alpha;
        }
        return alpha;
    }

    private static string F(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }
}
