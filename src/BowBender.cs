/*
 * Bends a set of bones by blending each local rotation between its Awake value and that value
 * turned rotationAmount degrees about the bone's local X axis. SetBend sets a target from 0 to 1,
 * and each LateUpdate smooth-damps toward it before applying a Slerp.
 */
using UnityEngine;

public class BowBender : MonoBehaviour {
    public Transform[] transforms;
    public float rotationAmount = 5.0f;

    private Quaternion[] originalRotations;
    private Quaternion[] targetRotations;
    private float currentBendAmount;
    private float targetBendAmount;
    private float bendVelocity = 0.0f;
    private float bendSmoothTime = 0.01f;

    private int tIndex;
    private int tCount;

    void Awake(){
        if(transforms != null){
            tCount = transforms.Length;
            originalRotations = new Quaternion[tCount];
            targetRotations = new Quaternion[tCount];

            for(tIndex = 0; tIndex < tCount; ++tIndex){
                originalRotations[tIndex] = transforms[tIndex].localRotation;
                targetRotations[tIndex] = originalRotations[tIndex] * Quaternion.AngleAxis(rotationAmount, Vector3.right);
            }
        }
    }

    void LateUpdate()
	{
		// The smooth time is 0.01 s, so the bend reaches the target almost at once.
		currentBendAmount = Mathf.SmoothDampAngle(currentBendAmount, targetBendAmount, ref bendVelocity, bendSmoothTime);

		// tCount stays 0 when transforms is null, so nothing is applied.
		for( tIndex = 0; tIndex < tCount; ++tIndex)
		{
			transforms[tIndex].localRotation = Quaternion.Slerp(originalRotations[tIndex], targetRotations[tIndex], currentBendAmount);
        }
	}

    public void SetBend(float bendAmount)
	{
		if(bendAmount < targetBendAmount && bendVelocity > 0.0f)
		{
			// Instantly reverse bending process if necessary for responsiveness
			bendVelocity = -1.0f;
		}
		// Example: 1.5 becomes 1 and -0.2 becomes 0.
		targetBendAmount = Mathf.Clamp01(bendAmount);
	}
}
