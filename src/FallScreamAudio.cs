using UnityEngine;

/// <summary>
/// Collects fall and scream requests made during a frame and plays them once, in UpdatePlaying, so
/// repeated requests in one frame produce at most one fall and one scream.
/// </summary>
[System.Serializable]
public class FallScreamAudio
{
    [SerializeField] private LimitedAudio fall;
    /// <summary>
    /// Not serialized. It is supplied through Init, which lets the scream reuse a cue from the
    /// owning catalogue.
    /// </summary>
    private LimitedAudio scream;

    public AudioSource fallSource;
    public AudioClip fallClip;

    public AudioSource screamSource;
    public AudioClip screamClip;
    

    /// <summary>
    /// Pending request for the current frame. It is reset to None after every UpdatePlaying.
    /// </summary>
    private PlayType playTypeThisFrame;
    /// <summary>
    /// The instance ID of the unit whose request is pending.
    /// </summary>
    private int playID;

    #region types
    public enum PlayType
    {
        None,
        Scream,
        FallAndScream,
        Fall
    }
    #endregion


    /// <summary>
    /// Must run before UpdatePlaying. Until then, scream is null and any Scream or FallAndScream
    /// request would fail when flushed.
    /// </summary>
    public void Init(LimitedAudio scream)
    {
        playTypeThisFrame = PlayType.None;
        this.scream = scream;
    }

    /// <summary>
    /// FallAndScream overrides any pending state, so a combined request is never lost to an earlier
    /// single one.
    /// </summary>
    public void PlayScreamAndFall(int ID)
    {
        switch (playTypeThisFrame)
        {
            case PlayType.None:
                playTypeThisFrame = PlayType.FallAndScream;
                playID = ID;
                break;

            case PlayType.Scream:
                playTypeThisFrame = PlayType.FallAndScream;
                playID = ID;
                break;

            case PlayType.Fall:
                playTypeThisFrame = PlayType.FallAndScream;
                playID = ID;
                break;
        }
    }

    /// <summary>
    /// Takes effect only when nothing is pending. A scream after a fall in the same frame is
    /// dropped rather than upgraded to FallAndScream.
    /// </summary>
    public void PlayScream(int ID)
    {
        switch (playTypeThisFrame)
        {
            case PlayType.None:
                playTypeThisFrame = PlayType.Scream;
                playID = ID;
                break;
        }
    }

    /// <summary>
    /// Like PlayScream, this only claims an empty slot. The first of Fall or Scream in a frame
    /// wins.
    /// </summary>
    public void PlayFall(int ID)
    {
        switch (playTypeThisFrame)
        {
            case PlayType.None:
                playTypeThisFrame = PlayType.Fall;
                playID = ID;
                break;
        }
    }

    /// <summary>
    /// Only the unit that made the pending request plays it, at its own position. Each cue still
    /// goes through its own availability and rate limiting, so a pending request can end up
    /// silent. The request is cleared either way.
    /// </summary>
    public void UpdatePlaying(int ID, Vector3 position)
    {
        if (ID != playID)
            return;

        switch (playTypeThisFrame)
        {
            case PlayType.Scream:
                scream.PlayIfAvailable(position);
                break;

            case PlayType.FallAndScream:
                fall.PlayIfAvailable(position);
                scream.PlayIfAvailable(position);
                break;

            case PlayType.Fall:
                fall.PlayIfAvailable(position);
                break;
        }

        playTypeThisFrame = PlayType.None;
    }
}
