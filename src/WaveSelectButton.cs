/*
 * Holds a label so controllers can change the button's caption through SetText.
 */
using UnityEngine.UI;
using UnityEngine;

public class WaveSelectButton : MonoBehaviour {
    [SerializeField]
    private Text m_buttonLabel;

    public void SetText(string text)
    {
        m_buttonLabel.text = text;
    }
}
