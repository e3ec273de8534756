// The scenes in build order, as the editor's build settings list them, and what each one holds.
using System;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;
using static Kit;

public static partial class Scenes
{
    public static readonly string[] Names = { "Splash", "Loading", "World", "LevelOne", "LevelTwo", "LevelThree", "LevelFour" };

    /// <summary>Starts the game in scene index, as pressing Play on that scene does.</summary>
    public static void Start(int index) { Engine.Start(Names, Build, index); }

    public static void Build(int index)
    {
        switch (index)
        {
            case Level.Splash: Splash(); break;
            case Level.Loading: Loading(); break;
            case Level.World: World(); break;
            default: LevelScene(index); break;
        }
    }

    public static Camera Head(string name, Transform parent = null)
    {
        GameObject go = Obj(name, parent);
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    private static void Splash()
    {
        Head("Main Camera");
        Canvas canvas = Canvas("Canvas");
        CanvasGroupFader unity = Panel("Unity Logo", canvas.transform, 0f);
        CanvasGroupFader zalveTra = Panel("Studio Logo", canvas.transform, 0f);
        CanvasGroupFader coTR = Panel("Game Logo", canvas.transform, 0f);
        Picture("Logo", unity.transform); Picture("Logo", zalveTra.transform); Picture("Logo", coTR.transform);
        Add<SplashController>(Obj("Splash"), "unityFader", unity, "zalveTraFader", zalveTra, "coTRFader", coTR);
        Add<LoadSceneOnPress>(Obj("Skip"), "sceneName", Names[Level.Loading], "loadingText", Label("Loading Text", canvas.transform, ""));
        SplashHelpers();
    }

    private static void Loading()
    {
        Head("Main Camera");
        Canvas canvas = Canvas("Canvas");
        CanvasGroupFader background = Panel("Background", canvas.transform, 1f);
        Image bar = Picture("Loading Bar", background.transform);
        Text hint = Label("Hint", background.transform, "");
        SpriteFader left = Add<SpriteFader>(Obj("Left Grunt", null, new Vector3(-2f, 0f, 5f)));
        SpriteFader right = Add<SpriteFader>(Obj("Right Grunt", null, new Vector3(2f, 0f, 5f)));
        left.gameObject.AddComponent<SpriteRenderer>();
        right.gameObject.AddComponent<SpriteRenderer>();
        Add<LevelLoader>(Obj("Level Loader"), "m_LoadingBar", bar, "m_HintText", hint, "m_BackgroundFader", background,
            "m_LeftGruntFader", left, "m_RightGruntFader", right,
            "m_Hints", new[] { "Hold the trigger to draw the bow; let go to shoot.", "Shoot a sign to choose it.",
                "Headshots kill at once.", "Double-click to switch arrows.", "Don't let them climb the wall!" });
    }
}
