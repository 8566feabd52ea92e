/*
 * Shows one cub's stats as a row with four gradient bars, its name and a sex image. Once overall
 * progress is full, a release button replaces the progress root. Its public methods act on
 * memberId. SetCurrentMemberId selects the cub in CubSystem and CubesManager and opens the details
 * panel. ShowChangeSkinView wires the scene cub and the shared menu cub into SkinManager and
 * applies the last saved skin to them. ReleaseCurrentCub removes the cub from the data and from
 * the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

using Velnotia;

using UnityLogger;

public class FamilyItemView : AbstractCubView
{
    private static ILog Log = LogManager.GetLogger("FamilyItemView");
    public Text memberName;

    public ProgressBarGradient generalProgressBar;
    public ProgressBarGradient hungerBar;
    public ProgressBarGradient happinessBar;
    public ProgressBarGradient healthBar;

    public GameObject rootStats;
    public GameObject rootProgress;

    public Button ReleaseBtn;
    public CubSexController cubSexController;

    public override void UpdateHungerBar(float level){
        hungerBar.SetProgress(level);
    }

    public override void UpdateJoyBar(float level){
        happinessBar.SetProgress(level);
    }

    public override void UpdateHealthBar(float level){
        healthBar.SetProgress(level);
    }

    public override void UpdateGeneralBar(float level){
        generalProgressBar.SetProgress(level);

        // This is an exact comparison with 1, so only full progress shows the release button and
        // hides the progress root; 0.99, for example, keeps the bars. ReleaseBtn may be unset.
        if (level == 1)
        {
            if (ReleaseBtn != null)
                ReleaseBtn.gameObject.SetActive(true);
            SetActiveProgressBars(false);
        }
        else
        {
            if (ReleaseBtn != null)
                ReleaseBtn.gameObject.SetActive(false);
            SetActiveProgressBars(true);
        }
    }

    public override void UpdateOtherStats(CubData data) {
        memberName.text = data.cubName;
        if (cubSexController != null) {
            cubSexController.SetImage(data.isBoy);
        }
    }

    public void SetCurrentMemberId(){
        // CubSystem is always updated. The manager, the analytics call and the details panel are
        // touched only when a CubesManager instance exists.
        CubSystem.CurrentCubId = memberId;

        if (CubesManager.Instance != null)
        {
            CubesManager.Instance.CurrentCubId = memberId;

            AnalyticsController.CubStatsOpen();
            
            if (CubDetailsUIController.Instance != null)
            {
                CubDetailsUIController.Instance.Open();

                // The button state follows the general bar's stored progress, which is the value
                // after clamping and any inversion, so SetProgress must have run on this row
                // first.
                if (generalProgressBar.progress == 1f)
                    CubDetailsUIController.Instance.SetBtnState(true);
                else
                    CubDetailsUIController.Instance.SetBtnState(false);
            }
        }
    }

    public void ShowChangeSkinView() {
        // On the island home scene, memberId is replaced with the current cub id before the
        // lookup, so the row then acts on the selected cub.
        if (LoadingSceneController.CurrentSceneName == "HomeSceneIsland")
            memberId = CubSystem.CurrentCubId;

        List<CubIdHolder> cubIdHolders = FindAllCubsModel();
        // Scene cubs are matched by their string Id against memberId as text. With no match,
        // GameSkinChanger keeps its previous value.
        CubIdHolder idHolder = cubIdHolders.Find(o => o.Id == memberId.ToString() ) ;
       
        if (idHolder!= null)
        {
            SkinManager.Instance.GameSkinChanger = idHolder.gameObject.GetComponent<CubSkinChanger>();
        }

        GeneralActions.Instance.ShowCubInViewWindow(memberId);
        
        SkinManager.Instance.MenuSkinChanger = GeneralActions.Instance.SharedCubMenuGO.GetComponent<CubSkinChanger>();
        
        Log.InfoF("ShowChangeSkinView {0} skin {1}", SkinManager.Instance.MenuSkinChanger.Id, SkinManager.GetLastSkinById(SkinManager.Instance.MenuSkinChanger.Id).skinId);
        // The menu changer must be assigned first because its Id picks the last saved skin. The
        // same skin goes to the scene cub only when SkinManager reports it instantiated.
        SkinManager.Instance.MenuSkinChanger.ChangeSkin(SkinManager.GetLastSkinById(SkinManager.Instance.MenuSkinChanger.Id));
        if (SkinManager.Instance.IsCubAndInstantiated())
        {
            SkinManager.Instance.GameSkinChanger.ChangeSkin(SkinManager.GetLastSkinById(SkinManager.Instance.MenuSkinChanger.Id));
        }
        
        if (CubSkinChangerUIController.Instance != null)
        {
            CubSkinChangerUIController.Instance.Open();
        }
    }

    private List<CubIdHolder > FindAllCubsModel()
    {
        List<CubIdHolder> cubIdHolders = new List<CubIdHolder>();
        // FindObjectsOfType scans the scene for active CubIdHolder objects on every call.
        var idsHolders = FindObjectsOfType(typeof(CubIdHolder));

        for (int i = 0; i < idsHolders.Length; i++)
        {
            cubIdHolders.Add((CubIdHolder) idsHolders[i]);
        }

        return cubIdHolders;
    }

    public void ReleaseCurrentCub()
    {
        // The data is released first; the scene object is removed only when a CubesCreator exists.
        CubSystem.ReleaseCub(memberId);

        if (CubesCreator.Instance != null)
            CubesCreator.Instance.RealeaseCub(memberId);
    }

    private void SetActiveProgressBars(bool state)
    {
        if (rootProgress != null)
        {
            rootProgress.SetActive(state);
        }
    }
}
