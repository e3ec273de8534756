using UnityEngine;

/// <summary>
/// Cues for the quiver: a swap when the selected arrow type changes and an award for each arrow
/// granted, one cue per awarded type. Scenes with a bow need one; it is the Instance while it lives.
/// </summary>
public class InventoryCues : MonoBehaviour
{
    #region Inspector

    [SerializeField] private LimitedAudio m_Swap;
    [SerializeField] private LimitedAudio m_ExplosiveAward;
    [SerializeField] private LimitedAudio m_LightningAward;
    [SerializeField] private LimitedAudio m_FungiAward;
    [SerializeField] private LimitedAudio m_FrostAward;

    #endregion

    public static InventoryCues Instance { get; private set; }

    #region Unity Functions

    private void Awake()
    {
        Instance = this;

        m_Swap.Init();
        m_ExplosiveAward.Init();
        m_LightningAward.Init();
        m_FungiAward.Init();
        m_FrostAward.Init();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #endregion

    #region Public

    public void PlaySwap()
    {
        m_Swap.Play();
    }

    /// <summary>
    /// Types without an award cue (Standard, None) are ignored.
    /// </summary>
    public void PlayAward(Arrow.Type arrowType)
    {
        switch (arrowType)
        {
            case Arrow.Type.Explosive:
                m_ExplosiveAward.Play();
                break;

            case Arrow.Type.Lightning:
                m_LightningAward.Play();
                break;

            case Arrow.Type.Fungi:
                m_FungiAward.Play();
                break;

            case Arrow.Type.Frost:
                m_FrostAward.Play();
                break;
        }
    }

    #endregion
}
