/*
 * Two public methods with empty bodies; calling either does nothing.
 */
using UnityEngine;

public class Bird : MonoBehaviour {

	public void TippidyToeLetsGoSlow()
	{
	}
	
	public void GO_FASTER()
	{
	}
}
