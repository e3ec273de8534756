/*
 * Locks and hides the mouse cursor, or frees and shows it. The last-awakened component is exposed
 * as a static Instance. Pressing the configured key, backquote by default, frees the cursor and
 * sets a flag that only LockCursor clears.
 */
using UnityEngine;

[AddComponentMenu("Input/Cursor Locker")]
public class CursorLocker : MonoBehaviour
{
    [SerializeField]
    [Header("Settings")]
    [Tooltip("When pressed, this key will unlock the mouse from the screen")]
    private KeyCode m_UnlockCursorKey = KeyCode.BackQuote;

    private bool m_StayUnlocked;

    public void LockCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        m_StayUnlocked = false;
    }

    /// <summary>
    /// Frees the cursor like UnlockCursor but leaves m_StayUnlocked unchanged.
    /// </summary>
    public void SoftUnlockCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void UnlockCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        m_StayUnlocked = true;
    }

    public static CursorLocker Instance { get; private set; }

    private void Awake()
    {
        // A later Awake replaces this, so among several components the last one awakened is the
        // Instance.
        Instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(m_UnlockCursorKey))
            UnlockCursor();
    }
}
