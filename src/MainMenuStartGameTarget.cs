/*
 * Starts a game in save slot 0 when triggered. It knocks the barrel loose, blocks further
 * shooting, waits, closes the eyes overlay, waits again, and then loads the loading scene with
 * level one requested.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

// Starts a new game from the main menu target, then loads the game scene.
public class MainMenuStartGameTarget : MonoBehaviour 
{
    [SerializeField] private Rigidbody m_barrelBody;
    [SerializeField] private HingeJoint m_barrelJoint;
    public float pauseAfterShootingTarget = 3.5f;
    public float pauseAfterBeginningToCloseEyes = 0.5f;

    public void StartTheGame()
    {
        DO_A_BARREL_ROLL_FOX();
        StartCoroutine(LoadSceneRoutine());
    }

    public void DO_A_BARREL_ROLL_FOX()
    {
        m_barrelBody.useGravity = true;
        m_barrelBody.AddForce(Vector3.down * 950f, ForceMode.Impulse);
        // A break force of 0 lets any force on the joint break it, so the barrel falls freely
        // under gravity and the impulse.
        m_barrelJoint.breakForce = 0f;
    }

    IEnumerator LoadSceneRoutine()
    {
        var wcInstance = WeaponController.Instance;
        if (wcInstance != null)
        {
            wcInstance.shootingDisabled = true;
        }

        SaveController.SetCurrentSaveIndex(0);
        SaveController.ResetCurrentSave();

        yield return new WaitForSeconds(pauseAfterShootingTarget);

        EyesOverlay eyesOverlay = EyesOverlay.Instance;
        if (eyesOverlay != null)
        {
			eyesOverlay.CloseEyes ();
        }
			
		yield return new WaitForSeconds(pauseAfterBeginningToCloseEyes);

        LevelLoader.NextRequestedLevel = Level.LevelOne;
        SceneManager.LoadScene(Level.Loading);
    }
}
