/*
 * Serializable data for one group within a wave: its spawn events, plus the delay and early-start
 * rule that decide when it begins after the previous group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archery.WaveSystem
{
	[System.Serializable]
	public class Group
	{
		[HideInInspector]
		public string name = "Group";
		[HideInInspector]
		public bool expanded = true;

		/// <summary>
		/// As an auto-property, index is not serialized by Unity, so it has to be set again at
		/// runtime.
		/// </summary>
		public int index { get; set; }

		[Min(0)]
		[Tooltip("How much time after the previous group has been completely spawned that this group will wait to begin spawning; this time can be short-circuited by spawnEarly.")]
		public float spawnTime = 0;
		[Tooltip("If true this group will spawn as soon as all enemies in the previous group have died, otherwise this group will only spawn when its time has been reached.")]
		public bool spawnEarly = true;

		public List<SpawnEvent> spawnEvents = new List<SpawnEvent>();
	}
}
