/*
 * Builds a minimal menu by hand and checks that a scene loader refuses a second load while it
 * holds one. The empty Main scene is loaded first, and a stepped frame lets it finish. A menu
 * camera with an AudioListener and a loader whose first scene name is Vignette are then added. The
 * assembly attribute turns off parallel test runs, so tests in every class share the one engine in
 * turn.
 */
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
    public void ASecondLoadIsRefusedWhileOneIsHeld()
    {
        SceneLoader_ma loader = Menu();
        // Both calls use index 0. The first takes Vignette, and the second finds it held and logs
        // the error checked below.
        loader.LoadAsyncScene(0);
        loader.LoadAsyncScene(0);
        Assert.Contains("[error] There's already a loaded scene: Vignette", Engine.Log);
    }
}
