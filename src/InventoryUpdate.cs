using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level UI's list of the arrows a wave grants: one slot per granted type, each with the type's
/// icon and the count still to come, which counts down as the arrows are handed out.
/// </summary>
public class InventoryUpdate : MonoBehaviour
{
    #region Inspector

    [SerializeField] private Sprite m_explosiveIcon;
    [SerializeField] private Sprite m_lightningIcon;
    [SerializeField] private Sprite m_fungiIcon;
    [SerializeField] private Sprite m_frostIcon;
    [SerializeField] private Slot[] m_Slots;

    #endregion

    /// <summary>
    /// The type each slot shows; None for a hidden slot.
    /// </summary>
    private Arrow.Type[] m_SlotTypes;

    #region Public

    /// <summary>
    /// Pairs types and counts by position. Types with a count of 0 are not granted and get no slot;
    /// the granted ones fill the slots in order and the slots left over are hidden.
    /// </summary>
    public void SetContent(Arrow.Type[] types, uint[] counts)
    {
        m_SlotTypes = new Arrow.Type[m_Slots.Length];
        int slot = 0;
        for (int i = 0; i < types.Length && slot < m_Slots.Length; i++)
        {
            if (counts[i] == 0)
            {
                continue;
            }

            m_SlotTypes[slot] = types[i];
            m_Slots[slot].root.SetActive(true);
            m_Slots[slot].icon.sprite = GetIcon(types[i]);
            m_Slots[slot].count.text = "+" + counts[i];
            slot++;
        }

        for (; slot < m_Slots.Length; slot++)
        {
            m_SlotTypes[slot] = Arrow.Type.None;
            m_Slots[slot].root.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the count shown for one type; a type that has no slot since the last SetContent is
    /// ignored.
    /// </summary>
    public void UpdateContent(Arrow.Type type, uint count)
    {
        if (m_SlotTypes == null)
        {
            return;
        }

        for (int i = 0; i < m_SlotTypes.Length; i++)
        {
            if (m_SlotTypes[i] == type)
            {
                m_Slots[i].count.text = "+" + count;
                return;
            }
        }
    }

    #endregion

    #region Private

    private Sprite GetIcon(Arrow.Type type)
    {
        switch (type)
        {
            case Arrow.Type.Explosive:
                return m_explosiveIcon;
            case Arrow.Type.Lightning:
                return m_lightningIcon;
            case Arrow.Type.Fungi:
                return m_fungiIcon;
            case Arrow.Type.Frost:
                return m_frostIcon;
        }

        return null;
    }

    #endregion

    /// <summary>
    /// One line of the list: its root object, the arrow icon and the count text.
    /// </summary>
    [Serializable]
    public class Slot
    {
        public GameObject root;
        public Image icon;
        public Text count;
    }
}
