/*
 * On any key press, starts loading sceneName asynchronously at low background priority. While it
 * loads, it shows "Loading" and scales loadingScaler along x with the load progress. Scene
 * activation is held back until progress reaches 0.9 and is then allowed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadSceneOnPress : MonoBehaviour
{
    public string sceneName = string.Empty;

    public Text loadingText;
    public RectTransform loadingScaler;

    private bool loading;

    private void Update()
    {
        // if we are not currently attempting to load the level,
        // start the load process
        if (Input.anyKeyDown && !loading)
        {
            StartCoroutine(LoadScene());
        }
    }

    private IEnumerator LoadScene()
    {
        loading = true;
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);

        if (loadingText != null)
        {
            loadingText.text = "Loading";
        }

        // With activation disabled, Unity's async progress stops at 0.9, which is why the loop
        // waits for 0.9 rather than 1.
        async.allowSceneActivation = false;

        while (async.progress < 0.9f)
        {
            if (loadingScaler != null)
            {
                // The bar's width tracks progress directly, so it reaches at most 0.9 of its full
                // size.
                loadingScaler.localScale = new Vector3(async.progress, 1, 1);
            }
            yield return null;
        }

        if (Debug.isDebugBuild && !Profiler.enabled)
        {
            Debug.Log("Allowing scene activation");
        }
        async.allowSceneActivation = true;
        loading = false;
    }
}
