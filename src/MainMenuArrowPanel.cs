/*
 * Shows one arrow type's count as text and fades the whole panel through its CanvasGroup. Both
 * setters do nothing when their reference is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuArrowPanel : MonoBehaviour 
{
    public Image arrowImageView;
    public Text arrowCountTextLabel;
    public CanvasGroup canvasGroup;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }
    
    public void SetArrowcount(int arrowCount)
    {
        if (arrowCountTextLabel != null)
        {
            // Zero and negative counts both show as "X 0".
            if (arrowCount <= 0)
            {
                arrowCountTextLabel.text = "X 0";
            }
            else
            {
                arrowCountTextLabel.text = "X " + arrowCount;
            }
        }
    }

    public void SetAlpha(float alpha)
    {
        if (canvasGroup != null)
        {
            canvasGroup.alpha = alpha;
        }
    }
}
