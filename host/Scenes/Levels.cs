// The level scenes (build indices 3 to 6).
using UnityEngine;
using static Kit;

public static partial class Scenes
{
    private static void LevelScene(int index)
    {
        TamperingWatch();
        Head("Main Camera");
        UniversalMenu();
        PauseMenu();
        CheatSigns();
        LogConsole();
        FpsCounter();
    }
}
