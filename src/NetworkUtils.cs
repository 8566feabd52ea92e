/*
 * Builds server URLs for bundles, their descriptors and icons, and the bundle list; saves images
 * fetched with WWW to disk inside a coroutine; and checks URLs with a HEAD request. URLs follow
 * /games/<app identifier>/bundles/<platform>/v<version>/<name>/<name>.ext, the same folder shape
 * BundleUtils uses on disk, and the version is read from RpgData on each call.
 */
using UnityEngine;
using System.Collections;
using Velnotia;
using System;
using System.IO;

public class NetworkUtils
{
	public enum DownloadStatus
	{
		ERROR = 0,
		SUCCESS = 1
	}

    
    /// <summary>
    /// Lowercased RuntimePlatform name, e.g. android for RuntimePlatform.Android, read once at
    /// class initialization.
    /// </summary>
    static string Platform = Application.platform.ToString().ToLower();

    bool _sceneListDownloade;

	void Awake() 
    {
    }

    private static string BundleId
    {
        get
        {
            return Application.identifier;
        }
    }

    static public IEnumerator DownloadImage(string url, string path)
    {
        WWW www = new WWW(url);
        // Yielding the WWW makes the enclosing coroutine wait until the request ends.
        yield return www;

        if (www.error != null)
        {
            Debug.LogError("Download image error: " + www.error);
            www.Dispose();
            yield return false;
        }
        else
        {
            var dir = Path.GetDirectoryName(path);
            Debug.LogWarning("Dir: " + dir);
            if (!Directory.Exists(dir))
            {
                // Creates the target's parent folder first, because WriteAllBytes does not create
                // folders.
                Directory.CreateDirectory(dir);
            }

            File.WriteAllBytes(path, www.bytes);
            www.Dispose();
            // The last yielded value, true here or false on error, is the outcome;
            // CoroutineWithData.result holds it once the coroutine ends.
            yield return true;
        }
    }

    #region url

    public static string GetBundleListUrl(string serverUrl)
    {
        var baseDataPath = GetBaseDataPath(serverUrl);
        // The server list has no extension, unlike the list.json that BundleUtils stores locally.
        return baseDataPath + "list";
    }

    public static string GetBundleUrl(string serverUrl, string bundleName)
    {
        return serverUrl + GetRelativeBundleUrl(bundleName);
    }

    public static string GetBundleDescUrl(string serverUrl, string bundleName)
    {
        return serverUrl + GetRelativeBundleDescUrl(bundleName);
    }

    public static string GetBundleIconUrl(string serverUrl, string bundleName)
    {
        return serverUrl + GetRelativeBundleIconUrl(bundleName);
    }

    public static string GetBaseDataPath(string serverUrl)
	{
		return serverUrl + "/games/" + BundleId + "/bundles/" + Platform + "/" + "v" + RpgData.BundlesVersion + "/";
	}

    public static string GetRelativeBaseUrl()
    {
        return "/games/" + BundleId + "/bundles/" + Platform + "/" + "v" + RpgData.BundlesVersion + "/";
    }

    public static string GetRelativeBundleListUrl()
    {
        return GetRelativeBaseUrl() + "list";
    }

    public static string GetRelativeBundleUrl(string bundleName)
    {
        return GetRelativeBaseUrl() + bundleName + FileUtils.SEPARATOR + bundleName + ".bundle";
    }

    public static string GetRelativeBundleDescUrl(string bundleName)
    {
        return GetRelativeBaseUrl() + bundleName + FileUtils.SEPARATOR + bundleName + ".desc";
    }

    public static string GetRelativeBundleIconUrl(string bundleName)
    {
        return GetRelativeBaseUrl() + bundleName + FileUtils.SEPARATOR + bundleName + ".icon";
    }

    #endregion

    public static bool IsUrlExist(string url, int timeOutMs = 1000)
    {
        System.Net.WebRequest webRequest = System.Net.WebRequest.Create(url);
        webRequest.Method = "HEAD";
        webRequest.Timeout = timeOutMs;

        try
        {
            // GetResponse blocks the calling thread for up to timeOutMs. Any exception, including
            // an HTTP error status, counts as the URL not existing.
            System.Net.WebResponse webResponse = webRequest.GetResponse();
            webResponse.Close();
        }
        catch
        {
            return false;
        }

        return true;
    }
}
