using UnityEngine;

public class BowTrajectoryAnimator : MonoBehaviour {

	public LineRenderer thelineRenderer;
	private float offset;
	// Use this for initialization
	void Start () {
		offset = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Scrolls the line texture at half a unit per second so the trajectory appears to move.
		offset-=Time.deltaTime*0.5f;
		thelineRenderer.material.SetTextureOffset("_MainTex", new Vector2(offset,0f));	
	}
}
