/*
 * Marks a location in the scene and has no runtime behaviour of its own. In the editor it always
 * shows the GizmoLocation icon at its position, and draws its orange area either constantly or
 * only while selected, depending on AlwaysDrawGizmo.
 */
using UnityEngine;

namespace Archery.Volume
{
    [AddComponentMenu("Archery/Volumes/Location")]
    [DisallowMultipleComponent]
    public class LocationVolume : Volume3D
    {
        public static readonly Color SurfaceColor = new Color(255 / 255f, 152 / 255f, 0 / 255f, 0.15f);
        public static readonly Color WireColor = new Color(255 / 255f, 152 / 255f, 0 / 255f, 0.8f);


        public override void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "GizmoLocation");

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
