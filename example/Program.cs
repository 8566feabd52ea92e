// The host's part, as the Unity player does it: builds the objects the first scene ("LoadScene")
// holds, then runs frames until the loading scene has handed over to the next scene.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        EngineLoop.Reset(args.Length > 0 ? args[0] : null);
        EngineLoop.SceneBuilder = BuildScene;
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene active: " + scene.name);
        SceneManager.LoadScene("LoadScene");
        EngineLoop.Frame();
        bool loaded = EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name != "LoadScene");
        return loaded ? 0 : 1;
    }

    private static void BuildScene(string sceneName)
    {
        if (sceneName != "LoadScene") return;
        new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
        var loader = new GameObject("LoadingSceneController").AddComponent<Velnotia.LoadingSceneController>();
        loader.progressBar = new GameObject("ProgressBar").AddComponent<ProgressBar>();
    }
}
