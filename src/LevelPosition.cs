using UnityEngine;

public class LevelPosition : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Drawn only while the object is selected, as a yellow sphere of radius 4.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere (transform.position, 4);
	}

	/// <summary>
	/// Drawn all the time in the editor, so every position shows in the scene view.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere (transform.position, 4);
	}
}
