/*
 * After one frame and then delayBeforeLoad seconds, loads sceneToLoad asynchronously and logs how
 * long the load took.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartupSample : MonoBehaviour {

	public float delayBeforeLoad;
	public string sceneToLoad = string.Empty;

	void Start() {
		StartCoroutine(DelayedSceneLoad());
	}

	IEnumerator DelayedSceneLoad() {
		yield return null; 
		// WaitForSeconds uses scaled time, so a zero timeScale holds back the load.
		yield return new WaitForSeconds(delayBeforeLoad);

		Debug.Log("[LoadLevel] " + sceneToLoad + " Time: " + Time.time);

		// Real time, so the measured duration ignores Time.timeScale.
		float startTime = Time.realtimeSinceStartup;
		AsyncOperation async = SceneManager.LoadSceneAsync(sceneToLoad);

		yield return async;

		Debug.Log("[SceneLoad] Completed: " + (Time.realtimeSinceStartup - startTime).ToString("F2") + " sec(s)");
	}
}
