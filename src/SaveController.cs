/*
 * Static access to numbered save slots, stored as JSON strings in ObscuredPrefs under the key
 * "save_" plus the index. The current slot is -1 until it is set. GetCurrentSave falls back to
 * slot 0 and notifies OnSaveIndexChanged. Reading a slot with no key returns a new blank Save, and
 * any save loaded from storage is marked not blank.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class SaveController
{
    public static int numberOfSaveSlots = 4;
    private static int currentSave = -1;
    public static Action<int> OnSaveIndexChanged = null;
    public static int CurrentSave { get { return currentSave; } }

    public static void SetCurrentSaveIndex(int saveIndex)
    {
        currentSave = saveIndex;
        if (OnSaveIndexChanged != null)
        {
            OnSaveIndexChanged(currentSave);
        }
    }

    public static Save GetCurrentSave()
    {
        // -1 means no slot has been chosen; choosing 0 here also fires the change notification, as
        // SetCurrentSaveIndex would.
        if (currentSave == -1) {
            currentSave = 0;
            if (OnSaveIndexChanged != null)
            {
                OnSaveIndexChanged(currentSave);
            }
        }

        return GetSave(currentSave);
    }

    public static void ResetCurrentSave()
    {
        // Uses currentSave as it stands; before any slot is chosen this deletes the key "save_-1".
        ResetSave(currentSave);
    }

    public static void UpdateCurrentSave(Save save)
    {
        SetSave(save, currentSave);
    }

    public static void ResetSave(int index)
    {
        // With the key gone, GetSave returns a fresh blank Save for that slot.
        ObscuredPrefs.DeleteKey("save_" + index);
        ObscuredPrefs.Save();
    }

    public static Save GetSave(int saveIndex)
    {
        if (!ObscuredPrefs.HasKey("save_" + saveIndex))
        {
            return new Save();
        }

        string standardSave = ObscuredPrefs.GetString("save_" + saveIndex);
        Save save = Save.CreateFromJSON(standardSave);
        // isBlank is serialized too, so it is forced false here; a stored blank save still loads
        // as not blank.
        save.isBlank = false;
        return save;
    }

    public static void SetSave(Save save, int saveIndex)
    {
        string standardSave = JsonUtility.ToJson(save);
        ObscuredPrefs.SetString("save_" + saveIndex, standardSave);
        // Writes the prefs to storage immediately rather than waiting for them to be saved later.
        ObscuredPrefs.Save();
    }
}
