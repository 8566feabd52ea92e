/*
 * Keeps one purchasable home element per inspector field, gathers them into a list at Start and
 * puts each into its saved state: built, under construction with its timer resumed, or not yet
 * bought. A trigger elsewhere sets CurrentModelObject, which picks the matching element. The UI
 * then calls ShowInfoCurrentObject, PreviewCurrentObject, ClosePreview, BuyCurrentObject or
 * CancelTimer on that element. Buying checks and spends coins through RpgData and starts
 * construction, and a HomeElementTimer, when assigned, calls Activate back once its end time
 * passes. The two lock-wall types work the other way round: finishing them hides the wall model
 * instead of showing it.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public class BuyableObjectsController : MonoBehaviour
{
    /// <summary>
    /// Inspector record for one purchasable element; price is compared with RpgData.CoinsAmount and
    /// timeToConstruct is handed to RpgData.BuildHomeElement. trigger, constructionTimer and
    /// previewCamera may be left empty and are null-checked where used, except that lock-wall
    /// entries need trigger set.
    /// </summary>
    [Serializable]
    public class ElementToBuy
    {
        public Velnotia.HomeItemType homeItemType;

        public int price;

        public int timeToConstruct;

        public string descriptionKey;

        public string nameKey;

        public Sprite photo;

        public GameObject model;

        [CanBeNull] public GameObject trigger;

        [CanBeNull] public GameObject constructionTimer;

        [CanBeNull] public GameObject previewCamera;
    }

    /// <summary>
    /// Set in Awake, so other scripts can reach the controller through it from their Start or
    /// later.
    /// </summary>
    public static BuyableObjectsController Instance;

    public ElementToBuy skeleton;

    public ElementToBuy laguna;

    public ElementToBuy statueOfMasterChee;

    public ElementToBuy decoration1;

    public ElementToBuy decoration2;

    public ElementToBuy decoration3;

    public ElementToBuy decoration4;

    public ElementToBuy magicTree;

    public ElementToBuy LockWallToBeach;

    public ElementToBuy rock;

    public ElementToBuy house2;

    public ElementToBuy boat;

    public ElementToBuy chickens;

    public ElementToBuy trailer;

    public ElementToBuy decoration5;

    public ElementToBuy goldenFish;

    //ISLAND
    public ElementToBuy LockWallToTheIsland;

    public ElementToBuy Totem1;

    public ElementToBuy Totem2;

    public ElementToBuy Totem3;

    public ElementToBuy rockIsland;

    public ElementToBuy fishNet;

    //2_floor
    public ElementToBuy BridgeSecondFloor;

    /// <summary>
    /// Element chosen by the last non-null model passed to CurrentModelObject; setting null leaves
    /// it unchanged, so buy and preview calls still target the previous element.
    /// </summary>
    private ElementToBuy _currentElementToBuy;

    private GameObject _currentModel;

    /// <summary>
    /// Cached by ShowInfoCurrentObject and read by PreviewCurrentObject and ClosePreview, so
    /// ShowInfoCurrentObject must run first for a newly selected element.
    /// </summary>
    private GameObject _currentPreviewCamera;

    /// <summary>
    /// Filled once in Start in field order; SelectElementByModel searches it, so CurrentModelObject
    /// finds nothing before Start has run.
    /// </summary>
    private readonly List<ElementToBuy> _elementsToBuy = new List<ElementToBuy>();

    public List<ElementToBuy> ElementsToBuy
    {
        get => _elementsToBuy;
        private set { }
    }

    public GameObject CurrentModelObject
    {
        get => _currentModel;
        // Stores the model and then looks up its element; a model not in the list logs an error
        // and keeps the earlier element.
        set
        {
            _currentModel = value;
            SelectElementByModel(value);
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Every field must be assigned in the inspector, since the loop below reads each entry's
        // fields without a null check.
        _elementsToBuy.Add(skeleton);
        _elementsToBuy.Add(laguna);
        _elementsToBuy.Add(statueOfMasterChee);
        _elementsToBuy.Add(decoration1);
        _elementsToBuy.Add(decoration2);
        _elementsToBuy.Add(decoration3);
        _elementsToBuy.Add(decoration4);
        _elementsToBuy.Add(magicTree);
        _elementsToBuy.Add(LockWallToBeach);
        _elementsToBuy.Add(rock);
        _elementsToBuy.Add(house2);
        _elementsToBuy.Add(boat);
        _elementsToBuy.Add(chickens);
        _elementsToBuy.Add(trailer);
        _elementsToBuy.Add(decoration5);
        _elementsToBuy.Add(goldenFish);

        _elementsToBuy.Add(LockWallToTheIsland);
        _elementsToBuy.Add(Totem1);
        _elementsToBuy.Add(Totem2);
        _elementsToBuy.Add(Totem3);
        _elementsToBuy.Add(rockIsland);
        _elementsToBuy.Add(fishNet);
        _elementsToBuy.Add(BridgeSecondFloor);

        foreach (var element in _elementsToBuy)
        {
            // Ordinary elements: built ones are shown through Activate, ones under construction
            // resume their timer, and unbought ones only hide the timer text, leaving model and
            // trigger as placed in the scene.
            if (!IsLockType(element.homeItemType))
            {
                if (RpgData.IsHomeElementUnlocked(element.homeItemType))
                {
                    Activate(element);
                    continue;
                }

                if (RpgData.IsHomeElementUnderConstruction(element.homeItemType))
                {
                    // Resumes with the end time stored in RpgData rather than starting a fresh
                    // duration.
                    ConstructHomeElement(element, RpgData.GetElementConstructionTime(element.homeItemType));
                    continue;
                }

                if (element.constructionTimer != null)
                {
                    var timer = element.constructionTimer.GetComponent<Velnotia.HomeElementTimer>();
                    timer.timer.gameObject.SetActive(false);
                }
            }
            else
            {
                // A finished lock wall is removed from the scene by hiding both its trigger and
                // its wall model.
                if (RpgData.IsHomeElementUnlocked(element.homeItemType))
                {
                    element.trigger.SetActive(false);
                    element.model.SetActive(false);
                    continue;
                }

                if (RpgData.IsHomeElementUnderConstruction(element.homeItemType))
                {
                    ConstructHomeElement(element, RpgData.GetElementConstructionTime(element.homeItemType));
                    continue;
                }

                // An unbought lock wall keeps both the wall and its purchase trigger visible.
                element.trigger.SetActive(true);
                element.model.SetActive(true);

                if (element.constructionTimer != null)
                {
                    var timer = element.constructionTimer.GetComponent<Velnotia.HomeElementTimer>();
                    timer.timer.gameObject.SetActive(false);
                }
            }
        }
    }

    public void ShowInfoCurrentObject()
    {
        _currentPreviewCamera = _currentElementToBuy.previewCamera;
        Velnotia.InfoAboutBuyaleController.Instance.SetBuyableObjectDescription(_currentElementToBuy);
    }

    public void PreviewCurrentObject()
    {
        // Swaps the player camera for the element's preview camera; the model is shown for the
        // preview unless it is a lock wall, which stays as it is.
        if (_currentPreviewCamera != null) _currentPreviewCamera.SetActive(true);
        GameController.Instance.PlayerCamera.gameObject.SetActive(false);
        if (CurrentModelObject != null && !IsLockWall(CurrentModelObject))
        {
            CurrentModelObject.SetActive(true);
        }

        Velnotia.InfoAboutBuyaleController.Instance.SetInfoWindow(false);
    }

    public void ClosePreview()
    {
        if (_currentPreviewCamera != null) _currentPreviewCamera.SetActive(false);
        GameController.Instance.PlayerCamera.gameObject.SetActive(true);

        // After closing, a bought element keeps its model and hides the buy UI; an unbought one
        // hides the previewed model again and returns to the info window.
        if (RpgData.IsHomeElementUnlocked(_currentElementToBuy.homeItemType))
        {
            if (CurrentModelObject != null && !IsLockWall(CurrentModelObject))
            {
                CurrentModelObject.SetActive(true);
            }

            Velnotia.InfoAboutBuyaleController.Instance.SetInfoButton(false);
            Velnotia.InfoAboutBuyaleController.Instance.SetInfoWindow(false);
        }
        else
        {
            if (CurrentModelObject != null && !IsLockWall(CurrentModelObject))
            {
                CurrentModelObject.SetActive(false);
            }
            Velnotia.InfoAboutBuyaleController.Instance.SetInfoWindow(true);
        }
    }

    public void BuyCurrentObject()
    {
        // With too few coins the hint is shown and nothing is built or charged.
        if (!EnoughMoneyAndShowInfo(_currentElementToBuy.price))
        {
            return;
        }

        // The returned value is the construction end time that HomeElementTimer compares with
        // TimelineUtils.CurrentTimeMilis; coins are taken only after construction is recorded.
        var timerTime = RpgData.BuildHomeElement(_currentElementToBuy.homeItemType,
            _currentElementToBuy.timeToConstruct);
        ConstructHomeElement(_currentElementToBuy, timerTime);

        RpgData.ReduceCoins(_currentElementToBuy.price);
        Velnotia.AnalyticsController.OpenHomeElement(_currentElementToBuy.homeItemType);
    }

    private bool EnoughMoneyAndShowInfo(int price)
    {
        // The comparison is inclusive: 100 coins buy an item priced 100, leaving 0.
        var enoughMoney = RpgData.CoinsAmount >= price;

        if (!enoughMoney)
        {
            Velnotia.InfoAboutBuyaleController.Instance.ShowNotEnoughMoneyHint();
        }

        return enoughMoney;
    }

    private void ConstructHomeElement(ElementToBuy elem, long timerTime)
    {
        if (elem.constructionTimer != null)
        {
            var timer = elem.constructionTimer.GetComponent<Velnotia.HomeElementTimer>();
            timer.timer.gameObject.SetActive(true);
            // Activate is subscribed here and removes itself when the timer fires it, so each
            // construction leaves no handler behind; without a timer the element is finished at
            // once.
            timer.OnHomeElementBuilded += Activate;
            timer.StartTimer(timerTime, elem);
        }
        else
        {
            Activate(elem);
        }
    }

    public void CancelTimer()
    {
        // Marks the construction as skipped in RpgData, then moves the timer's end to now so its
        // next throttled Update finishes and calls Activate.
        RpgData.SkipHomeElementConstruction(_currentElementToBuy.homeItemType);
        if (_currentElementToBuy.constructionTimer != null)
        {
            _currentElementToBuy.constructionTimer.GetComponent<Velnotia.HomeElementTimer>().CancelTimer();
        }
    }

    private void Activate(ElementToBuy elem)
    {
        if (elem.constructionTimer != null)
        {
            var timer = elem.constructionTimer.GetComponent<Velnotia.HomeElementTimer>();
            timer.OnHomeElementBuilded -= Activate;
        }

        Velnotia.InfoAboutBuyaleController.Instance.SetInfoButton(false);
        Velnotia.InfoAboutBuyaleController.Instance.SetInfoWindow(false);
        if (elem.trigger != null) elem.trigger.SetActive(false);
        // Lock walls are hidden on completion while every other element's model is shown.
        elem.model.SetActive(!IsLockType(elem.homeItemType));
    }

    private void SelectElementByModel(GameObject model)
    {
        if (model != null)
        {
            foreach (var elem in _elementsToBuy)
            {
                if (elem.model != model)
                {
                    continue;
                }

                _currentElementToBuy = elem;
                return;
            }

            // Reached only when no entry's model matched after the loop checked all of them.
            Debug.LogErrorFormat("[BuyableObjectController] model {0} not found", model.ToString());
        }
    }

    /// <summary>
    /// Matches by GameObject reference against the two lock-wall fields; IsLockType below makes the
    /// same distinction by item type.
    /// </summary>
    private bool IsLockWall(GameObject model)
    {
        return model == LockWallToBeach.model || 
               model == LockWallToTheIsland.model;
    }

    private bool IsLockType(Velnotia.HomeItemType type)
    {
        return type == Velnotia.HomeItemType.ISLAND_LOCK_WALL_BEACH || 
               type == Velnotia.HomeItemType.ISLAND_LOCK_WALL_ISLAND;      
    }
}
