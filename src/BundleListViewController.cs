/*
 * Builds the scrollable list of playable scenes: views cloned from built-in scene prefabs, plus
 * one view per catalogue bundle, leaving out any entry named after the active scene. It subscribes
 * to AssetBundleManager's static events to rebuild the bundle views when the catalogue changes, to
 * set an icon when it arrives and to refresh buttons after a bundle download. Button listeners
 * check player level, season pass and coin balance before playing, downloading or buying, and show
 * a localized info window when an action is refused.
 */
using Velnotia;
using Velnotia.Config;
using Velnotia.SimEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BundleListViewController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the most recently awoken controller is the one stored.
    /// </summary>
    public static BundleListViewController I;
    #region Events
    public Action OnShowList;
    public Action OnHideList;
    #endregion

    public GameObject window;
    public Scrollbar scrollBar;
    public GameObject viewPrefab;
    public RectTransform listContent;

    public GameObject[] staticScenes;
    public GameObject infoWidnow;
    public I2.Loc.Localize infoWidnowtext;
    public GameObject shopButton;

    private readonly List<BundleView> _sceneViews = new List<BundleView>();
    private readonly List<BundleView> _bundleViews = new List<BundleView>();

    void Awake()
    {
        I = this;
    }

    void Start()
    {
        LoadSceneViews();
        // Scene views are created first, and SetParent adds each child as the last sibling, so
        // built-in scenes are listed above bundles.
        LoadExistingBundleViews();
    }

    #region On Enable-Disable

    void OnEnable()
    {
        AssetBundleManager.OnIconDownloaded += OnIconDownloaded;
        AssetBundleManager.OnBundleListUpdated += UpdateBundleList;
        AssetBundleManager.OnBundleDownloaded += UpdateBundleView;
    }

    void OnDisable()
    {
        AssetBundleManager.OnIconDownloaded -= OnIconDownloaded;
        AssetBundleManager.OnBundleListUpdated -= UpdateBundleList;
        AssetBundleManager.OnBundleDownloaded -= UpdateBundleView;
    }
    #endregion
    private void LoadExistingBundleViews()
    {
        // Needs AssetBundleManager.Instance to exist already when this runs.
        var bundles = AssetBundleManager.Instance.Bundles;
        var activeScene = CurrentSceneName;
        foreach (var bundle in bundles)
        {
            // A bundle named after the active scene gets no view, so the player cannot choose the
            // bundle they are already in.
            if (activeScene == bundle.name)
                continue;

            var view = CreateBundleView(bundle);
            _bundleViews.Add(view);
        }
        scrollBar.value = 0;
    }

    /// <summary>
    /// Copies the entry's fields into a new view. A stored icon is applied if it exists; otherwise
    /// the prefab's icon stays until OnIconDownloaded replaces it.
    /// </summary>
    private BundleView CreateBundleView(BundleItem bundle)
    {
        var viewGO = Instantiate(viewPrefab);
        var view = viewGO.GetComponent<BundleView>();
        var viewRect = viewGO.GetComponent<RectTransform>();

        view.bundleName = bundle.name;
        view.name = bundle.name;
        view.desc = bundle.descName;
        view.price = bundle.price;

        var iconPath = BundleUtils.GetBundleIconPath(bundle.name);
        if (FileUtils.FileExists(iconPath))
        {
            var sprite = Utils.GetSprite(iconPath);
            if (sprite != null)
            {
                view.icon.sprite = sprite;
            }
        }

        viewRect.SetParent(listContent);
        // SetParent keeps the world transform by default, which can change the local scale under a
        // scaled canvas, so the scale is reset to one.
        viewRect.transform.localScale = Vector3.one;

        SetBundleButtonActions(view);
        return view;
    }

    /// <summary>
    /// Only bundle views are destroyed; the built-in scene views are created once and kept.
    /// </summary>
    private void ClearBundleViews()
    {
        foreach (var view in _bundleViews)
        {
            Destroy(view.gameObject);
        }
        _bundleViews.Clear();
    }

    private void LoadSceneViews()
    {
        var activeScene = CurrentSceneName;

        for (int i = 0; i < staticScenes.Length; i++)
        {

            // The check reads the prefab's BundleView before cloning, so a skipped scene is never
            // instantiated.
            if (staticScenes[i].GetComponent<BundleView>().bundleName == activeScene)
                continue;

            var viewGO = Instantiate(staticScenes[i]);
            var view = viewGO.GetComponent<BundleView>();
            var viewRect = viewGO.GetComponent<RectTransform>();
            view.isStatic = true;

            viewRect.SetParent(listContent);
            viewRect.transform.localScale = Vector3.one;

            _sceneViews.Add(view);

            SetSceneButtonActions(view);
        }
    }

    private string CurrentSceneName
    {
        get
        {
            return SceneManager.GetActiveScene().name;
        }
    }

    /// <summary>
    /// A full rebuild; the old views' button listeners go away with their destroyed objects.
    /// </summary>
    private void UpdateBundleList()
    {
        Debug.Log("Updating view for bundle list");
        ClearBundleViews();
        LoadExistingBundleViews();
    }

    private void OnIconDownloaded(string bundleName)
    {
        // Uses the first view with a matching name. A bundle skipped because it is the active
        // scene has no view, so its icon arrival logs the not-found error.
        var bundleView = _bundleViews.FirstOrDefault(t => t.bundleName == bundleName);
        if (bundleView != null)
        {
            var iconPath = BundleUtils.GetBundleIconPath(bundleName);
            if (FileUtils.FileExists(iconPath))
            {
                var sprite = Utils.GetSprite(iconPath);
                if (sprite != null)
                {
                    bundleView.icon.sprite = sprite;
                }
                else
                {
                    Debug.LogError("Sprite is null");
                }
            }
            else
            {
                Debug.LogError("File [" + iconPath + "] doesn't exist");
            }
        }
        else
        {
            Debug.LogError("View for [" + bundleName + "] not found");
        }
    }

    private void UpdateBundleView(string bundleName)
    {
        // A bundle without a view, such as the active scene's, is ignored here without logging.
        BundleView bundleView = _bundleViews.FirstOrDefault(t => t.bundleName == bundleName);
        if (bundleView != null)
        {
            bundleView.ShowActiveButton();
        }
    }

    public void UpdateButtonStates()
    {
        foreach (var view in _bundleViews)
        {
            view.ShowActiveButton();
        }
    }

    private void SetSceneButtonActions(BundleView view)
    {
        view.playButton.onClick.AddListener(() =>
        {
            // A built-in scene button loads the scene by its name, with no level or purchase
            // check.
            LoadingSceneController.LoadScene(view.bundleName);
        });
    }

    private void SetBundleButtonActions(BundleView view)
    {
        view.playButton.onClick.AddListener(() =>
        {

            // Play is refused when the player is below the minimum DLC level and has no season
            // pass.
            if (RpgPlayerController.Instance.RPGSYS.CurrentLevel < GameConfig.MinDlcLevel && !RpgData.PurchasedSeasonPass)
            {
                ShowWindow("NeedHigherLevelKey");
                return;
            }

            // A bundle that is missing or fails the validity check is not loaded; the view's
            // buttons are refreshed instead.
            if (BundleUtils.BundleExistsAndValid(view.bundleName))
            {
                LoadingSceneController.LoadBundle(view.bundleName);
            }
            else
            {
                view.ShowActiveButton();
            }
        });

        view.downloadButton.onClick.AddListener(() =>
        {
            // The same level check as Play, but this one also allows for no player being present.
            if (RpgPlayerController.Instance != null && RpgPlayerController.Instance.RPGSYS.CurrentLevel < GameConfig.MinDlcLevel && !RpgData.PurchasedSeasonPass)
            {
                ShowWindow("NeedHigherLevelKey");
                return;
            }
            LoadSceneUI.Instance.OpenWindowForbundle(view.bundleName);
        });

        view.buyButton.onClick.AddListener(() =>
        {
            // Season pass owners are not charged; the view is only refreshed.
            if (RpgData.PurchasedSeasonPass)
            {
                view.ShowActiveButton();
                return;
            }

            if (RpgPlayerController.Instance != null && RpgPlayerController.Instance.RPGSYS.CurrentLevel < GameConfig.MinDlcLevel)
            {
                ShowWindow("NeedHigherLevelKey");
                return;
            }

            // The comparison is inclusive: with a price of 500, a balance of 500 pays and buys,
            // while 499 shows the not-enough-coins window with the shop button.
            if (RpgData.CoinsAmount >= view.price)
            {
                RpgData.ReduceCoins(view.price);
                BundleUtils.PurchaseBundle(view.bundleName);
                view.ShowActiveButton();

            }
            else
                ShowWindow("NotEnoughCoinsKey", true);
        });

    }

    public void ShowSceneList()
    {
        window.SetActive(true);
        if (OnShowList != null)
        {
            OnShowList();
        }
    }

    public void HideSceneList()
    {
        window.SetActive(false);
        if (OnHideList != null)
        {
            OnHideList();
        }
    }

    /// <summary>
    /// Sets the localization term for the message; the shop button appears only when showShop is
    /// true, which only the coin shortage passes.
    /// </summary>
    void ShowWindow(string key, bool showShop = false)
    {
        this.infoWidnow.SetActive(true);
        this.infoWidnowtext.SetTerm(key);
        this.shopButton.gameObject.SetActive(showShop);
    }
}
