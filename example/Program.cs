// The host's part, as the Unity player does it: builds the objects the first scene ("LoadScene")
// holds, then runs frames until the loading scene has handed over to the next scene.
using System;
using System.Net;
using System.Net.Http;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        // The game's CDN hosts are reached through the proxy setting: the CDN stand-in of stubs/Cdn
        // on the folder after --cdn, else https_proxy (http_proxy for plain http); without any they point at a closed port of this machine.
        int cdn = Array.IndexOf(args, "--cdn");
        if (cdn >= 0)
        {
            HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(new CdnStandIn.CdnServer(args[cdn + 1]).ProxyUrl);
        }
        else if (Environment.GetEnvironmentVariable("http_proxy") == null && Environment.GetEnvironmentVariable("https_proxy") == null)
        {
            HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9/");
        }
        EngineLoop.Reset(args.Length > 0 && !args[0].StartsWith("--") ? args[0] : null);
        // A save whose tutorial is over, as a player who has played it has.
        if (Array.IndexOf(args, "--tutorial-ended") >= 0)
        {
            RpgData.IsGameTutorialEnded = true;
        }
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
