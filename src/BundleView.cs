/*
 * Drives one bundle entry in the UI. Start fills in the description, price label and icon from
 * inspector fields, then ShowActiveButton leaves exactly one of the download, play and buy buttons
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

public class BundleView : MonoBehaviour
{
    public string bundleName;
    public int price;

    public string desc;

    public bool isStatic;

    public Sprite iconSpite;

    public Image icon;

    public Text sceneDesc;

    public Button downloadButton;
    public Button playButton;
    public Button buyButton;

    void Start()
    {
        sceneDesc.text = desc;

        if (price > 0)
        {
            // The price goes into the buy button's child Text; a bundle with price 0 never shows
            // the buy button.
            buyButton.GetComponentInChildren<Text>().text = price.ToString();
        }

        if (iconSpite != null)
        {
            icon.sprite = iconSpite;
        }

        ShowActiveButton();
    }

    void ShowDownloadbutton()
    {
        downloadButton.gameObject.SetActive(true);
        playButton.gameObject.SetActive(false);
        buyButton.gameObject.SetActive(false);
    }

    void ShowPlayButton()
    {
        downloadButton.gameObject.SetActive(false);
        playButton.gameObject.SetActive(true);
        buyButton.gameObject.SetActive(false);
    }

    void ShowBuyButton()
    {
        downloadButton.gameObject.SetActive(false);
        playButton.gameObject.SetActive(false);
        buyButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// The order decides the button: static bundles always get play; a priced bundle that is
    /// neither bought nor covered by the season pass gets buy; otherwise play needs a downloaded
    /// bundle with a confirmed MD5, and anything else gets download.
    /// </summary>
    public void ShowActiveButton()
    {
        if (isStatic)
        {
            ShowPlayButton();
            return;
        }

        if (price > 0 
            && BundleUtils.IsBundlePurchased(bundleName) == false
            && RpgData.PurchasedSeasonPass == false)
        {
            ShowBuyButton();
            return;
        }

        if (BundleUtils.BundleExistsAndValid(bundleName))
        {
            ShowPlayButton();
        }
        else
        {
            ShowDownloadbutton();
        }
    }
}
