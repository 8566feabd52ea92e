/*
 * RewardItem reports one collected item to the kill record, then to each quest system whose
 * instance exists.
 */
using UnityEngine;

public class QuestItem : MonoBehaviour
{
    public ItemName name;
    public void RewardItem()
    {
        RpgData.AddKilled(name, 1);
        if (Velnotia.SimpleQuestSystem.Instance != null)
        {
            Velnotia.SimpleQuestSystem.Instance.RegisterItem(name);
        }
        if (QuestController.Instance != null && QuestController.Instance.CurrentQuest != null)
        {
            QuestController.Instance.CheckInItem(name);
        }
        
    }
}
