// The World scene (build index 2): the hub where the menus live.
using UnityEngine;
using static Kit;

public static partial class Scenes
{
    private static void World()
    {
        Head("Main Camera");
        WorldHelpers();
    }
}
