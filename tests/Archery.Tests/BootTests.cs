using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    [Fact]
    public void SplashFadesItsLogosAndHandsOverToLoadingThenWorld()
    {
        Game.Start(Level.Splash);
        Game.Run(2.5f);
        CanvasGroupFader unity = Game.Find<SplashController>().unityFader;
        Assert.True(unity.GetComponent<CanvasGroup>().alpha > 0.5f);
        Game.Run(15f);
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
    public void LoadingStopsTimeFillsTheBarAndActivatesTheRequestedScene()
    {
        Game.Start(Level.Loading);
        Game.Run(0.2f);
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
