/*
 * Handles a completed current quest by closing it and, after five seconds, activating a quest
 * again. The static flag is shared by every QuestChanger, so only one coroutine runs even when
 * several changers report completion together. The flag is cleared only when the coroutine
 * finishes, which blocks further calls for the full wait.
 */
using UnityEngine;
using Velnotia.SimEngine;
using System.Collections;

[RequireComponent(typeof(LiveSystem))]
[RequireComponent(typeof(QuestItem))]
public class QuestChanger : MonoBehaviour {

    static bool isNewQuestProccess;

	void Start () {
	}

    void OnChangeQuestState()
    {
        // Acts only when the current quest is completed and no other changer has already started
        // the wait.
        if (QuestController.Instance.QuestCompelted(QuestController.Instance.CurrentQuest.questId) && !isNewQuestProccess)
        {
            isNewQuestProccess = true;
            StartCoroutine(WaitBeforeActivateNewQuest());
        }
    }
	void OnDestroy () {
	}
   
    IEnumerator WaitBeforeActivateNewQuest()
    {
        QuestController.Instance.SetCurrentQuestState(QuestController.QuestState.QUEST_CLOSED);
        yield return new WaitForSeconds(5f);
        Debug.Log("Activate new quest");
        QuestController.Instance.SetCurrentQuestState(QuestController.QuestState.QUEST_ACTIVE);
        isNewQuestProccess = false;
    }
}
