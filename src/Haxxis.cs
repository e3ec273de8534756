/*
 * Declares a MonoBehaviour that has no fields, properties or methods, only empty region markers,
 * so adding it to a GameObject gives that object no behaviour of its own.
 */
using UnityEngine;


public class Haxxis : MonoBehaviour  {

    #region Public Fields
    #endregion

    #region Private Fields
    #endregion

    #region Public Enums
    #endregion

    #region Private Enums
    #endregion


    #region Public Properties
    #endregion

    #region Private Properties
    #endregion


    #region Unity/MonoBehaviour Methods
    #endregion

    #region Private Methods
    #endregion

    #region Init/Uninit/Reset Methods
    #endregion

    #region Collision Methods
    #endregion

    #region Public Methods
    #endregion
}
