using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the shown number one step per frame toward targetNumber, jumping first when the gap is
/// over m_MaximumGap. This way the count never takes more than 180 frames.
/// </summary>
[RequireComponent(typeof(Text))]
public class TextNumberCounter : MonoBehaviour
{
    Text m_TextField;

    public uint targetNumber = 0;

    protected uint m_CurrentNumber = 0;
    protected uint m_MaximumGap = 180;

    public Text textField
    {
        get
        {
            if(m_TextField == null)
            {
                m_TextField = GetComponent<Text>();
            }

            return m_TextField;
        }
    }

    protected virtual void Update()
    {
        if(m_CurrentNumber == targetNumber)
        {
            return;
        }

        if(targetNumber > m_CurrentNumber)
        {
            // The branch guarantees target is larger, so the unsigned subtraction cannot wrap.
            // Example: current 0, target 500, gap 180 jumps to 320, then steps to 321.
            if(targetNumber - m_CurrentNumber > m_MaximumGap)
            {
                m_CurrentNumber = targetNumber - m_MaximumGap;
            }
            m_CurrentNumber++;
        }
        else
        {
            // Mirror case: current 500, target 0 jumps to 180, then steps to 179.
            if (m_CurrentNumber - targetNumber > m_MaximumGap)
            {
                m_CurrentNumber = targetNumber + m_MaximumGap;
            }
            m_CurrentNumber--;
        }

        textField.text = m_CurrentNumber.ToString();
    }


}
