/*
 * Holds the four callbacks a caller passes to AssetBundleManager.DownloadBundle: progress as a
 * fraction from 0 to 1, finished, cancelled and failed.
 */
using System;

public class BundleDonwloadCallbacks
{
    public Action<float> OnUpdateProgress;
    public Action OnDownloadFinished;
    public Action OnDownloadCancelled;
    public Action OnDownloadFailed;

    public BundleDonwloadCallbacks(Action<float> progress, Action finished, Action cancelled, Action failed )
    {
        OnUpdateProgress = progress;
        OnDownloadFinished = finished;
        OnDownloadCancelled = cancelled;
        OnDownloadFailed = failed;
    }

    /// <summary>
    /// A download is refused unless all four are set, so the manager can call them without null
    /// checks.
    /// </summary>
    public bool Valid()
    {
        return OnUpdateProgress != null && OnDownloadFinished != null && OnDownloadCancelled != null &&
               OnDownloadFailed != null;
    }
}
