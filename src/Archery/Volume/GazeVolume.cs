/*
 * Marks a spherical trigger zone and draws it in the editor as a translucent blue sphere. Start
 * turns the required SphereCollider into a trigger. OnValidate resets the inherited volume type to
 * spherical whenever inspector values change.
 */
using UnityEngine;

namespace Archery.Volume
{
    [RequireComponent(typeof(SphereCollider))]
    [AddComponentMenu("Archery/Volumes/Gaze")]
    [DisallowMultipleComponent]
    public class GazeVolume : Volume3D
    {
        public static readonly Color SurfaceColor = new Color(33 / 255f, 150 / 255f, 243 / 255f, 0.15f);
        public static readonly Color WireColor = new Color(33 / 255f, 150 / 255f, 243 / 255f, 0.8f);

        private void Start()
        {
            SphereCollider sphereCollider =  GetComponent<SphereCollider>();
            if (sphereCollider != null)
                sphereCollider.isTrigger = true;
        }

        /// <summary>
        /// This method and OnDrawGizmosSelected test AlwaysDrawGizmo in opposite ways, so the area
        /// is drawn on every gizmo pass or only while selected, not both.
        /// </summary>
        public override void OnDrawGizmos()
        {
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

        private void OnValidate()
        {
            Type = VolumeType.Spherical;
        }
    }
}
