/*
 * Marks a landing area and draws it in the editor as an amber area plus an icon. At Start it adds
 * itself to the landingVolumes collection of EnemyPools.Instance, so that instance must exist by
 * then.
 */
using UnityEngine;

namespace Archery.Volume {
    [AddComponentMenu("Archery/Volumes/Landing")]
    [DisallowMultipleComponent]
    public class LandingVolume : Volume3D {
        public static readonly Color SurfaceColor = new Color(255 / 255f, 193 / 255f, 69 / 255f, 0.15f);
        public static readonly Color WireColor = new Color(255 / 255f, 193 / 255f, 69 / 255f, 0.8f);

        public void Start()
        {
            EnemyPools.Instance.landingVolumes.Add(this);
        }

        public override void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "GizmoLanding");

            // The icon shows regardless; the area is drawn here only when AlwaysDrawGizmo is set,
            // and otherwise by OnDrawGizmosSelected.
            if (AlwaysDrawGizmo)
            {
                DrawAreaGizmo(SurfaceColor, WireColor);
            }
        }

        public override void OnDrawGizmosSelected()
        {
            if (!AlwaysDrawGizmo)
            {
                DrawAreaGizmo(SurfaceColor, WireColor);
            }
        }
    }
}
