/*
 * Checks the boot flow from the splash through loading to the world scene. Each scene is run for
 * set times while the tests read fader alphas, loader fields and the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    [Fact]
    public void SplashFadesItsLogosAndHandsOverToLoadingThenWorld()
    {
        Game.Start(Level.Splash);
        // At 2.5 s the Unity logo is showing and the second logo is hidden; at 7.5 s they have
        // swapped.
        Game.Run(2.5f);
        SplashController splash = Game.Find<SplashController>();
        Assert.True(splash.unityFader.GetComponent<CanvasGroup>().alpha > 0.5f);
        Assert.Equal(0f, splash.zalveTraFader.GetComponent<CanvasGroup>().alpha);
        Game.Run(5f);
        Assert.Equal(0f, splash.unityFader.GetComponent<CanvasGroup>().alpha);
        Assert.True(splash.zalveTraFader.GetComponent<CanvasGroup>().alpha > 0.5f);
        // At 17.5 s the loading scene is active with World as the requested level; at 23.5 s World
        // is loaded.
        Game.Run(10f);
        Assert.Equal(Level.Loading, Game.Scene);
        Assert.Equal(Level.World, LevelLoader.NextRequestedLevel);
        Game.Run(6f);
        Assert.Equal(Level.World, Game.Scene);
    }

    [Fact]
    public void AnyKeyOnSplashLoadsTheLoadingScene()
    {
        Game.Start(Level.Splash);
        Game.Run(0.5f);
        Game.Do("key Space", "wait 0.1");
        Assert.Equal("Loading", Game.Find<LoadSceneOnPress>().loadingText.text);
        Game.Run(1f);
        Assert.Equal(Level.Loading, Game.Scene);
    }

    [Fact]
    public void LoadingShowsTheFirstHintOnTheFirstLoadOnly()
    {
        // Clears the static first-load flag through reflection, so this test sees a first load
        // whatever ran before it.
        typeof(LevelLoader).GetField("m_HasLoadedOnce", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
        Game.Start(Level.Loading);
        LevelLoader loader = Game.Find<LevelLoader>();
        string[] hints = Kit.Get<string[]>(loader, "m_Hints");
        Assert.Equal(hints[0], Kit.Get<Text>(loader, "m_HintText").text);
        // Eight later loads must each show some hint from the list, and at least one must differ
        // from the first hint.
        string[] seen = new string[8];
        for (int i = 0; i < seen.Length; i++)
        {
            Game.Start(Level.Loading);
            seen[i] = Kit.Get<Text>(Game.Find<LevelLoader>(), "m_HintText").text;
            Assert.Contains(seen[i], hints);
        }
        Assert.Contains(seen, h => h != hints[0]);
    }

    [Fact]
    public void LoadingStopsTimeFillsTheBarAndActivatesTheRequestedScene()
    {
        Game.Start(Level.Loading);
        Game.Run(0.2f);
        // Loading holds time and the listener volume at zero. The bar is partly filled after 0.2 s
        // and full by 1.2 s while the scene is still Loading, and World is active by 6.2 s.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        Image bar = Kit.Get<Image>(Game.Find<LevelLoader>(), "m_LoadingBar");
        Assert.InRange(bar.fillAmount, 0.001f, 0.99f);
        Game.Run(1f);
        Assert.Equal(1f, bar.fillAmount);
        Assert.Equal(Level.Loading, Game.Scene);
        Game.Run(5f);
        Assert.Equal(Level.World, Game.Scene);
    }
}
