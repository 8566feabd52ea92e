/*
 * Tracks a single chain of quests loaded from a QuestData asset. The current index and each
 * quest's state are kept in PlayerPrefs. Awake loads the asset and registers the instance, then
 * either shows the saved quest's model or marks the quest ACTIVE. Picked-up items reach
 * CheckInItem, which raises per-quest counters and sets COMPLETED once every required count is
 * met. Setting CLOSED through SetCurrentQuestState rewards the player, moves the index on and
 * opens the next quest as AVAILABLE, firing the state callbacks on the way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestController : MonoBehaviour
{
    private static QuestController _instance;
    private static QuestData _questData;

    public GameObject[] questsModels;

    public Action OnQuestStateChanged;
    public Action OnQuestItemIncreased;
    public Action OnQuestStateActive;
    public Action OnQuestStateClosed;

    public enum QuestState
    {
        QUEST_NOT_OPENED,
        QUEST_AVAILABLE,
        QUEST_ACTIVE,
        QUEST_COMPLETED,
        QUEST_CLOSED
    }

    public static QuestController Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Once every quest is closed, the index equals quests.Count, and CurrentQuest then returns
    /// null.
    /// </summary>
    public static int CurerntQuestIndex
    {
        get { return PlayerPrefs.GetInt("velnotia_quest_index_", 0); }
        private set { PlayerPrefs.SetInt("velnotia_quest_index_", value); }
    }

    public static int NumberOfQuests()
    {
        return _questData.quests.Count;
    }

    public static string CurrentQuestName
    {
        // Indexes the list directly, with no null case like CurrentQuest, so the index must be
        // below the quest count.
        get { return _questData.quests[CurerntQuestIndex].questName; }
    }

    private void Awake()
    {
        // Only the component of a second controller is destroyed, not its GameObject, and the
        // first instance stays registered.
        if (_instance != null && _instance != this)
        {
            Debug.LogError("Another instance of quest controller is destroyed");
            Destroy(this);
            return;
        }

        // A missing asset is only logged; any later call that reads _questData.quests would then
        // throw a NullReferenceException.
        _questData = Resources.Load<QuestData>("Data/QuestData");
        if (_questData == null)
        {
            Debug.Log("Quest data resource is missing");
        }

        _instance = this;
        // A new save's first quest has no saved state and becomes ACTIVE; a saved state comes back
        // as it was saved, with the current quest's model shown as on every load.
        if (CurrentQuest != null && GetCurrentQuestState() != QuestState.QUEST_NOT_OPENED)
        {
            ActivateQuestByIndex(CurerntQuestIndex);
        }
        else
        {
            SetCurrentQuestState(QuestState.QUEST_ACTIVE);
        }
    }

    public Quest CurrentQuest
    {
        get
        {
            // Returns null only when the index sits exactly at Count, which is the value reached
            // after the last quest closes.
            if (CurerntQuestIndex == _questData.quests.Count)
            {
                return null;
            }
            return _questData.quests[CurerntQuestIndex];
        }
    }

    public string GetQuestNameByIndex(int index)
    {
        string questName = null;
        // An index past the end is logged and gives null instead of throwing.
        if (index > _questData.quests.Count - 1)
        {
            Debug.LogError("Index: " + index + " out of bounds. Quests count: " + _questData.quests.Count);
        }
        else
        {
            questName = _questData.quests[index].questName;
        }
        return questName;
    }

    public void SetCurrentQuestState(QuestState state)
    {
        if (CurrentQuest == null)
        {
            return;
        }

        // ACTIVE only switches which quest model is shown; the state itself is saved below like
        // any other.
        if (state == QuestState.QUEST_ACTIVE)
        {
            ActivateQuestByIndex(CurerntQuestIndex);
        }

        // State is keyed by questId, so two quests sharing an id also share a saved state.
        PlayerPrefs.SetInt("velnotia_questsys_" + CurrentQuest.questId, (int)state);
        if (OnQuestStateChanged != null)
        {
            OnQuestStateChanged();
        }

        // Closing recurses once: it rewards, moves the index on, then sets the next quest
        // AVAILABLE. Example: closing index 2 of 3 quests leaves index 3, so the recursive call
        // stops at the null check.
        if (state == QuestState.QUEST_CLOSED)
        {
            GameController.Instance.RewardForQuest(CurrentQuest);
            if (OnQuestStateClosed != null)
            {
                OnQuestStateClosed();
            }
            CurerntQuestIndex++;
            SetCurrentQuestState(QuestState.QUEST_AVAILABLE);
        }
    }

    public void IncObjectCount(string questId, string itemName)
    {
        // The key combines quest id and item name, so the same item counts separately per quest;
        // nothing here caps it at itemNumber.
        int count = PlayerPrefs.GetInt("velnotia_questsys_count_" + questId + "_" + itemName, 0);
        count++;
        PlayerPrefs.SetInt("velnotia_questsys_count_" + questId + "_" + itemName, count);
        if (OnQuestItemIncreased != null) OnQuestItemIncreased();
    }

    public int GetOBjectCount(string questId, string itemName)
    {
        return PlayerPrefs.GetInt("velnotia_questsys_count_" + questId + "_" + itemName, 0);
    }

    /// <summary>
    /// Walks CurrentQuest's items but reads counts under the questId argument. An item needing 3
    /// passes only at a count of 3 or more, and a quest with no items counts as completed.
    /// </summary>
    public bool QuestCompelted(string questId)
    {
        Quest quest = CurrentQuest;
        foreach (QuestItems item in quest.items)
        {
            int count = GetOBjectCount(questId, item.itemName.name);
            if (count < item.itemNumber)
            {
                return false;
            }
        }
        return true;
    }

    public void CheckInItem(ItemName itemName)
    {
        Debug.Log("Check in item: " + itemName);
        // GetCurrentQuestState reads CurrentQuest.questId, so it is asked only while a quest is
        // left; once all quests are closed an item checks in nothing.
        if (CurrentQuest != null && GetCurrentQuestState() == QuestState.QUEST_ACTIVE)
        {
            Debug.Log("Checking in item [" + itemName.name + "]. Current quest: [" + CurrentQuest.questId + "]");
            Quest quest = CurrentQuest;
            List<QuestItems> items = quest.items;
            foreach (QuestItems item in items)
            {
                // Only the first matching entry is counted, one per check-in.
                if (item.itemName.name == itemName.name)
                {
                    IncObjectCount(quest.questId, itemName.name);
                    break;
                }
            }

            // Runs even when the item matched nothing, so a quest with no items turns COMPLETED on
            // its first check-in.
            if (QuestCompelted(quest.questId))
            {
                SetCurrentQuestState(QuestState.QUEST_COMPLETED);
            }
        }
    }

    private void ActivateQuestByIndex(int index)
    {
        Debug.Log("Activate quests model #" + index);
        // Only the model at index stays active; an index beyond the array hides them all.
        for (int i = 0; i < questsModels.Length; i++)
        {
            questsModels[i].SetActive(i == index);
        }
    }

    public QuestState GetQuestState(string id)
    {
        // A quest with no saved state reads as 0, which is QUEST_NOT_OPENED.
        int state = PlayerPrefs.GetInt("velnotia_questsys_" + id, 0);
        return (QuestState)state;
    }

    public QuestState GetCurrentQuestState()
    {
        return GetQuestState(CurrentQuest.questId);
    }

    public List<QuestItems> GetCurrentQuestItems()
    {
        Debug.Log("Get current quest item");
        return CurrentQuest.items;
    }
}
