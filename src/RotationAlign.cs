/*
 * Every frame, copies the chosen pitch, yaw and roll Euler angles from a target onto this object.
 * Unchosen axes keep this object's own angles, and nothing happens while no target is assigned.
 */
using UnityEngine;

public class RotationAlign : MonoBehaviour {

	[SerializeField] private Transform m_Target;				
	[SerializeField] private bool m_AlignPitch = false;			
	[SerializeField] private bool m_AlignYaw = false;				
	[SerializeField] private bool m_AlignRoll = false;			
	private Transform m_Transform;								

	void Awake() 
	{
		m_Transform = GetComponent<Transform>();
	}

	void Update()
	{
		if (m_Target != null)
		{
		    Vector3 transformRotationEuler = m_Transform.rotation.eulerAngles;
		    Vector3 targetRotationEuler = m_Target.rotation.eulerAngles;

		    if (m_AlignPitch)
		    {
		        transformRotationEuler.x = targetRotationEuler.x;
		    }
		    if (m_AlignYaw)
		    {
		        transformRotationEuler.y = targetRotationEuler.y;
		    }
		    if (m_AlignRoll)
		    {
		        transformRotationEuler.z = targetRotationEuler.z;
		    }

		    // The rotation is rebuilt from the mixed Euler angles, so it is rewritten every frame
		    // even when no axis is selected.
		    m_Transform.rotation = Quaternion.Euler (transformRotationEuler);
		}
	}
}
