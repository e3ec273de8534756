/*
 * JsonUtility-serializable data for one save slot. isBlank starts true, which marks a freshly
 * created save. The constructor sizes the arrays: five bows with only the first unlocked, and four
 * entries each for arrow unlocks, arrow counts and seen cutscenes.
 */
using UnityEngine;

public class Save
{
    public bool isBlank = true;
    public bool isAlive = true;
    public int levelIndex = Level.LevelOne;
    public int maxLevelIndex = Level.LevelOne;

    public bool[] bows;
    public bool[] unlockedArrows;
    public uint[] arrows;

    public bool gameCompleted = false;

    public int wave;
    public int maxWave;

    public int previousLevels;

    public uint score;

    public bool[] hasSeenCutscene;

    public Save()
    {
        // The array length sets how many bows a save tracks; index 0 starts unlocked.
        bows = new bool[] { true, false, false, false, false };
        unlockedArrows = new bool[4];
        arrows = new uint[4];
        hasSeenCutscene = new bool[4];
    }

    //  static create instance from json
    public static Save CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<Save>(jsonString);
    }
}
