/*
 * Fills a UI sign with the icon, display name and added count for a newly granted arrow type. Only
 * Explosive, Lightning, Fungi and Frost change the icon and name. Any other type, such as
 * Standard, leaves both as the last call set them and updates only the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewArrowSign : MonoBehaviour
{
    [SerializeField]
    private Sprite m_explosiveIcon;
    [SerializeField]
    private Sprite m_lightningIcon;
    [SerializeField]
    private Sprite m_fungiIcon;
    [SerializeField]
    private Sprite m_frostIcon;
    [SerializeField]
    private Text m_newArrowType;
    [SerializeField]
    private Image m_newArrowIcon;
    [SerializeField]
    private Text m_newArrowCount;

    public void SetContent(Arrow.Type type, uint count)
    {
        switch (type)
        {
            case Arrow.Type.Explosive:
                m_newArrowIcon.sprite = m_explosiveIcon;
                m_newArrowType.text = "Boomstick";
                break;
            case Arrow.Type.Lightning:
                m_newArrowIcon.sprite = m_lightningIcon;
                m_newArrowType.text = "Shocker";
                break;
            case Arrow.Type.Fungi:
                m_newArrowIcon.sprite = m_fungiIcon;
                m_newArrowType.text = "Shrooms";
                break;
            case Arrow.Type.Frost:
                m_newArrowIcon.sprite = m_frostIcon;
                m_newArrowType.text = "School's Out";
                break;
        }

        // The count is always shown with a plus sign, so a count of 3 displays as "+3".
        m_newArrowCount.text = "+" + count;
    }
}
