/*
 * Serializable record of one spawn: an enemy type, a non-negative time relative to its container,
 * the volume to spawn in, and an optional path.
 */
using UnityEngine;
using Archery.Volume;

namespace Archery.WaveSystem
{
	[System.Serializable]
	public class SpawnEvent
	{
		public Enemy.Type enemyType;

		[Min(0)]
		public float relativeTime;

		[NullDisplay(NullColorType.Error)]
		public SpawnVolume volume;

		[NullDisplay(NullColorType.Warning)]
		public SWS.PathManager path;

		/// <summary>
		/// Copies each argument into its field as given, with no checks.
		/// </summary>
		public SpawnEvent(Enemy.Type _enemyType, float _relativeTime, SpawnVolume _volume, SWS.PathManager _path)
		{
			enemyType = _enemyType;
			relativeTime = _relativeTime;
			volume = _volume;
			path = _path;
		}
	}
}
