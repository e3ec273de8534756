/*
 * Plays hit, ricochet, wobble, shot-bonus and empty-inventory sounds for the whole scene, reached
 * through the static Instance that Awake sets. A second copy destroys its own object. Each sound
 * is a LimitedAudio that Awake initializes. PlayIfAvailable and Stop work as a pair: a caller tags
 * the audio source its sound landed on with an int ID, and later stops only the sources that still
 * carry that ID. Read-only properties hand out serialized sound-cue sets for enemies and signs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioEffectsPlayer : MonoBehaviour
{
    [Serializable]
    public class ArrowAudioEffects
    {
        public LimitedAudio hitAudio;

        public void Init()
        {
            hitAudio.Init();
        }

        public void PlayHit(Vector3 position)
        {
            hitAudio.Play(position);
        }
    }

    public const string logPrefix = "<color=#AA3333>AudioEffectsPlayer</color>: ";

    [SerializeField] private GruntSoundCues m_gruntSoundCues;
    [SerializeField] private CyclopsSoundCues m_cyclopsSoundCues;
    [SerializeField] private MageSoundCues m_mageSoundCues;
    [SerializeField] private SignAudio m_signAudio;

    // Arrow
    [SerializeField] private LimitedAudio hit;

    // Ricochet
    [SerializeField] private LimitedAudio armorRicochet;
    [SerializeField] private LimitedAudio rockRicochet;
    [SerializeField] private LimitedAudio shieldRicochet;
    [SerializeField] private LimitedAudio castleRicochet;

    [SerializeField] private LimitedAudio arrowWobble;

    [SerializeField] private LimitedAudio longShot;
    [SerializeField] private LimitedAudio[] multiShot;
    [SerializeField] private LimitedAudio ricochetShot;
    [SerializeField] private LimitedAudio emptyInventory;

    /// <summary>
    /// Maps each audio source to the ID of the caller that last played on it. int.MinValue marks a
    /// source that Stop has released.
    /// </summary>
    private Dictionary<AudioSource, int> audioSourceManager;

    public static AudioEffectsPlayer Instance { get; private set; }

    public GruntSoundCues gruntSoundCues
    {
        get { return m_gruntSoundCues; }
    }

    public CyclopsSoundCues cyclopsSoundCues
    {
        get { return m_cyclopsSoundCues; }
    }

    public MageSoundCues mageSoundCues
    {
        get { return m_mageSoundCues; }
    }

    public SignAudio signAudio
    {
        get { return m_signAudio; }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A later instance removes itself and returns before initializing anything, so the
            // first instance's dictionary and channels stay the only ones in use.
            Destroy(gameObject);
            return;
        }

        audioSourceManager = new Dictionary<AudioSource, int>();

        hit.Init();

        armorRicochet.Init();
        rockRicochet.Init();
        shieldRicochet.Init();
        castleRicochet.Init();

        arrowWobble.Init();

        longShot.Init();
        // multiShot needs at least three entries, because PlayMultiShot indexes 0 to 2.
        for (int i = 0; i < multiShot.Length; i++)
        {
            multiShot[i].Init();
        }
        ricochetShot.Init();

        emptyInventory.Init();
    }

    /// <summary>
    /// When the LimitedAudio doesn't play, this returns false and leaves the dictionary untouched.
    /// When it does play, the source it used is recorded under ID, replacing any earlier owner.
    /// UsedSource is then cleared so a later play can't pick up the old reference.
    /// </summary>
    public bool PlayIfAvailable(int ID, LimitedAudio limitedAudio, Vector3 position)
    {
        if (limitedAudio.PlayIfAvailable(position))
        {
            if (audioSourceManager.ContainsKey(limitedAudio.UsedSource))
            {
                audioSourceManager[limitedAudio.UsedSource] = ID;
            }
            else
            {
                audioSourceManager.Add(limitedAudio.UsedSource, ID);
            }

            limitedAudio.UsedSource = null;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Stops only sources whose recorded ID equals ID. For example, if caller 5 played on a source
    /// and caller 7 later took it over, Stop(5, ...) leaves that source playing.
    /// </summary>
    public void Stop(int ID, LimitedAudio limitedAudio)
    {
        for (int i = 0; i < limitedAudio.audioSources.Count; i++)
        {
            AudioSource audioSource = limitedAudio.audioSources[i];

            if (audioSourceManager.ContainsKey(audioSource) && audioSourceManager[audioSource] == ID)
            {
                audioSource.Stop();
                // Setting the entry to int.MinValue means a repeated Stop with the same ID no
                // longer matches it.
                audioSourceManager[audioSource] = int.MinValue;
            }
        }
    }

    // Ricochet
    public void PlayRicochet(RicochetType ricochetType, Vector3 position)
    {
        // Ricochet types with no case here play nothing. The result of PlayIfAvailable is ignored,
        // so a sound that didn't start is dropped silently.
        switch (ricochetType)
        {
            case RicochetType.Armor:
                armorRicochet.PlayIfAvailable(position);
                break;

            case RicochetType.Rock:
                rockRicochet.PlayIfAvailable(position);
                break;

            case RicochetType.Shield:
                shieldRicochet.PlayIfAvailable(position);
                break;

            case RicochetType.Castle:
                castleRicochet.PlayIfAvailable(position);
                break;
        }
    }

    public void PlayEmptyInventory()
    {
        emptyInventory.PlayIfAvailable();
    }

    /// <summary>
    /// MultishotX3, MultishotX5 and MultishotX10 map to entries 0, 1 and 2 of multiShot; any other
    /// effect type plays nothing.
    /// </summary>
    public void PlayMultiShot(EffectType effectType)
    {
        switch (effectType)
        {
            case EffectType.MultishotX3:
                multiShot[0].PlayIfAvailable();
                break;

            case EffectType.MultishotX5:
                multiShot[1].PlayIfAvailable();
                break;

            case EffectType.MultishotX10:
                multiShot[2].PlayIfAvailable();
                break;

            default:
                break;
        }
    }

    public void PlayRicochetShot()
    {
        ricochetShot.PlayIfAvailable();
    }

    public void PlayLongShot()
    {
        longShot.PlayIfAvailable();
    }

    // Arrow

    public void PlayHit(Arrow.Type arrowType, Vector3 position)
    {
        hit.PlayIfAvailable(position);
    }

    public void PlayArrowWobble(Vector3 position)
    {
        if (arrowWobble.PlayIfAvailable(position))
        {
        }
    }
}
