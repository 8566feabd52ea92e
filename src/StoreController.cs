/*
 * Runs the store screen: a set of tabs, each with canvas content and world objects, the selected
 * StoreItem, the buy and use buttons, the price label and the coin counter. StoreButton presses
 * reach SetCurrentItem through the static Instance. The buy button calls PurchaseCurrentItem,
 * which asks the item to purchase itself, refreshes coins, uses the item and shows a notification
 * through StoreNotificationController. The coin text follows RpgData.OnBalanceChanged while the
 * store is enabled. Instance is set in Awake, so it must run before any StoreButton is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Controller for the whole store
/// </summary>
public class StoreController : MonoBehaviour {

    /// <summary>
    /// Assigned in every Awake and never cleared, so it refers to the last store that awoke.
    /// </summary>
    public static StoreController Instance;

    public StoreTab[] tabs;

    public Button BuyBtn;
    public Button UseBtb;
    public Text priceLabel;
    public GameObject priceObj;
    public Text coinsAmount;

    public Text description;
    public Text moreDescription;

    private StoreItem _currentItem;

    private int _currentTabIndex = 0;
    private StoreNotificationController _notif;
    
    /// <summary>
    /// On the tab with this index, COINS items show a dollar price; other tabs show the raw price
    /// number.
    /// </summary>
    private const int MONEY_INDEX = 2;
    

    void Awake()
    {
        Instance = this;
        _notif = GetComponent<StoreNotificationController>();
        // All tabs are switched off first; ActivateTab(0) then turns tab 0 back on. At least one
        // tab must exist, or tabs[0] throws.
        for (int i = 0; i < tabs.Length; i++)
        {
            SetTabState(i, false);
        }
        ActivateTab(0);
    }


    void Start()
    {
        UseBtb.gameObject.SetActive( false );

        UpdateCoins();
    }


    private void OnEnable()
    {
        BuyBtn.onClick.AddListener(PurchaseCurrentItem);
        UseBtb.onClick.AddListener(UseCurrentItem);
        // Subscribed only while enabled and removed in OnDisable, together with the button
        // listeners, so a disabled store receives no balance updates.
        RpgData.OnBalanceChanged += UpdateCoins;
        // Refreshing here shows balance changes that happened while the store was disabled.
        UpdateCoins();
    }

    private void OnDisable()
    {
        BuyBtn.onClick.RemoveListener(PurchaseCurrentItem);
        UseBtb.onClick.RemoveListener(UseCurrentItem);
        RpgData.OnBalanceChanged -= UpdateCoins;
    }

    private void SetBuyGroupState(bool state)
    {
        BuyBtn.gameObject.SetActive( state );
        priceLabel.gameObject.SetActive( state );
        priceObj.SetActive( state );
    }

    private void SetUseGroupState(bool state)
    {
        UseBtb.gameObject.SetActive( state );
    }

    public void UpdateCoins()
    {
        coinsAmount.text = RpgData.CoinsAmount.ToString();
    }

    /// <summary>
    /// Expects a non-null item. Purchased items show the use button and unpurchased ones show buy.
    /// Items with singleUse false never get their flag written, so they always show buy.
    /// </summary>
    public void SetCurrentItem(StoreItem item)
    {
        this._currentItem = item;

        bool isPurchased = item.IsPurchased();
        SetBuyGroupState( !isPurchased );
        SetUseGroupState( isPurchased );

        SetCurrentPrice();
        SetDescription(item.description);
        SetMoreDescription(item.additionalDescription);
    }

    /// <summary>
    /// Reads _currentItem and _currentTabIndex, so SetCurrentItem must store the item before
    /// calling it.
    /// </summary>
    private void SetCurrentPrice()
    {
        string str = string.Empty;
        if (_currentTabIndex == MONEY_INDEX)
        {
            if (_currentItem.type == Collectible.CollectibleType.COINS)
            {
                str = "$ ";
                // Price is in cents here: 199 gives dollar 1 and cents 99, shown as "$ 1.99"; 5
                // gives "$ 0.05". A non-COINS item on this tab gets an empty label.
                int dollar = _currentItem.price / 100;
                int cents = _currentItem.price % 100;
                str += dollar + "." + cents.ToString("00");
            }
        }
        else
        {
            // On other tabs the price is printed as is, e.g. 250 becomes "250".
            str = _currentItem.price.ToString();
        }
        priceLabel.text = str;
    }

    private void SetDescription(string desc)
    {
        description.text = desc;
    }

    private void SetMoreDescription(string text)
    {
        moreDescription.text = text;
    }

    /// <summary>
    /// Must follow SetCurrentItem. Any false result from Purchase leads to the same "Not enough
    /// coins" message, whichever check in CanBePurchased failed. A successful purchase also uses
    /// the item at once.
    /// </summary>
    public void PurchaseCurrentItem()
    {
        bool purchased = _currentItem.Purchase();      

        if( purchased )
        {
            // Only single-use items switch to the use button; repeatable ones keep buy visible for
            // another purchase.
            if( _currentItem.singleUse )
            {
                SetBuyGroupState( false );
                SetUseGroupState( true );
            }

            UpdateCoins();

            UseCurrentItem();

            _notif.ShowNotification("Item bought");
        }
        else
        {
            _notif.ShowNotification("Not enough coins");
        }
    }

    public void UseCurrentItem()
    {
        _currentItem.UseItem();
    }


    /// <summary>
    /// Hides the old tab before showing the new one, then clears both description texts and hides
    /// the buy and use groups, so an item has to be picked again.
    /// </summary>
    public void ActivateTab( int index )
    {
        SetTabState(_currentTabIndex, false );
        _currentTabIndex = index;
        SetTabState( _currentTabIndex, true );
        SetDescription( string.Empty );
        SetMoreDescription( string.Empty );

        SetBuyGroupState( false );
        SetUseGroupState( false );
    }

    /// <summary>
    /// Every world object of the tab is switched off whatever the state; only initialObject follows
    /// state, so an opened tab shows just its initial object until EnableTabObj is called.
    /// </summary>
    private void SetTabState(int index, bool state)
    {
        StoreTab tab = tabs[index];
        tab.tabCanvasContent.gameObject.SetActive( state );
        foreach (var worldObj in tab.tabWorldContent)
        {
            worldObj.SetActive(false);
        }
        if( tab.initialObject != null )
        {
            tab.initialObject.SetActive(state);
        }
    }

    public void EnableTabObj(int index)
    {
        // The index refers to a world object of the currently active tab.
        tabs[_currentTabIndex].EnableObject( index );
    }

    /// <summary>
    /// Serializable so each tab's objects can be set in the inspector as elements of the tabs
    /// array.
    /// </summary>
    [Serializable]
    public class StoreTab
    {
        public GameObject tabCanvasContent;
        public GameObject[] tabWorldContent;
        public GameObject initialObject;

        /// <summary>
        /// Index of the world object last shown; it starts at 0, so the first EnableObject hides
        /// element 0, which SetTabState has already hidden.
        /// </summary>
        private int _currentIndex;

        /// <summary>
        /// The index must lie within tabWorldContent. The initial object and the previously shown
        /// object are hidden before the new one is shown, so at most one of them is visible.
        /// </summary>
        public void EnableObject( int index )
        {
            if (initialObject != null)
            {
                initialObject.SetActive(false);
            }

            tabWorldContent[_currentIndex].SetActive(false);
            _currentIndex = index;
            tabWorldContent[_currentIndex].SetActive(true);
        }
    }
}
