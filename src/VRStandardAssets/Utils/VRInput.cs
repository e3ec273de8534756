using UnityEngine;

namespace VRStandardAssets.Utils
{
    // This script is a simple example of how an VR application can handle input
    // without requiring 
    //  additional art features and provides support for using the keyboard, mouse,
    //  headset and gamepad.
    public class VRInput : MonoBehaviour
    {
        /// <summary>
        /// NONE means no gesture on this frame; HOLD means the button was held past the delay
        /// without a clear direction.
        /// </summary>
        public enum SwipeDirection
        {
            NONE,
            HOLD,
            UP,
            DOWN,
            LEFT,
            RIGHT,
        }


        /// <summary>
        /// Raised on every frame, carrying NONE except on the frame the button is released.
        /// </summary>
        public event System.Action<SwipeDirection> OnSwipe;                 // Called when the user swipes.
        /// <summary>
        /// Raised on every frame with the direction locked in for the current press, or NONE.
        /// </summary>
        public event System.Action<SwipeDirection> OnSwipeAndHold;
        public event System.Action OnClick;                                 // Called when the user has clicked on a VR object.
        public event System.Action OnDown;                                  // Called when the user has pressed the mouse button while over a VR object.
        public event System.Action OnUp;                                    // Called when the user has released the mouse button.
        public event System.Action OnDoubleClick;                           // Called when the user has double clicked on a VR object.
        public event System.Action OnCancel;
        [SerializeField] private float m_DoubleClickTime = 0.3f;            // The time between the clicks of a double click in seconds.
        /// <summary>
        /// Compared against the components of the normalised direction; with 0.3 a drag must stay
        /// within about 17 degrees of an axis to count.
        /// </summary>
        [SerializeField] private float m_SwipeWidth = 0.3f;                 // The percentage offset allowed for a swipe.



        private Vector2 m_MouseDownPosition;                                // The position of the pointer when the mouse button was pressed.
        private Vector2 m_MouseUpPosition;                                  // The position of the pointer when the mouse button was released.
        private float m_LastMouseDownTime;                                  // The time of the last mouse down.
        private float m_LastMouseUpTime;                                    // The time of the last mouse up.
        private float m_LastHorizontalValue;                                // Keep a record of the horizontal input from the last frame.
        private float m_LastVerticalValue;                                  // Keep a record of the vertical input from the last frame.
        /// <summary>
        /// True from the press of the left button until its release.
        /// </summary>
        bool m_IsInGesture;
        /// <summary>
        /// Once set from NONE, this holds until release, so the first result for a press is kept.
        /// </summary>
        SwipeDirection m_LastSwipeDirection;

        private void Update()
        {
            // Every frame check the input.
            CheckInput();
        }


        // This function check various inputs and decides what action should be taken.
        private void CheckInput()
        {
            // By default the current swipe direction is none.
            SwipeDirection currentDir = SwipeDirection.NONE;

            // If the mouse button has gone down this frame...
            if (Input.GetMouseButtonDown(0))
            {
                // ... record it's position and time...
                m_MouseDownPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                // This also starts the delay before a hold direction is read.
                m_LastMouseDownTime = Time.time;
                // ... if attached then call any methods listening to OnDown.
                if (OnDown != null)
                    OnDown();
                m_IsInGesture = true;
            }

            // If the mouse button has come back up...
            if (Input.GetMouseButtonUp(0))
            {
                // ... record it's position...
                m_MouseUpPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                // ... and see if the user is attempting to swipe.
                currentDir = DetectSwipe();
                // Both are cleared before the hold check below, so the release frame reports NONE
                // to OnSwipeAndHold.
                m_IsInGesture = false;
                m_LastSwipeDirection = SwipeDirection.NONE;
            }

            // If there are any listeners attached to OnSwipe ...
            if (OnSwipe != null)
                //... then call the method associated with OnSwipe.
                OnSwipe(currentDir);

            // Before the delay the detector returns NONE and is retried next frame; after it, the
            // first result, HOLD included, stays locked for the rest of the press.
            if(m_IsInGesture && m_LastSwipeDirection == SwipeDirection.NONE)
            {
                m_LastSwipeDirection = DetectSwipeAndHold();
            }
            if (OnSwipeAndHold != null)
                //... then call the method associated with OnSwipeAndHold.
                OnSwipeAndHold(m_LastSwipeDirection);

            // If the mouse button is being released...
            if (Input.GetMouseButtonUp(0))
            {
                // ... and there are attached methods to OnUp...
                if (OnUp != null)
                    // ... then call them.
                    OnUp();

                // ... if the time since the last click is within the window of a double click...
                if ((Time.time - m_LastMouseUpTime) < m_DoubleClickTime)
                {
                    // ... and there are methods attached to OnDoubleClick...
                    if (OnDoubleClick != null)
                        // ... then call them.
                        OnDoubleClick();
                }
                // Otherwise...
                else
                {
                    // ... if there are methods attached to OnClick...
                    if (OnClick != null)
                        // ... then call them.
                        OnClick();
                }

                // Update the time of the last mouse up.
                m_LastMouseUpTime = Time.time;
            }

            // "Cancel" is an Input Manager button name; GetButtonDown throws if the project does
            // not define it.
            if (Input.GetButtonDown("Cancel"))
            {
                if (OnCancel != null)
                    OnCancel ();
            }
        }

