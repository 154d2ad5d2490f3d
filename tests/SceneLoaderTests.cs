using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneLoaderTests
{
    static SceneLoader_ma Menu()
    {
        Engine.Reset(1);
        Engine.RegisterScene("Main", () => { });
        Engine.RegisterScene("Vignette", () => new GameObject("vignette object"));
        SceneManager.LoadScene("Main");
        Engine.Step();
        GameObject camera = new GameObject("menu camera");
        camera.AddComponent<AudioListener>();
        SceneLoader_ma loader = new GameObject("loader").AddComponent<SceneLoader_ma>();
        loader.menuCamera = camera.AddComponent<Camera>();
        loader._sceneNames[0] = "Vignette";
        Engine.Step();
        return loader;
    }

    [Fact]
    public void LoadHoldsAtNinetyPercentUntilActivatedThenUnloadsBackToMain()
    {
        SceneLoader_ma loader = Menu();
        loader.LoadAsyncScene(0);
        Engine.Run(1);
        Assert.Equal(0.9f, loader.GetLoadingProgress(), 3);
        Assert.False(loader.HasFinishedLoading());
        Assert.Null(GameObject.Find("vignette object"));

        loader.ActivateNextScene();
        Engine.Run(0.1f);
        Assert.True(loader.HasFinishedLoading());
        Assert.Equal("Vignette", SceneManager.GetActiveScene().name);
        Assert.False(loader.menuCamera.GetComponent<AudioListener>().enabled);
        Assert.NotNull(GameObject.Find("vignette object"));

        loader.UnloadCurrentScene();
        Engine.Step();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.True(loader.menuCamera.GetComponent<AudioListener>().enabled);
        Assert.Null(GameObject.Find("vignette object"));
        Assert.False(loader.IsAnySceneLoaded());
    }

    [Fact]
    public void ASecondLoadIsRefusedWhileOneIsHeld()
    {
        SceneLoader_ma loader = Menu();
        loader.LoadAsyncScene(0);
        loader.LoadAsyncScene(0);
        Assert.Contains("[error] There's already a loaded scene: Vignette", Engine.Log);
    }
}
