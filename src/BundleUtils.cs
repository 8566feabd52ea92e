/*
 * Maps bundle names to files under the app's persistent data folder, in one subfolder per bundles
 * version, and reads the JSON descriptor kept beside each bundle. A bundle counts as usable only
 * after TryValidateBundle has matched the file's MD5 against its descriptor and saved the
 * descriptor with DownloadedCompletely set; BundleExistsAndValid and GetBundle both rely on that
 * flag. NetworkUtils supplies server URLs that use the same name/name.ext layout, and purchase
 * state is stored as integer flags through RpgDataUtils.
 */
using Velnotia;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityLogger;

public class BundleUtils
{
    public const string BUNDLE_EXT = ".bundle";
    public const string BUNDLE_DESC_EXT = ".desc";
    public const string BUNDLE_ICON_EXT = ".icon";
    public const string BUNDLE_LIST_FILE = "list.json";
    public const string SEPARATOR = "/";

    /// <summary>
    /// Unversioned root: persistentDataPath plus /Bundles, with backslashes turned into forward
    /// slashes. DeleteBundlesSubdir and CreateBundlesSubdir build their paths from it.
    /// </summary>
    private static string _bundlesDir;
    private static string _bundlesDirWithVersion;

    private const bool DEBUG_ON = true;

    static UnityLogger.ILog Log = UnityLogger.LogManager.GetLogger("BundleUtils");

