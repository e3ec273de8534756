/*
 * Holds the wave configuration for a scene as a single live instance. Waves contain groups of
 * spawn events, and integer fields name special waves, each defaulting to -1. A separate helper
 * offers bitwise operations on WSConfigError flag values.
 */
using System.Collections.Generic;
using UnityEngine;
using Archery.Volume;

namespace Archery.WaveSystem
{
	public struct WSConfigUtility
	{
		public static void SetFlag(ref WSConfigError a, WSConfigError b)
		{
			a |= b;
		}

		public static void UnsetFlag(ref WSConfigError a, WSConfigError b)
		{
			a &= ~b;
		}

		/// <summary>
		/// True only when every bit of b is set in a. A b of None therefore always returns true.
		/// </summary>
		public static bool HasFlag(WSConfigError a, WSConfigError b)
		{
			return (a & b) == b;
		}

		public static void ToogleFlag(ref WSConfigError a, WSConfigError b)
		{
			// XOR flips each bit of b: bits that were set are cleared and cleared bits are set.
			a ^= b;
		}

		public static bool IsNone(WSConfigError a)
		{
			return a == WSConfigError.None;
		}

		public static void ResetFlag(ref WSConfigError a)
		{
			a = WSConfigError.None;
		}
	}

	[System.Serializable]
	public class Wave
	{
		[HideInInspector]
		public string name = "Wave";
		[HideInInspector]
		public bool expanded = true;

		/// <summary>
		/// Unsigned counts, so the Inspector cannot hold negative values.
		/// </summary>
		public uint explosiveCount;
		public uint lightningCount;
		public uint fungiCount;
		public uint frostCount;

		public int index { get; set; }

		public List<Group> groups = new List<Group>();
	}

	public class WaveSystem : MonoBehaviour
	{
		public static WaveSystem Instance { get; private set; }

		public List<Wave> waves = new List<Wave>();

		public int moveTutorialWave = -1;
		public int explosiveAwardWave = -1;
		public int lightningAwardWave = -1;
		public int fungiAwardWave = -1;
		public int frostAwardWave = -1;

		/// <summary>
		/// The first instance to wake becomes Instance, and any later one destroys its whole
		/// GameObject, not just this component.
		/// </summary>
		void Awake()
		{
			if(Instance == null)
				Instance = this;
			else
				Destroy(gameObject);
		}

		void OnDestroy()
		{
			// The reference is cleared only by the instance that owns it, so a destroyed duplicate
			// cannot null out the live one.
			if(Instance == this) Instance = null;
		}
	}
}
