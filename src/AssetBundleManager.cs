/*
 * Persistent singleton that keeps the catalogue of downloadable asset bundles, downloads bundle
 * files and icons, and holds one loaded bundle at a time. On Awake it deletes old versioned
 * folders, loads the encrypted saved list and fetches missing icons. Start then downloads a fresh
 * list, trying the primary host and then the backup, each with a 15-second limit. A bundle is
 * fetched in two stages: first a descriptor, then the file through WebClient, whose handlers only
 * set fields that Update turns into the caller's callbacks. Static actions let UI code react to
 * list, icon and bundle changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Velnotia.SimEngine;
using UnityLogger;

public class AssetBundleManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later duplicate destroys its own GameObject.
    /// </summary>
    public static AssetBundleManager Instance;
    private static ILog Log = LogManager.GetLogger("AssetBundleManager");

    /// <summary>
    /// These static events are raised through InvokeAction, so having no subscriber is allowed.
    /// </summary>
    public static Action OnBundleListUpdated;
    public static Action OnListDownloadStarted;
    public static Action OnListDownloadEnded;
    public static Action<string> OnIconDownloaded;
    public static Action<string> OnBundleDownloaded;

    /// <summary>
    /// Keyed by bundle name, for lookup and for the BundleCanBeDownloaded check; _bundles keeps the
    /// list order for the UI.
    /// </summary>
    private readonly Dictionary<string, BundleItem> _availableBundles = new Dictionary<string, BundleItem>();
    private readonly List<BundleItem> _bundles = new List<BundleItem>();
    /// <summary>
    /// After DownloadNewIcons this is the same list object as _bundles.
    /// </summary>
    private List<BundleItem> _imagesToDownload = new List<BundleItem>();

    private const bool IsDebug = false;
    /// <summary>
    /// Seconds counted by adding Time.deltaTime each frame, so the limit follows game time.
    /// </summary>
    private const float DOWNLOAD_TIMEOUT = 15f;

    /// <summary>
    /// Callbacks of the one current bundle download; set by DownloadBundle and cleared after
    /// completion is reported.
    /// </summary>
    private BundleDonwloadCallbacks _actions;

    /// <summary>
    /// Progress fraction from 0 to 1, written by the WebClient progress handler and forwarded to
    /// the caller in Update.
    /// </summary>
    private float _downloadProgress;
    private bool _isDownloading;

    private WebClient _client;
    /// <summary>
    /// The completion arguments and flag pass the WebClient result to Update, which does all the
    /// reporting.
    /// </summary>
    private AsyncCompletedEventArgs _downloadCompletedEvent;
    private bool _downloadCompleted;
    /// <summary>
    /// Name of the bundle whose file is being downloaded; it is validated when the download
    /// completes.
    /// </summary>
    private string _currentBundle;

    private AssetBundle _loadedBundle;
    private bool _listDownloadInProgress;

    /// <summary>
    /// The handle and flag let StopIconDownload stop a running icon worker before a new one starts.
    /// </summary>
    private IEnumerator _imageDownloadWorker;
    private bool _isImageWorkerOn;

    public string LoadedBundleName { get; private set; }
    /// <summary>
    /// Name of the first scene in the loaded bundle, or empty when no bundle is loaded.
    /// </summary>
    public static string BundleSceneName = String.Empty;

    public List<BundleItem> Bundles
    {
        get { return _bundles; }
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        // Detaching makes the object a root object before it is kept across scene loads.
        transform.parent = null;
        Velnotia.SimEngine.Utils.DontDestroyOnLoad(gameObject);

        // The order matters: old folders are deleted first, and LoadSavedBundles fills _bundles
        // before DownloadMissingIcons reads it.
        CheckForOldFiles();
        LoadSavedBundles();
        DownloadMissingIcons();

    }

    void Start()
    {
        LoadedBundleName = string.Empty;
        DownloadBundleList();
        VarDump();
    }

    private void VarDump()
    {
        Log.Info("List path: " + BundleUtils.GetBundleListPath());
        Log.Info("List url: " + NetworkUtils.GetRelativeBundleListUrl());
    }

    void Update()
    {
        // _actions is non-null while this flag is set, because DownloadBundle assigns it before
        // starting.
        if (_isDownloading)
        {
            _actions.OnUpdateProgress(_downloadProgress);
        }

        // The flag is reset first, and the client is disposed before the result is reported, so
        // each completion is handled once.
        if (_downloadCompleted)
        {
            _downloadCompleted = false;
            if (_client != null)
            {
                _client.Dispose();
                _client = null;
            }
            CheckDownloadCompleted();
        }
    }

    public void OnDestroy()
    {
        // Cancels a file download still in progress when the manager is destroyed.
        if (_client != null)
        {
            _client.CancelAsync();
        }
    }

    #region On Enable-Disable

    void OnEnable()
    {
        OnIconDownloaded += IconDownloaded;
    }

    void OnDisable()
    {
        OnIconDownloaded -= IconDownloaded;
    }
    #endregion

    #region Saved bundles
    /// <summary>
    /// Rebuilds both collections from the saved encrypted list. Listeners are notified even when
    /// the file is missing or unreadable, in which case the catalogue is empty.
    /// </summary>
    private void LoadSavedBundles()
    {
        _availableBundles.Clear();
        _bundles.Clear();

        var bundleListPath = BundleUtils.GetBundleListPath();
        if (!FileUtils.FileExists(bundleListPath))
        {
            InvokeAction(OnBundleListUpdated);
            return;
        }

        var list = LoadList(bundleListPath);
        if (list != null)
        {
            foreach (var bundle in list.bundles)
            {
                // Makes sure the bundle's icon directory exists, so a later icon save has
                // somewhere to write.
                CreateFolderForBundle(bundle.name);
                _bundles.Add(bundle);
                _availableBundles.Add(bundle.name, bundle);
            }
        }
        InvokeAction(OnBundleListUpdated);
    }

    /// <summary>
    /// The directory is taken from the icon path; an error is logged and not thrown, so one bad
    /// entry does not stop the list from loading.
    /// </summary>
    private void CreateFolderForBundle(string bundleName)
    {
        try
        {
            var iconPath = BundleUtils.GetBundleIconPath(bundleName);
            var directory = Path.GetDirectoryName(iconPath);

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
        catch (Exception ex)
        {
            Log.ErrF("Error creating directory: {0}", ex.Message);
        }
    }

    private AssetBundleList LoadList(string listPath)
    {
        // Callers treat a null result as an unreadable list.
        return FileUtils.EncryptedJsonFileToObject<AssetBundleList>(listPath);
    }
    #endregion

    #region Bundle List
    public void DownloadBundleList()
    {
        // The flag prevents overlapping list downloads; it is cleared only by ListDonwloaded or
        // ListDonwloadFailed.
        if (!_listDownloadInProgress)
        {
            _listDownloadInProgress = true;
            StartCoroutine(DownloadBundleListRoutine());
        }
    }

    /// <summary>
    /// Raises the start event, then tries the primary host and, if that fails, the backup host. For
    /// example, a 404 from the primary (a response code of 400 or more) or no reply within 15
    /// seconds (about 900 frames at 60 fps) moves on to the backup request.
    /// </summary>
    IEnumerator DownloadBundleListRoutine()
    {
        InvokeAction(OnListDownloadStarted);
        float timePassed = 0f;
        bool timeOut = false;
        string bundleListUrl = NetworkUtils.GetBundleListUrl("https://primary-cdn.example");
        var www = UnityWebRequest.Get(bundleListUrl);
        www.Send();
        while (!www.isDone)
        {
            timePassed += Time.deltaTime;
            if (timePassed > DOWNLOAD_TIMEOUT)
            {
                Log.Info("Download 1 timeout");
                timeOut = true;
                break;
            }
            yield return null;
        }

        // Success needs three things: no network error, a status below 400 and no timeout.
        if (!www.isNetworkError && www.responseCode < 400 && !timeOut)
        {
            ListDonwloaded(www.downloadHandler.text);
            www.Dispose();
            yield break;
        }

        www.Dispose();
        // The timer and timeout flag are reset, so the backup gets its own full 15 seconds.
        timeOut = false;
        timePassed = 0f;
        //Second try
        bundleListUrl = NetworkUtils.GetBundleListUrl("https://backup-cdn.example");
        var www2 = UnityWebRequest.Get(bundleListUrl);
        www2.Send();
        while (!www2.isDone)
        {
            timePassed += Time.deltaTime;
            if (timePassed > DOWNLOAD_TIMEOUT)
            {
                Log.Info("Download timeout 2");
                timeOut = true;
                break;
            }
            yield return null;
        }

        // When both hosts fail, the saved list that Awake loaded stays in use.
        if (www2.isNetworkError || www2.responseCode >= 400 || timeOut)
        {
            www2.Dispose();
            ListDonwloadFailed();
        }
        else
        {
            ListDonwloaded(www2.downloadHandler.text);
            www2.Dispose();
        }
    }

    private void ListDonwloadFailed()
    {
        _listDownloadInProgress = false;
        InvokeAction(OnListDownloadEnded);
        Log.Err("List donwload failed");
    }

    private void ListDonwloaded(string downloadedJson)
    {
        // The flag is cleared and the end event is raised before parsing, so a corrupted response
        // still ends the download state.
        _listDownloadInProgress = false;
        InvokeAction(OnListDownloadEnded);
        var newList = FileUtils.FromJson<AssetBundleList>(downloadedJson);
        if (newList == null)
        {
            Log.Err("Downloaded json is corrupted");
            return;
        }
        //Check version
        var listPath = BundleUtils.GetBundleListPath();
        // Folders are deleted only when both lists can be read and the new version is higher. For
        // example, old version 1 and new version 2 delete the "v6" subdirectory and then recreate
        // the bundles subdirectory.
        if (FileUtils.FileExists(listPath))
        {
            var oldList = LoadList(listPath);
            if (oldList != null)
            {
                if (newList.version > oldList.version)
                {
                    DeleteVersionFiles(6);
                    BundleUtils.CreateBundlesSubdir();
                }
            }
        }

        // The new list is saved encrypted and then read back from disk. A newer list replaces
        // every icon, not just the missing ones.
        FileUtils.ObjToEncryptedJsonFile(newList, BundleUtils.GetBundleListPath());
        LoadSavedBundles();
        DownloadNewIcons();
    }

    #endregion

    #region Bundle downloading

    public void DownloadBundle(string name, BundleDonwloadCallbacks actions)
    {
        // On either refusal the method only logs and returns, without calling any of the caller's
        // callbacks.
        if (!BundleCanBeDownloaded(name))
        {
            Log.Info("This bundle can't be downloaded");
            return;
        }

        if (!actions.Valid())
        {
            Log.Err("One of actions is null");
            return;
        }
        // Progress is reset so the first Update reports 0 for this download.
        _actions = actions;
        _downloadProgress = 0f;
        var bundle = _availableBundles[name];
        StartCoroutine(StartDownload(bundle));
    }

    /// <summary>
    /// Fetches and saves the bundle's descriptor and then starts the file download. Unlike the list
    /// download, the status code is not checked here. A body that does not parse into a non-empty
    /// descriptor makes the code fall back to the backup host, just as a network error or timeout
    /// does.
    /// </summary>
    private IEnumerator StartDownload(BundleItem bundle)
    {
        _isDownloading = true;
        string descriptorUrl = NetworkUtils.GetBundleDescUrl("https://primary-cdn.example", bundle.name);

        var www = UnityWebRequest.Get(descriptorUrl);
        www.Send();

        float timePassed = 0f;
        bool timeOut = false;

        while (!www.isDone)
        {
            timePassed += Time.deltaTime;
            if (timePassed > DOWNLOAD_TIMEOUT)
            {
                timeOut = true;
                break;
            }
            yield return null;
        }

        // A parsed but empty descriptor counts as a failure, just like a network error.
        if (!www.isNetworkError && !timeOut)
        {
            var bundleDescDownloaded = www.downloadHandler.text;
            var bundleDesc = FileUtils.FromJson<BundleDescriptor>(bundleDescDownloaded);
            if (bundleDesc != null && !bundleDesc.IsEmpty())
            {
                BundleUtils.SaveBundleDescriptor(bundle.name, bundleDesc);
                www.Dispose();
                DownloadBundleFile(bundle);
                yield break;
            }
            Log.Err("Descriptor downloaded [server 1] but is corrupted");
        }
        www.Dispose();
        Log.Err("Descriptor download failed from [server 1]");

        //Second try
        descriptorUrl = NetworkUtils.GetBundleDescUrl("https://backup-cdn.example", bundle.name);
        timePassed = 0f;
        timeOut = false;
        www = UnityWebRequest.Get(descriptorUrl);
        www.Send();

        while (!www.isDone)
        {
            timePassed += Time.deltaTime;
            if (timePassed > DOWNLOAD_TIMEOUT)
            {
                timeOut = true;
                break;
            }
            yield return null;
        }

        // When the backup also fails, the download flag is cleared and the caller is told through
        // OnDownloadFailed.
        if (www.isNetworkError || timeOut)
        {
            Log.Err("Descriptor download failed from [server 2]");
            www.Dispose();
            _isDownloading = false;
            _actions.OnDownloadFailed();
            yield break;
        }

        var json = www.downloadHandler.text;
        www.Dispose();
        var bundleDesc2 = FileUtils.FromJson<BundleDescriptor>(json);
        if (bundleDesc2 != null && !bundleDesc2.IsEmpty())
        {
            BundleUtils.SaveBundleDescriptor(bundle.name, bundleDesc2);
            DownloadBundleFile(bundle);
            yield break;
        }

        Log.Err("Descriptor downloaded but is corrupted");
        _isDownloading = false;
        _actions.OnDownloadFailed();
    }

    /// <summary>
    /// Probes the primary URL with a HEAD request of up to 1 second, which blocks the calling
    /// thread. If the probe fails, the backup URL is used without probing. The WebClient then
    /// writes the file straight to the bundle path.
    /// </summary>
    private void DownloadBundleFile(BundleItem bundle)
    {
        var url = NetworkUtils.GetBundleUrl("https://primary-cdn.example", bundle.name);
        if (!IsUrlExist(url, 1000))
        {
            Log.Err("Can't download bundle from [server 1]");
            url = NetworkUtils.GetBundleUrl("https://backup-cdn.example", bundle.name);
        }

        _currentBundle = bundle.name;
        _client = new WebClient();
        _client.DownloadFileCompleted += DownloadFileCompleted;
        _client.DownloadProgressChanged += DownloadProgressCallback;

        var path = BundleUtils.GetBundlePath(bundle.name);
        _client.DownloadFileAsync(new Uri(url), path);
    }

    public bool BundleExistsAndValid(string bundle)
    {
        return BundleUtils.BundleExistsAndValid(bundle);
    }

    /// <summary>
    /// Only names present in the current catalogue can be downloaded.
    /// </summary>
    public bool BundleCanBeDownloaded(string bundle)
    {
        return _availableBundles.ContainsKey(bundle);
    }

    /// <summary>
    /// Sends a HEAD request. Any exception, such as a timeout, an error status or a failed name
    /// lookup, counts as not existing.
    /// </summary>
    public bool IsUrlExist(string url, int timeOutMs = 1000)
    {
        WebRequest request = WebRequest.Create(url);
        request.Method = "HEAD";
        request.Timeout = timeOutMs;

        try
        {
            WebResponse response = request.GetResponse();
            response.Close();
        }
        catch
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs the action only when it is non-null, so events with no subscribers are skipped.
    /// </summary>
    private void InvokeAction(Action a)
    {
        if (a != null)
        {
            a();
        }
    }

    private void InvokeAction<T>(Action<T> a, T param)
    {
        if (a != null)
        {
            a(param);
        }
    }

    /// <summary>
    /// Reports, in priority order: an error, then cancellation, then bundle validation. Only a
    /// bundle that passes validation raises OnBundleDownloaded. If no completion arguments were
    /// stored, it returns early and leaves _actions unchanged.
    /// </summary>
    private void CheckDownloadCompleted()
    {
        Log.Info("Download COMPLETED CALLBACK");
        _isDownloading = false;
        if (_downloadCompletedEvent == null)
        {
            return;
        }

        if (_downloadCompletedEvent.Error != null)
        {
            Debug.LogError(_downloadCompletedEvent.Error.Message);
            _actions.OnDownloadFailed();
        }
        else if (_downloadCompletedEvent.Cancelled)
        {
            _actions.OnDownloadCancelled();
            Log.Info("Download cancelled");
        }
        else if (BundleUtils.TryValidateBundle(_currentBundle))
        {
            InvokeAction(OnBundleDownloaded, _currentBundle);
            _actions.OnDownloadFinished();
        }
        else
        {
            //validation has failed or exception occured
            _actions.OnDownloadFailed();
        }
        // Cleared so that a finished download's callbacks cannot be called again.
        _actions = null;
    }

    public void CancelDownload()
    {
        // The client is cancelled, disposed and nulled; nulling it means Update does not dispose
        // it a second time.
        if (_client != null)
        {
            _client.CancelAsync();
            _client.Dispose();
            _client = null;
        }
    }
    #endregion

    #region Bundle loading

    /// <summary>
    /// On failure the loaded name becomes empty. On success the scene name comes from the first
    /// scene path, for example "Assets/Scenes/Forest.unity" gives "Forest", so the bundle must
    /// contain at least one scene.
    /// </summary>
    public void LoadBundle(string name)
    {
        _loadedBundle = BundleUtils.GetBundle(name);
        if (_loadedBundle == null)
        {
            LoadedBundleName = String.Empty;
            Log.Err("Can't load bundle [" + name + "]");
            return;
        }

        var paths = _loadedBundle.GetAllScenePaths();
        BundleSceneName = Path.GetFileNameWithoutExtension(paths[0]);
        LoadedBundleName = name;
        Log.Info("Bundle Manager: bundle: [" + name + "] , scene: [" + BundleSceneName + "]");
    }

    public void UnloadBundle()
    {
        if (_loadedBundle != null)
        {
            Log.Info("Unloading [" + LoadedBundleName + "] bundle");
            // Passing true also unloads objects already loaded from the bundle.
            _loadedBundle.Unload(true);
        }
        _loadedBundle = null;
        // All names are reset whether or not a bundle was loaded.
        _currentBundle = String.Empty;
        BundleSceneName = String.Empty;
        LoadedBundleName = string.Empty;
    }
    #endregion
    #region Donwload progress

    /// <summary>
    /// Only stores the result and sets the flag; Update does the reporting.
    /// </summary>
    private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
        Log.Info("COMPLETED");
        _downloadCompletedEvent = e;
        _downloadCompleted = true;
        _isDownloading = false;
    }

    private void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
    {
        // Converts a percentage to a fraction: 45 becomes 0.45.
        _downloadProgress = e.ProgressPercentage / 100f;
    }

    public bool BundleLoaded()
    {
        return _loadedBundle != null;
    }

    #endregion

    private void CheckForOldFiles()
    {
        int totalOldVersions = 6;
        // The loop runs for i from 1 to 5 and deletes v1 to v5; v6 is deleted only when a newer
        // list arrives.
        for (int i = 1; i < totalOldVersions; i++)
        {
            DeleteVersionFiles(i);
        }
    }

    private void DeleteVersionFiles(int version)
    {
        // For example, version 3 gives the subdirectory "v3".
        var versionSubdir = "v" + version;
        BundleUtils.DeleteBundlesSubdir(versionSubdir);
    }

    #region Icons
    /// <summary>
    /// Returns the catalogue entries whose icon file is not on disk yet.
    /// </summary>
    private List<BundleItem> GetMissingIcons()
    {
        var result = new List<BundleItem>();

        foreach (var bundleItem in _bundles)
        {
            var path = BundleUtils.GetBundleIconPath(bundleItem.name);
            if (!FileUtils.FileExists(path))
            {
                result.Add(bundleItem);
            }
        }
        return result;
    }

    private void DownloadMissingIcons()
    {
        _imagesToDownload = GetMissingIcons();
        // Any running worker is stopped before a new one starts, so only one worker runs at a
        // time.
        StopIconDownload();
        StartIconDownload();
    }

    private void DownloadNewIcons()
    {
        _imagesToDownload = _bundles;
        StopIconDownload();
        StartIconDownload();
    }

    private void StartIconDownload()
    {
        _imageDownloadWorker = IconDownloadWorker();
        StartCoroutine(_imageDownloadWorker);
    }

    private void StopIconDownload()
    {
        // StartCoroutine runs the worker up to its first yield immediately, so the flag is already
        // true once StartIconDownload returns.
        if (_isImageWorkerOn)
        {
            StopCoroutine(_imageDownloadWorker);
            _isImageWorkerOn = false;
        }
    }

    /// <summary>
    /// Loads and saves icons with names from _imagesToDownload list
    /// If first try is not successfull uses second server
    /// </summary>
    private IEnumerator IconDownloadWorker()
    {
        _isImageWorkerOn = true;

        // Icons are fetched one at a time; each download finishes, on both hosts if needed, before
        // the next starts.
        foreach (var bundle in _imagesToDownload)
        {
            string iconPath = BundleUtils.GetBundleIconPath(bundle.name);
            string url = NetworkUtils.GetBundleIconUrl("https://primary-cdn.example", bundle.name);
            var cd = new CoroutineWithData(this,
                NetworkUtils.DownloadImage(url, iconPath));
            Log.InfoF("Loading icon url: {0}", url);
            yield return cd.coroutine;
            // The image coroutine's result is read as a bool success flag.
            bool success = (bool)cd.result;
            if (success)
            {
                InvokeAction(OnIconDownloaded, bundle.name);
            }
            else
            {
                //Load 2
                url = NetworkUtils.GetBundleIconUrl("https://backup-cdn.example", bundle.name);

                cd = new CoroutineWithData(this,
                    NetworkUtils.DownloadImage(url, iconPath));

                yield return cd.coroutine;
                success = (bool)cd.result;
                if (success)
                {
                    InvokeAction(OnIconDownloaded, bundle.name);
                }
                else
                {
                    // An icon that fails on both hosts is skipped, and the worker moves on to the
                    // next bundle.
                    Log.Err("Failed to download bundle icon from both servers");
                }
            }
        }

        // Reached only when the whole list is done; a stopped worker has its flag cleared by
        // StopIconDownload instead.
        _isImageWorkerOn = false;
    }

    #region On Handlers
    private void IconDownloaded(string bundle)
    {

    }
    #endregion

    #endregion

}
