// The World scene (build index 2): the hub where the menus live.
using UnityEngine;
using static Kit;

public static partial class Scenes
{
    private static void World()
    {
        PlayerRig(new Vector3(0f, 10f, 0f));
        Range(new Vector3(0f, 10f, 0f));
        UniversalMenu();
        BowPanel();
        TamperingWatch();
    }
}
