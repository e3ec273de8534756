/*
 * Contracts that connect arrows, hittable or triggerable entities, status effects, the object pool
 * and gaze input. An entity implements only the effect interfaces it reacts to.
 */
using UnityEngine;

#region Effects

public interface IEffectDriver
{
    void Init( IHittable unit, Material material );
    /// <summary>
    /// Both arguments are nullable, so a caller can leave out damage or ticks.
    /// </summary>
    void ApplyEffect( uint? damage, uint? ticks );
    void UpdateState( float deltaTime );
    void Reset();
}

#endregion

#region Entity

public interface IHittable
{
    void Hit( HitInfo hitInfo );
    void GetColliders();
}

public interface ITriggerable
{
    void Trigger();
    void GetColliders();
}

#region Basic Effects

public interface IExplodeable
{
	void Explode( uint damage, uint stunTicks );
}

public interface IFreezeable
{
	void Freeze( uint initialDamage, uint freezeTicks );
}

public interface IShockable
{
	void Shock( uint initialDamage, uint shockTicks );
}

public interface IPoisonable
{
	/// <summary>
	/// hitInfo is nullable, so poison can be applied without a hit record.
	/// </summary>
	void Poison( uint damagePerTick, uint numberOfTicks, HitInfo? hitInfo );
}

#endregion

#region Weapon Effects

public interface IProjectileHit
{
    void ProjectileHit( Arrow arrow );
    void ProjectileCriticalHit( Arrow arrow );
}

#endregion

#endregion

#region Pool

public interface IFastPoolItem
{
    void OnFastInstantiate();
    void OnFastDestroy();
}

#endregion

#region Player

#region Gaze

public interface IGvrGazeResponder
{
	void OnGazeEnter();
	void OnGazeExit();
	void OnGazeTrigger();
}

#endregion

#endregion
