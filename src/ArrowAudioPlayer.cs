/*
 * Routes arrow sound requests to one of five sound sets, one per arrow kind, and each set holds
 * six LimitedAudio channels for the stages of handling an arrow. Play picks the set by Arrow.Type
 * and passes the stage to PlaySound. PlaySound starts one channel and, for some stages, stops
 * other channels first so competing sounds don't overlap. Awake runs Init on every set and must
 * run before any Play or Stop call. Stop silences all six channels of one set.
 */
using System;
using UnityEngine;

public class ArrowAudioPlayer : MonoBehaviour
{
    [Serializable]
    public class ArrowAudio
    {
        public LimitedAudio equipAudio;
        public LimitedAudio nockAudio;
        public LimitedAudio drawAudio;
        public LimitedAudio looseAudio;
        public LimitedAudio weakIdleAudio;
        public LimitedAudio strongIdleAudio;

        public void Init()
        {
            equipAudio.Init();
            nockAudio.Init();
            drawAudio.Init();
            looseAudio.Init();
            weakIdleAudio.Init();
            strongIdleAudio.Init();
        }

        /// <summary>
        /// ArrowAudioType.None plays nothing; it stops every channel of the set instead.
        /// </summary>
        public void PlaySound(ArrowAudioType arrowAudioType)
        {
            switch (arrowAudioType)
            {
                case ArrowAudioType.None:
                    StopAllSounds();
                    break;

                case ArrowAudioType.Equip:
                    equipAudio.Play();
                    break;

                case ArrowAudioType.Nock:
                    nockAudio.Play();
                    break;

                case ArrowAudioType.Draw:
                    drawAudio.Play();
                    break;

                // Releasing the arrow ends the draw sound and both idle sounds before the loose
                // sound starts, so only the release is heard.
                case ArrowAudioType.Loose:
                    drawAudio.StopAll();
                    strongIdleAudio.StopAll();
                    weakIdleAudio.StopAll();
                    looseAudio.Play();
                    break;

                // Weak and strong idle exclude each other: each stops the other before playing, so
                // switching between them never layers them.
                case ArrowAudioType.WeakIdle:
                    strongIdleAudio.StopAll();
                    weakIdleAudio.Play();
                    break;

                case ArrowAudioType.StrongIdle:
                    weakIdleAudio.StopAll();
                    strongIdleAudio.Play();
                    break;
            }
        }

        public void StopAllSounds()
        {
            equipAudio.StopAll();
            nockAudio.StopAll();
            drawAudio.StopAll();
            looseAudio.StopAll();
            weakIdleAudio.StopAll();
            strongIdleAudio.StopAll();
        }
    }

    public ArrowAudio standardAudio;
    public ArrowAudio explosiveAudio;
    public ArrowAudio frostAudio;
    public ArrowAudio lightningAudio;
    public ArrowAudio fungiAudio;

    public void Awake()
    {
        standardAudio.Init();
        explosiveAudio.Init();
        frostAudio.Init();
        lightningAudio.Init();
        fungiAudio.Init();
    }

    /// <summary>
    /// An arrow type with no case here plays nothing, because the switch has no default.
    /// </summary>
    public void Play(Arrow.Type arrowType, ArrowAudioType arrowAudioType)
    {
        switch (arrowType)
        {
            case Arrow.Type.Standard:
                standardAudio.PlaySound(arrowAudioType);
                break;

            case Arrow.Type.Explosive:
                explosiveAudio.PlaySound(arrowAudioType);
                break;

            case Arrow.Type.Frost:
                frostAudio.PlaySound(arrowAudioType);
                break;

            case Arrow.Type.Lightning:
                lightningAudio.PlaySound(arrowAudioType);
                break;

            case Arrow.Type.Fungi:
                fungiAudio.PlaySound(arrowAudioType);
                break;
        }
    }

    /// <summary>
    /// Stop silences only the set for the given arrow type; the other four sets keep playing.
    /// </summary>
    public void Stop(Arrow.Type arrowType)
    {
        switch (arrowType)
        {
            case Arrow.Type.Standard:
                standardAudio.StopAllSounds();
                break;

            case Arrow.Type.Explosive:
                explosiveAudio.StopAllSounds();
                break;

            case Arrow.Type.Frost:
                frostAudio.StopAllSounds();
                break;

            case Arrow.Type.Lightning:
                lightningAudio.StopAllSounds();
                break;

            case Arrow.Type.Fungi:
                fungiAudio.StopAllSounds();
                break;
        }
    }
}
