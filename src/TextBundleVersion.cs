/*
 * Loads the "bundleVersion" text asset from Resources and shows it in this object's Text, if there
 * is one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBundleVersion : MonoBehaviour {

	// Use this for initialization
	void Start () {
        TextAsset bundleVersion = Resources.Load<TextAsset>("bundleVersion");
        Text textLable = GetComponent<Text>();
		if(textLable != null) {
			textLable.text = bundleVersion.text;
		}
    }
	
}
