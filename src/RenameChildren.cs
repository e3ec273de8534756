/*
 * Adds a "Rename" item to the right-click menu of m_ChildName in the inspector. The item renames
 * each direct child to that name plus its sibling index, for example "Child (0)" and "Child (1)".
 * Children are collected first and then renamed in sibling order.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenameChildren : MonoBehaviour
{
    [SerializeField]
    [ContextMenuItem("Rename", "Rename")]
    private string m_ChildName = "Child";

    private void Rename()
    {
        int i;
        int childCount = transform.childCount;
        List<Transform> childList = new List<Transform>(childCount);
        Transform myTransform = GetComponent<Transform>();
        for (i = 0; i < childCount; i++)
        {
            childList.Add(myTransform.GetChild(i));
        }
        for (i = 0; i < childCount; i++)
        {
            childList[i].name = m_ChildName + " (" + i + ")";
        }
    }
}
