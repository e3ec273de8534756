/*
 * Holds per-level star counts in a uint array that JsonUtility can read and write. Its indexer
 * guards against a bad index: a read logs a warning and returns 0, and a write logs and is
 * ignored.
 */
using UnityEngine;

public class LevelStars
{
    public uint[] stars;

    public LevelStars()
    {
        // An empty array lets Length and the indexer work before Init is called.
        stars = new uint[0];
    }

    public int Length
    {
        // Reports 0 if a null array was assigned to the public field.
        get { return stars == null ? 0 : stars.Length; }
    }

    public uint this[int i]
    {
        get
        {
            if (i < 0 || stars == null || stars.Length <= i)
            {
                Debug.LogWarning("Get LevelStarts [" + i + "] is OutOfRange");
                return 0;
            }
            return stars[i];
        }
        set
        {
            if (i < 0 || stars == null || stars.Length <= i)
            {
                Debug.LogWarning("Set LevelStarts [" + i + "] is OutOfRange");
                return;
            }
            stars[i] = value;
        }
    }

    /// <summary>
    /// Replaces the whole array with zeros, discarding any stars already stored.
    /// </summary>
    public void Init(int capacity)
    {
        stars = new uint[capacity];
    }

    //  static create instance from json
    public static LevelStars CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<LevelStars>(jsonString);
    }
}