    static BundleUtils()
    {
        var bundlePath = Application.persistentDataPath + "/Bundles";
        bundlePath = bundlePath.Replace("\\", "/");
        FileUtils.CreateDirIfNotExists(bundlePath);
        
        _bundlesDir = bundlePath;
        _bundlesDirWithVersion = bundlePath;

        // The version is read once, when the class initializes, e.g. .../Bundles/v2 for version 2.
        // Later changes to RpgData.BundlesVersion do not move any per-bundle path.
        _bundlesDirWithVersion += "/v" + RpgData.BundlesVersion;

        FileUtils.CreateDirIfNotExists(_bundlesDirWithVersion);

        Log.Info("Bundles path: " + _bundlesDir);
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////

    public static bool BundleExists(string bundle)
    {
        var bundlePath = GetBundlePath(bundle);
        var descPath = GetBundleDescriptorPath(bundle);
        // Needs both the .bundle file and the .desc file. It says nothing about whether the
        // download completed.
        return File.Exists(bundlePath) && File.Exists(descPath);
    }

    public static bool BundleExistsAndValid(string bundle)
    {
        // This is read before the existence check, but GetBundleDesc returns null when the
        // descriptor is missing, so a missing bundle still gives false.
        var desc = GetBundleDesc(bundle);
        
        return BundleExists(bundle)
            && desc != null
            && desc.DownloadedCompletely;
    }

    /// <summary>
    /// Returns null for a missing file, a null parse result, or a descriptor whose IsEmpty reports
    /// true. Parse exceptions from JsonFileToObject are not caught here.
    /// </summary>
    public static BundleDescriptor GetBundleDesc(string bundleName)
    {
        var descPath = GetBundleDescriptorPath(bundleName);
        
        if (!File.Exists(descPath))
        {
            return null;
        }

        var desc = FileUtils.JsonFileToObject<BundleDescriptor>(descPath);
        
        if (desc == null || desc.IsEmpty())
        {
            return null;
        }

        return desc;
    }

    public static void SaveBundleDescriptor(string bundle, BundleDescriptor decsriptor)
    {
        var descPath = GetBundleDescriptorPath(bundle);
        FileUtils.ObjToJsonFile(decsriptor, descPath);
    }

    public static string GetBundlePath(string bundle)
    {
        // Each bundle has its own folder holding name.bundle, name.desc and name.icon; for bundle
        // forest at version 2 this gives .../Bundles/v2/forest/forest.bundle.
        return _bundlesDirWithVersion + SEPARATOR + bundle + SEPARATOR + bundle + BundleUtils.BUNDLE_EXT;
    }

    public static string GetBundleDescriptorPath(string bundle)
    {
        return _bundlesDirWithVersion + SEPARATOR + bundle + SEPARATOR + bundle + BUNDLE_DESC_EXT;
    }

    public static string GetBundleIconPath(string bundle)
    {
        return _bundlesDirWithVersion + SEPARATOR + bundle + SEPARATOR + bundle + BUNDLE_ICON_EXT;
    }
    
    public static string GetBundleDir(string bundle)
    {
        return _bundlesDirWithVersion + SEPARATOR + bundle;
    }

    public static string GetBundleListPath()
    {
        return _bundlesDirWithVersion + SEPARATOR + BUNDLE_LIST_FILE;
    }

    public static AssetBundle GetBundle(string bundle)
    {
        string bundlePath = GetBundlePath(bundle);
        if (!File.Exists(bundlePath))
        {
            return null;
        }

        var desc = GetBundleDesc(bundle);
        
        if (desc == null || desc.IsEmpty() || !desc.DownloadedCompletely)
        {
            return null;
        }

        return AssetBundle.LoadFromFile(bundlePath);
    }

    public static bool TryValidateBundle(string bundle)
    {
        string bundlePath = GetBundlePath(bundle);

        var desc = GetBundleDesc(bundle);

        if (desc == null)
        {
            Log.Err("BudnleUtils: no descriptor found to validate");
            return false;
        }

        // GetMD5HashFromFile returns lowercase hex, so the stored hash is lowercased before
        // comparing. A mismatch returns false and leaves the descriptor unchanged.
        var hash = FileUtils.GetMD5HashFromFile(bundlePath);
        if (!hash.Equals(desc.Md5Hash.ToLower()))
        {
            return false;
        }

        // Saving this flag is what makes BundleExistsAndValid and GetBundle accept the bundle
        // afterwards.
        desc.DownloadedCompletely = true;
        SaveBundleDescriptor(bundle, desc);

        return true;
    }

    public static void Deletebundle(string bundle)
    {
        var bundlePath = GetBundlePath(bundle);
        // Removes only the .bundle file. The descriptor and icon stay, so BundleExists turns false
        // while GetBundleDesc still returns the old descriptor.
        File.Delete(bundlePath);
    }
    
    public static void DeleteAllBundleData(string bundle)
    {
        var dirPath = GetBundleDir(bundle);
        FileUtils.DeleteDirIfExists(dirPath);
    }

    public static string GetRelativeBundleUrl(BundleItem item)
    {
        return NetworkUtils.GetRelativeBundleUrl(item.name);
    }

    public static string GetRelativeBundleDescriptorUrl(BundleItem item)
    {
        return NetworkUtils.GetRelativeBundleDescUrl(item.name);
    }

    public static string GetRelativeBundleIconUrl(BundleItem item)
    {
        return NetworkUtils.GetRelativeBundleIconUrl(item.name);
    }

    /// <summary>
    /// The path is relative to the unversioned root, so passing v1 removes the whole folder for
    /// bundles version 1.
    /// </summary>
    public static void DeleteBundlesSubdir(string path)
    {
        var subdirPath = _bundlesDir + SEPARATOR + path;
        FileUtils.DeleteDirIfExists(subdirPath);
    }
    
    public static void CreateBundlesSubdir()
    {
        // Reads the version at call time, unlike the paths fixed in the static constructor.
        var versionDir = "v" + RpgData.BundlesVersion;
        var subdirPath = _bundlesDir + SEPARATOR + versionDir;
        FileUtils.CreateDirIfNotExists(subdirPath);
    }

    #region bundle purchased
    public static bool IsBundlePurchased(string bundleName)
    {
        // The key is bundle_purchased_ plus the name; 1 means purchased, and the default 0 covers
        // bundles never bought.
        return RpgDataUtils.GetInt("bundle_purchased_" + bundleName, 0) == 1;
    }

    public static void PurchaseBundle(string bundleName)
    {
        RpgDataUtils.SetInt("bundle_purchased_" + bundleName, 1);
    }
    #endregion bundle_purchased
}
