/*
 * Serializable list of spawn events that share a default spawn volume and path, with editor name,
 * foldout state and an unserialized index.
 */
using System.Collections.Generic;
using UnityEngine;
using Archery.Volume;

namespace Archery.WaveSystem
{
	[System.Serializable]
	public class Timeline
	{
		public SpawnVolume volume;
		public SWS.PathManager path;

		[HideInInspector]
		public string name = "Timeline";
		[HideInInspector]
		public bool expanded = true;

		public int index { get; set; }

		public List<SpawnEvent> spawnEvents = new List<SpawnEvent>();
	}
}
