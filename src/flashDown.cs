/*
 * Loops an Image down through its parent forever by moving its vertical anchors each frame. The
 * image keeps a full parent height, since anchorMin.y is always anchorMax.y minus 1. It starts
 * above the parent and ends below it once per m_duration seconds. Time comes from Time.deltaTime,
 * so the sweep freezes whenever timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class flashDown : MonoBehaviour {
    private Image m_Image;
    private RectTransform m_imageTransform;
    private float m_currentTime;
    private float m_startingPosition = 2f;
    private float m_endingPosition = -1f;
    [SerializeField]
    private float m_duration = 0.5f;


	// Use this for initialization
    void Awake(){
        m_Image = GetComponent<Image>();
        m_imageTransform = m_Image.rectTransform;
    }

    void Start () {
        StartCoroutine(FlashRoutine());
	}
	

    private IEnumerator FlashRoutine(){
        float lerpValue = 0f;
        Vector2 anchorMin = Vector2.zero;
        Vector2 anchorMax = new Vector2(1f,1f);
        //This routin will happen forever
        while(true){
            m_currentTime += Time.deltaTime;
            // On reaching the duration the timer snaps to 0 rather than carrying the remainder, so
            // the sweep restarts from the top.
            if(m_currentTime >= m_duration){
                m_currentTime = 0f;
            }
            // Example with the 0.5 s default: at 0.25 s the value is 0.5, so the anchors span -0.5
            // to 0.5 and the image covers the lower half of the parent plus the space below it.
            lerpValue = Mathf.Lerp(m_startingPosition, m_endingPosition, m_currentTime/m_duration);
            anchorMax.y = lerpValue;
            anchorMin.y = lerpValue-1f;
            m_imageTransform.anchorMax = anchorMax;
            m_imageTransform.anchorMin = anchorMin;

            yield return null;
        }   
    }
}
