/*
 * Holds an Inspector-filled array of quest entries set up for the scene.
 */
using UnityEngine;

public class SimQuestDb : MonoBehaviour
{
    public SimQuestItem[] SceneQuests;
}

/// <summary>
/// A quest entry with text keys, an item name and a count stored as strings, and coin and XP
/// rewards.
/// </summary>
[System.Serializable]
public class SimQuestItem
{
    public string NameKey;
    public string DescKey;

    public string ItemName;
    public string ItemCount;

    public int RewardCoins;
    public int RewardXp;
}
