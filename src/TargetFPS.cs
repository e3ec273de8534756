using UnityEngine;

public class TargetFPS : MonoBehaviour {
    public int targetFPS = 75;

    // Use this for initialization
    void Start () {
        // Applied once at start; platforms ignore this target while vSync is active.
        Application.targetFrameRate = targetFPS;
    }
}
