/*
 * Fills a save-slot card from a Save with the wave label, bow icons faded by ownership and arrow
 * counts. It then shows either the new-game panel or the game-data panel by setting their fader
 * alphas.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameCard : MonoBehaviour {

	public CanvasGroupFader newGameFader;
	public CanvasGroupFader gameDataFader;
	public Text waveText;
	public Text goldText;
	public List<Image> bowImages = new List<Image>();
	public List<Text> arrowTexts = new List<Text>();
	public float bowAquiredAlpha = 1f;
	public float bowMissingAlpha = .25f;
	public float bowCrossfadeDuration = .1f;

    private bool m_HasData;
    
    public bool HasData
    {
        get { return m_HasData; }
    }

    public void SetGameData(Save save)
    {
        waveText.text = string.Format("Wave {0}", save.wave);
        
        if (!save.isAlive)
        {
            waveText.color = Color.red;
        }

        // Assumes at least five bow images and five bow flags. The last argument of CrossFadeAlpha
        // makes the fade ignore the time scale.
        for (int i = 0; i < 5; i++)
        {
            bowImages [i].CrossFadeAlpha (save.bows [i] ? bowAquiredAlpha : bowMissingAlpha, bowCrossfadeDuration, true);
        }


		// Likewise needs at least four arrow texts and four arrow counts.
		for (int i = 0; i < 4; i++)
		{
			arrowTexts [i].text = string.Format ("{0}", save.arrows[i]);
		}
        
        m_HasData = !save.isBlank;
        
        if (!save.isBlank)
        {
            newGameFader.SetAlpha(0f);
            gameDataFader.SetAlpha(1f);
        }
        else
        {
            newGameFader.SetAlpha(1f);
            gameDataFader.SetAlpha(0f);
        }
    }
}
