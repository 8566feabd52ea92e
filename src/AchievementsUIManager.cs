/*
 * Spawns one badge view per BadgeConfig.Data entry on Awake, keeps their controllers, and
 * refreshes the matching views when UpdateBadgeData gets new data; Awake also publishes the static
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementsUIManager : MonoBehaviour
{
    public static AchievementsUIManager Instance;

    [SerializeField]
    private GameObject _container;

	[SerializeField]
	private GameObject _badgePrefab;

    private List<AchivmentsButtonController> _achievements = new List<AchivmentsButtonController>();

    private void Awake()
    {
        Instance = this;
        SetupAchievements();
    }

    private void SetupAchievements()
    {
        List<BadgeData> data = BadgeConfig.Data;
        foreach (var badgeData in data) InstantiateNewBadge(badgeData);
    }

    /// <summary>
    /// Every view whose stored BadgeData has the same type is updated; data for a type without a
    /// view is ignored.
    /// </summary>
    public void UpdateBadgeData(BadgeData data)
    {
        foreach (var buttonController in _achievements)
            if (buttonController.BadgeData.type == data.type)
            {
                buttonController.SetBadgeData(data);
                buttonController.SetupView();
            }
    }

    private void InstantiateNewBadge(BadgeData data)
    {
        var badge = Instantiate(_badgePrefab, _container.transform);
        AchivmentsButtonController badgeController = badge.GetComponent<AchivmentsButtonController>();
        // The spawned object stays in the container but is not tracked, so UpdateBadgeData never
        // reaches it.
        if (badgeController == null)
        {
            Debug.Log("AchievementsUIManager: AchivmentsButtonController is null");
            return;
        }

        _achievements.Add(badgeController);
        ConfigureBadge(badgeController, data);
    }

    private void ConfigureBadge(AchivmentsButtonController badgeController, BadgeData data)
    {
        badgeController.SetBadgeData(data);
        badgeController.SetupView();
    }
}
