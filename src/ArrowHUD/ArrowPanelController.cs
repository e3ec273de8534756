/*
 * Exposes an Inspector slot holding an ArrowPanel prefab and has no behavior.
 */
using UnityEngine;

namespace ArrowHUD
{
	public class ArrowPanelController : MonoBehaviour {

		public ArrowPanel arrowPanelPrefab;
	}
}
