/*
 * Holds inspector data for one stage: an optional entrance path that is followed by a main path,
 * each paired with navigation parameters for speed, loop type, easing and a shield flag.
 * HaxxisStage does no navigation itself. It stores the paths and parameters and offers
 * context-menu commands that restore either parameter struct to its defaults.
 * HaxxisStageParameters writes those defaults in two places, the constructor's optional arguments
 * and Reset, so a change to one must be made to the other.
 */
using UnityEngine;
using SWS;
using DG.Tweening;


public class HaxxisStage : MonoBehaviour 
{ 
    #region Public Fields
    [Tooltip("True if this stage should use an entrance path, otherwise the entrance path will be skipped.")]
    public bool hasAnEntrancePath;

    [NullDisplay(NullColorType.Error)]
    [Tooltip("The entrance path is navigated before the main path provided there is an entrance path and \"hasEntrancePath\" is true.")]
    public BezierPathManager entrancePath;

    [Tooltip("These parameters will be used to navigate the path.")]
    [ContextMenuItem("Reset Entrance Parameters", "ResetEntranceParameters")]
    public HaxxisStageParameters entranceParameters;

    [NullDisplay(NullColorType.Error)]
    [Tooltip("The main path is navigated after the entrance path if there is an entrance path and \"hasEntrancePath\" is true, otherwise only the main path will be navigated.")]
    public BezierPathManager mainPath;

    [Tooltip("These parameters will be used to navigate the path.")]
    [ContextMenuItem("Reset Main Parameters", "ResetMainParameters")]
    public HaxxisStageParameters mainParameters;
    #endregion
    

    #region Private Fields
    #endregion


    #region Unity/MonoBehaviour Methods
    #endregion

    #region Private Methods
    [ContextMenu("Reset Main Parameters")]
    private void ResetMainParameters()
    { 
        // mainParameters is a struct field, not a property, so Reset runs on the stored value
        // itself and the inspector shows the defaults; calling it on a copy would reset the copy
        // and leave the field untouched.
        mainParameters.Reset();
    }

    [ContextMenu("Reset Entrance Parameters")]
    private void ResetEntranceParameters()
    {
        // Works the same way as the main reset: it changes the entranceParameters field in place.
        entranceParameters.Reset();
    }
    #endregion

    #region Init/Uninit/Reset Methods
    #endregion

    #region Collision Methods
    #endregion  
}

/// <summary>
/// This structure is used to store the parameters needed to navigate the Haxxis stage using a Bezier Path Manager.
/// </summary>
[System.Serializable]
public struct HaxxisStageParameters
{
    #region Public Fields
    /// <summary>
    /// Min(0) stops a negative speed from being entered in the inspector; code that assigns speed
    /// directly is not limited by it.
    /// </summary>
    [Min(0)]
    public float speed;
    public LoopType loopType;
    public Ease easeType;
    public bool disperseShieldOnSpawn;
    #endregion

    #region Public Methods
    /// <summary>
    /// These default arguments must match the values in Reset. disperseShieldOnSpawn has no
    /// argument and always starts false.
    /// </summary>
    public HaxxisStageParameters(float speed = 3, LoopType loopType = LoopType.None, Ease easeType = Ease.Linear)
    {
        this.speed = speed;
        this.loopType = loopType;
        this.easeType = easeType;
        this.disperseShieldOnSpawn = false;
    }

    /// <summary>
    /// Restores the same values the constructor defaults to, including clearing
    /// disperseShieldOnSpawn; both stage context-menu commands call this.
    /// </summary>
    public void Reset()
    {
        this.speed = 3;
        this.loopType = LoopType.None;
        this.easeType = Ease.Linear;
        this.disperseShieldOnSpawn = false;
    }
    #endregion
}
