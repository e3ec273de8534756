// Stands in for Simple Waypoint System's waypoint event (Rebound Games): a component on a waypoint
// that, when a mover reaches the waypoint, hands the event on to the waypoint object's components.
// Host: set `message` to the method to call (one parameter: the mover, or none).
using UnityEngine;

namespace SWS
{
    public class SWSEvent : MonoBehaviour
    {
        /// <summary>Method called on this waypoint object's components; empty = no event.</summary>
        public string message;

        /// <summary>Called by EventMovement and, through SendMessage, by NavPather with the moving unit.</summary>
        public void ActivateEvent(Component mover)
        {
            if (!string.IsNullOrEmpty(message))
                SendMessage(message, mover, SendMessageOptions.DontRequireReceiver);
        }
    }
}
