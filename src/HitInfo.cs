/*
 * Data for one hit: its flags, streak, position, damage amount and type. Reset zeroes every field
 * and sets the type to None.
 */
using UnityEngine;

public struct HitInfo
{
	public bool Critical;
	public bool Longshot;
	public bool Ricochetted;
	public uint HitStreak;
	public Vector3 Position;
	public uint Damage;
	public DamageType DamageType;
	
	public void Reset()
	{
		Ricochetted = false;
		Critical = false;
		Longshot = false;
		HitStreak = 0;
		Position = Vector3.zero;
		Damage = 0;
		DamageType = DamageType.None;
	}
}
