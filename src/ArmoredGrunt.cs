/*
 * Changes nothing about Grunt except reporting its own log prefix and the ArmoredGrunt enemy type;
 * all behaviour is inherited.
 */
using UnityEngine;

public class ArmoredGrunt : Grunt 
{
    #region Static Fields
    private const string _logPrefix = "Armored Grunt: ";
    #endregion

    #region Public Properties
    public override string logPrefix { get { return _logPrefix; } }
    public override Enemy.Type enemyType { get { return Enemy.Type.ArmoredGrunt; } }
    #endregion
}
