using UnityEngine;

/// <summary>
/// Holds no fields, and its Start and Update bodies are empty.
/// </summary>
public class LevelIndicator : MonoBehaviour {

	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
