/*
 * Runs the load window for one bundle. OpenWindowForbundle records the name and shows the play,
 * download or error state based on AssetBundleManager. StartDownload hands the manager four
 * callbacks, which move the window through its progress, finished, cancelled and failed states. A
 * finished download that checks out valid goes straight to LoadingSceneController.LoadBundle, the
 * same call the play button makes.
 */
using UnityEngine;
using UnityEngine.UI;
using Velnotia;
using UnityLogger;

public class LoadSceneUI : MonoBehaviour
{
    public static LoadSceneUI Instance;

    private string _dir;

    public GameObject BundleLoadWindow;

    public ProgressBarGradient progressSlider;

    public GameObject downloadBtn;
    public GameObject playBtn;
    public GameObject cancelBtn;
    public GameObject errorMsg;

    private string _bundleName = string.Empty;
    
    private void Awake()
    {
        // Whichever component wakes last becomes the shared Instance.
        Instance = this;
    }

    public void CloseWindow()
    {
        // Only cancels the running download through the manager; hiding the window is done by
        // HideLoadWindow.
        AssetBundleManager.Instance.CancelDownload();
    }

    public void OpenWindowForbundle(string bundle)
    {
        // StartDownload and PlayBtn later read this same name.
        _bundleName = bundle;
        BundleLoadWindow.SetActive(true);
        OpenWindow();
    }

    public void HideLoadWindow()
    {
        BundleLoadWindow.SetActive(false);
    }

    void OpenWindow()
    {
        var instance = AssetBundleManager.Instance;

        // Progress is reset on every open, so a previous download's value is not shown.
        progressSlider.SetProgress(0f);

        if (instance.BundleExistsAndValid(_bundleName))
        {
            progressSlider.gameObject.SetActive(false);
            downloadBtn.SetActive(false);
            playBtn.SetActive(true);
            cancelBtn.SetActive(false);
            errorMsg.SetActive(false);
        }
        else if (instance.BundleCanBeDownloaded(_bundleName))
        {
            progressSlider.gameObject.SetActive(false);
            downloadBtn.SetActive(true);
            playBtn.SetActive(false);
            cancelBtn.SetActive(false);
            errorMsg.SetActive(false);
        }
        else
        {
            progressSlider.gameObject.SetActive(false);
            downloadBtn.SetActive(false);
            playBtn.SetActive(false);
            cancelBtn.SetActive(false);
            errorMsg.SetActive(true);
        }
    }

    void UpdateProgress(float progress)
    {
        progressSlider.SetProgress(progress);
    }

    public void CancelDownload()
    {
        AssetBundleManager.Instance.CancelDownload();
    }

    void DonwloadFinished()
    {
        var instance = AssetBundleManager.Instance;

        // Validity is checked again here, so a completed transfer that fails the check ends in the
        // error state instead of loading.
        if (instance.BundleExistsAndValid(_bundleName))
        {
            progressSlider.gameObject.SetActive(false);
            downloadBtn.SetActive(false);
            LoadingSceneController.LoadBundle(_bundleName);
            cancelBtn.SetActive(false);
            errorMsg.SetActive(false);
        }
        else
        {
            progressSlider.gameObject.SetActive(false);
            downloadBtn.SetActive(false);
            playBtn.SetActive(false);
            cancelBtn.SetActive(false);
            errorMsg.SetActive(true);
        }
    }

    void DonwloadCancelled()
    {
        Debug.Log("Download cancelled");

        progressSlider.gameObject.SetActive(false);
        // Cancelling brings back the download button so the user can start again.
        downloadBtn.SetActive(true);
        playBtn.SetActive(false);
        cancelBtn.SetActive(false);
        errorMsg.SetActive(false);
    }

    void DownloadFailed()
    {
        Debug.Log("Download failed");

        progressSlider.gameObject.SetActive(false);
        downloadBtn.SetActive(false);
        playBtn.SetActive(false);
        cancelBtn.SetActive(false);
        errorMsg.SetActive(true);
    }

    public void StartDownload()
    {
        // Switches to the in-progress state before the request starts: progress bar and cancel
        // button shown, all other buttons hidden.
        downloadBtn.SetActive(false);
        progressSlider.gameObject.SetActive(true);
        cancelBtn.SetActive(true);
        playBtn.SetActive(false);
        errorMsg.SetActive(false);

        // Passes the progress, finished, cancelled and failed handlers to BundleDonwloadCallbacks,
        // in that order.
        BundleDonwloadCallbacks callbacks = new BundleDonwloadCallbacks(
            UpdateProgress,
            DonwloadFinished,
            DonwloadCancelled,
            DownloadFailed
        );

        AssetBundleManager.Instance.DownloadBundle(_bundleName, callbacks);
    }

    public void PlayBtn()
    {
        LoadingSceneController.LoadBundle(_bundleName);
    }
}
