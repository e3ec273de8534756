/*
 * Sets the color of the attached UI Image, either to an entry from a serialized palette by index
 * or to a color passed in directly.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PolychromeImage : MonoBehaviour
{
    public const string logPrefix = "PolychromeImage: ";

    [SerializeField]
    private Color[] colors =
        { 
            new Color32(0, 150, 136, 100),
            new Color32(0xff, 150, 136, 100) 
        };

    Image m_Image;
    /// <summary>
    /// Looks up the Image on first use and caches it; RequireComponent makes sure one is there.
    /// </summary>
    Image image
    {
        get
        {
            if(m_Image == null)
            {
                m_Image = GetComponent<Image>();
            }

            return m_Image;
        }
    }

    public void SetColor(int index)
    {
        // On a null palette or an index past its end, the error is logged and the current color is
        // left unchanged.
        if(colors == null)
        {
            Debug.LogError(logPrefix + "Null colors");
            return;
        }

        if(index >= colors.Length)
        {
            Debug.LogError(logPrefix + "Index out of range");
            return;
        }

        image.color = colors[index];
    }

    public void SetColor(Color color)
    {
        image.color = color;
    }
}
