/*
 * Swaps a Text label to another string from a list when its rectangle leaves the camera's view, so
 * the change happens out of sight. Visibility is tested each LateUpdate by building a world bounds
 * box from a RectTransform and testing it against the camera frustum. The text changes only on the
 * visible-to-hidden transition, and also when the renderer's OnBecameInvisible fires. Strings are
 * picked at random or in order.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnseenTextRandomizer : MonoBehaviour {

	public Camera mainCamera;
	public RectTransform visibleRectTransform;
	public Text textLabel;
	public bool changeOnStart;
	public bool goInOrder;

	[Multiline]
	public string[] randomTexts;

	int m_CurrentIndex;

    bool m_IsVisible;

	// Use this for initialization
	void Start () {
		if(changeOnStart) {
			ChangeTextLabel();
		}
        m_IsVisible = CheckVisibility();
    }

    bool CheckVisibility()
    {
        if(visibleRectTransform != null && mainCamera != null)
        {
            Plane[] frustum = GeometryUtility.CalculateFrustumPlanes(mainCamera);
            // Assumes an orthographic camera. Example: a 1080 pixel tall screen and
            // orthographicSize 5 give 108 pixels per unit, so a 216 by 108 sizeDelta becomes a 2
            // by 1 unit box.
            float pixelPerUnit = Screen.height / (mainCamera.orthographicSize * 2);

            var bounds = new Bounds(new Vector3(visibleRectTransform.position.x, visibleRectTransform.position.y, visibleRectTransform.position.z), new Vector3(visibleRectTransform.sizeDelta.x / pixelPerUnit, visibleRectTransform.sizeDelta.y / pixelPerUnit, 1));
            return GeometryUtility.TestPlanesAABB(frustum, bounds);
        }
        return false;
    }

    void LateUpdate()
    {
        if (CheckVisibility())
        {
            if (!m_IsVisible)
            {
                m_IsVisible = true;
            }
        }
        else
        {
            // Changing only on this edge means a label stays put while hidden and changes once per
            // exit from view.
            if (m_IsVisible)
            {
                m_IsVisible = false;
                ChangeTextLabel();
            }
        }
    }

    void OnBecameInvisible()
    {
        ChangeTextLabel();
    }

	public void ChangeTextLabel() {
		if(textLabel != null && randomTexts != null && randomTexts.Length > 0) {
			// The index starts at 0 and is advanced before use, so the first in-order change shows
			// entry 1, wrapping to 0 at the end.
			if(goInOrder) {
				m_CurrentIndex++;
				if(m_CurrentIndex >= randomTexts.Length) {
					m_CurrentIndex = 0;
				}
			}
			else {
				// The integer Range excludes its upper bound, so every index is valid, though the
				// same text can be picked twice in a row.
				m_CurrentIndex = Random.Range(0, randomTexts.Length);
			}
			textLabel.text = randomTexts[m_CurrentIndex];
		}
	}
}
