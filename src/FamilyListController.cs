/*
 * Keeps a list of family item views in step with CubSystem. On each enable it rebuilds the whole
 * list from CubSystem's ids. While enabled, it appends a view whenever a cub is added and rebuilds
 * again whenever one is released; disabling unsubscribes both handlers. Each view is made from
 * viewPrefab, placed under the list's RectTransform and filled from the cub data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FamilyListController : MonoBehaviour
{
    
    public GameObject viewPrefab;
    public ContentSizeFitter list;
    List<FamilyItemView> cubViews = new List<FamilyItemView>();

    public bool isTestMode;

    public GameObject ShowListBtn;

    void
        ClearList()
    {
        foreach (FamilyItemView v in cubViews)
        {
            Destroy(v.gameObject);
        }
        cubViews.Clear();
    }

    void
        Awake()
    {
        // Unity runs Awake before OnEnable, so the first UpdateData reads an initialised
        // CubSystem.
        CubSystem.Init();
    }

    void
        FillList()
    {
        ClearList();
        
        int[] cubIds = CubSystem.GetCubIds();
        foreach (var id in cubIds)
        {
            var data = CubSystem.GetCubeById(id);
            AddCubToList(data);
        }
    }

    public void AddCub(string cubName, bool isBoy)
    {
        CubSystem.AddCub(cubName, isBoy);
    }

    public void AddCubToList(CubData data)
    {
        // memberId is written on the prefab object before Instantiate, so the copy already carries
        // the id during its own Awake; SetViewFromData sets it again on the copy.
        viewPrefab.GetComponent<FamilyItemView>().memberId = data.id;
        GameObject view = Instantiate(viewPrefab);
        FamilyItemView cubView = view.GetComponent<FamilyItemView>();

        var rect = view.GetComponent<RectTransform>();
        rect.SetParent(list.GetComponent<RectTransform>());
        // SetParent keeps world scale by default, so the scale is reset to 1 to match the list.
        rect.transform.localScale = new Vector3(1f, 1f, 1f);

        SetViewFromData(cubView, data);

        cubViews.Add(cubView);
    }

    void
        SetViewFromData(FamilyItemView view, CubData data)
    {
        view.memberName.text = data.cubName;
        view.memberId = data.id;

        // UpdateBars
        view.generalProgressBar.SetProgress(data.progress);
        view.hungerBar.SetProgress(data.hungerLevel);
        view.happinessBar.SetProgress(data.joyLevel);
        view.healthBar.SetProgress(data.health);
    }

    private void OnEnable()
    {
        // Rebuilding on every enable picks up cubs added or released while the list was disabled.
        UpdateData();
        CubSystem.OnCubAdded += AddCubToList;
        CubSystem.OnCubReleased += UpdateData;
    }

    void
        OnDisable()
    {
        CubSystem.OnCubAdded -= AddCubToList;
        CubSystem.OnCubReleased -= UpdateData;
    }

    void
        UpdateData()
    {
        FillList();
    }
}
