/*
 * Keeps an ordered list of stages and returns one by index. It returns null instead of throwing
 * for a negative index, an index past the end, or a missing list.
 */
using UnityEngine;
using System.Collections.Generic;


public class HaxxisStages : MonoBehaviour  
{
    #region Public Fields
    public List<HaxxisStage> stages;
    #endregion
      
    #region Public Methods
    public HaxxisStage GetStage(int index)
    {
        if(index < 0 || stages == null || index >= stages.Count)
        {
            return null;
        }

        return stages[index];
    }
    #endregion
}
