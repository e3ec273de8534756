/*
 * A save-slot sign with a text label and a delete-button object. Awake starts it labelled "Empty"
 * with delete hidden, and the world menu relabels it and toggles delete.
 */
using UnityEngine;
using UnityEngine.UI;

public class worldSign : MonoBehaviour {
    [SerializeField]
    private GameObject m_deleteSign;
    [SerializeField]
    private Text m_text;

	void Awake () {
        m_deleteSign.SetActive(false);
        m_text.text = "Empty";
	}

    public void ShowDelete()
    {
        m_deleteSign.SetActive(true);
    }

    public void HideDelete()
    {
        m_deleteSign.SetActive(false);
    }

    public void SetSignText(string text)
    {
        m_text.text = text;
    }
}