        /// <summary>
        /// Reads the live drag from the press point while the button is held. It returns NONE until
        /// m_DoubleClickTime has passed since the press, and HOLD when no axis wins.
        /// </summary>
        private SwipeDirection DetectSwipeAndHold()
        {
            // If the mouse is not currently held down, this returns don't check for a swipe.
            if (!m_IsInGesture)
                return SwipeDirection.NONE;

            // Waiting one double-click interval keeps short taps from locking in a hold direction.
            if (Time.time < m_LastMouseDownTime + m_DoubleClickTime)
                return SwipeDirection.NONE;

            // Calculate the difference between the start and end positions and then normalise to get a value
            //  between -1 and +1.
            Vector2 dir = (new Vector2(Input.mousePosition.x, Input.mousePosition.y) - m_MouseDownPosition).normalized;

            // If the x value is less than the width then the swipe is not considered to be horizontal
            //  i.e. if it was = 0.29 then the swipe would not be vertical
            // And if the y is less than the width then the swipe is not considered to be vertical
            //  i.e. if it was = 0.29 then the swipe would be vertical
            bool isVertical = Mathf.Abs(dir.x) < m_SwipeWidth;
            // A pointer that has not moved normalises to zero, passes both width tests and matches
            // no sign test, so it ends as HOLD.
            bool isHorizontal = Mathf.Abs(dir.y) < m_SwipeWidth;

            // If the y difference is greater than 0 and is a vertical swipe then it is an upswipe.
            if (dir.y > 0 && isVertical)
                return SwipeDirection.UP;
            // Otherwise if the y differece is less than 0 and is a vertical swipe then it is
            //  a downswipe.
            if (dir.y < 0 && isVertical)
                return SwipeDirection.DOWN;
            // Otherwise if the x difference is greater than 0 and is a horizontal swipe then it is
            //  an right swipe.
            if (dir.x > 0 && isHorizontal)
                return SwipeDirection.RIGHT;
            // Otherwise if the x difference is less than 0 and is a horizontal swipe then it is
            //  a left swipe.
            if (dir.x < 0 && isHorizontal)
                return SwipeDirection.LEFT;

            return SwipeDirection.HOLD;
        }
        

        // This function is used to work out if a swipe occurred and if there isany return what direction it was.
        private SwipeDirection DetectSwipe()
        {
            // Calculate the difference between the start and end positions and then normalise to get a value
            //  between -1 and +1.
            Vector2 dir = (m_MouseUpPosition - m_MouseDownPosition).normalized;

            // If the x value is less than the width then the swipe is not considered to be horizontal
            //  i.e. if it was = 0.29 then the swipe would not be vertical
            // And if the y is less than the width then the swipe is not considered to be vertical
            //  i.e. if it was = 0.29 then the swipe would be vertical
            bool isVertical = Mathf.Abs(dir.x) < m_SwipeWidth;
            // For example, a drag of (10, 100) normalises to about (0.1, 0.995), and since |x| <
            // 0.3 it is UP. A release with no movement falls through to NONE.
            bool isHorizontal = Mathf.Abs(dir.y) < m_SwipeWidth;

            // If the y difference is greater than 0 and is a vertical swipe then it is an upswipe.
            if (dir.y > 0 && isVertical)
                return SwipeDirection.UP;
            // Otherwise if the y differece is less than 0 and is a vertical swipe then it is
            //  a downswipe.
            if (dir.y < 0 && isVertical)
                return SwipeDirection.DOWN;
            // Otherwise if the x difference is greater than 0 and is a horizontal swipe then it is
            //  an right swipe.
            if (dir.x > 0 && isHorizontal)
                return SwipeDirection.RIGHT;
            // Otherwise if the x difference is less than 0 and is a horizontal swipe then it is
            //  a left swipe.
            if (dir.x < 0 && isHorizontal)
                return SwipeDirection.LEFT;

            // Else are no other conditions met then there is no swipe so the direction is none.
            return SwipeDirection.NONE;
        }


        /// <summary>
        /// Dropping the listeners stops this component from holding references to its subscribers.
        /// </summary>
        private void OnDestroy()
        {
            // Make sure the events are set to null when destroyed.
            OnSwipe = null;
            OnSwipeAndHold = null;
            OnClick = null;
            OnDoubleClick = null;
            OnDown = null;
            OnUp = null;
        }
    }
}
