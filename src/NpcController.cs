/*
 * Lets an NPC take part in the current quest held by QuestController. CheckQuestState runs at
 * Start and on every quest state change. It shows the sign and the quest map marker when this NPC
 * has the next step: giving an available quest, taking back a completed one, or being the target
 * of an active talk quest. When the player enters the trigger, the player turns toward the NPC,
 * the matching quest dialog or a random idle line is shown, and the camera is aimed. When a quest
 * dialog this NPC opened ends, DialogEnded moves the quest to its next state.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Velnotia;

/// <summary>
/// NPCs and quests are matched by comparing these name strings, so NPCs that share a name all react
/// to the same quest step.
/// </summary>
[Serializable]
public class NpcName
{
    public string name;
}

[RequireComponent(typeof(MapMarker))]
public class NpcController : MonoBehaviour
{
    public NpcName npcName;
    public GameObject sign;
    public List<DialogName> idleDialogs;

    QuestController _qc;
    DialogController _dc;
    bool _isTalking;
    MapMarker _marker;

    public Sprite regular;
    public Sprite quest;

    void Start()
    {
        _marker = GetComponent<MapMarker>();
        SetRegularMarker();

        _dc = DialogController.Instance;
        _qc = QuestController.Instance;

        // Both subscriptions are removed in OnDestroy through the same stored instances.
        _qc.OnQuestStateChanged += CheckQuestState;
        _dc.OnDialogEnded += DialogEnded;

        CheckQuestState();
    }

    void SetRegularMarker()
    {
        _marker.markerSprite = regular;
        _marker.UpdateSprite();
    }

    void SetQuestMarker()
    {
        _marker.markerSprite = quest;
        _marker.UpdateSprite();
    }

    private void OnDestroy()
    {
        if (_qc != null)
            _qc.OnQuestStateChanged -= CheckQuestState;

        if (_dc != null)
            _dc.OnDialogEnded -= DialogEnded;
    }

    void DialogEnded(string dialogId)
    {
        // Only quest dialogs opened by this NPC set _isTalking, so idle lines and other NPCs'
        // dialogs never move the quest on. The next dialog end clears the flag, whichever dialog
        // it was.
        if (_isTalking)
        {
            _isTalking = false;
            sign.SetActive(false);
            SetRegularMarker();

            var currentQuest = _qc.CurrentQuest;

            if (currentQuest == null)
                return;

            if (currentQuest != null)
            {
                // Each transition needs the state, this NPC's name and the exact dialog id.
                // Available becomes active on the start dialog, completed becomes closed on the
                // end dialog, and an active talk quest becomes completed on the talk dialog. The
                // else-if chain allows at most one transition per dialog end.
                if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_AVAILABLE &&
                    currentQuest.npcName.name == npcName.name && dialogId == currentQuest.startDialog.name)
                {
                    _qc.SetCurrentQuestState(QuestController.QuestState.QUEST_ACTIVE);
                }
                else if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_COMPLETED &&
                         currentQuest.npcName.name == npcName.name && dialogId == currentQuest.endDialog.name)
                {
                    _qc.SetCurrentQuestState(QuestController.QuestState.QUEST_CLOSED);
                }
                else if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_ACTIVE &&
                         currentQuest.type == Quest.QuestType.TALK &&
                         currentQuest.talkTarget.name == npcName.name && dialogId == currentQuest.talkDialog.name)
                {
                    _qc.SetCurrentQuestState(QuestController.QuestState.QUEST_COMPLETED);
                }
            }
        }
    }

    public void CheckQuestState()
    {
        
        // The sign and marker are reset first, so an NPC with no role in the current quest ends up
        // with neither.
        sign.SetActive(false);
        SetRegularMarker();

        var currentQuest = _qc.CurrentQuest;

        if (currentQuest == null)
            return;

        if (currentQuest != null)
        {
            if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_AVAILABLE &&
                currentQuest.npcName.name == npcName.name)
            {
                sign.SetActive(true);
                SetQuestMarker();
            }

            // These are separate ifs, but the quest is in a single state, so at most one of them
            // matches.
            if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_COMPLETED &&
                currentQuest.npcName.name == npcName.name)
            {
                sign.SetActive(true);
                SetQuestMarker();
            }

            if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_ACTIVE &&
                currentQuest.type == Quest.QuestType.TALK &&
                currentQuest.talkTarget.name == npcName.name)
            {
                sign.SetActive(true);
                SetQuestMarker();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!RpgUtils.IsPlayer(other.gameObject))
            return;

        var currentQuest = _qc.CurrentQuest;

        // With no current quest nothing happens, not even an idle dialog.
        if (currentQuest == null)
            return;


        // The NPC's backward direction is taken before the player turns, and it is what gets
        // passed to the camera's LookAtVec.
        Vector3 cameraRay = -transform.forward;

        // Runs for the player entering while a quest exists.
        RpgPlayerController.Instance.transform.LookAt(transform);

        if (currentQuest != null)
        {
            if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_AVAILABLE &&
                currentQuest.npcName.name == npcName.name)
            {
                _isTalking = true;
                _dc.ShowDialog(currentQuest.startDialog.name, BasicDialogView.Instance);
                RpgCameraController.Instance.LookAtVec(cameraRay);
            }
            else if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_COMPLETED &&
                     currentQuest.npcName.name == npcName.name)
            {
                _isTalking = true;
                _dc.ShowDialog(currentQuest.endDialog.name, BasicDialogView.Instance);
                RpgCameraController.Instance.LookAtVec(cameraRay);
            }
            else if (_qc.GetCurrentQuestState() == QuestController.QuestState.QUEST_ACTIVE &&
                     currentQuest.type == Quest.QuestType.TALK && currentQuest.talkTarget.name == npcName.name)
            {
                _isTalking = true;
                _dc.ShowDialog(currentQuest.talkDialog.name, BasicDialogView.Instance);
                RpgCameraController.Instance.LookAtVec(cameraRay);
            }
            else if (idleDialogs.Count > 0)
            {
                // Random.Range with ints excludes the upper bound, so the index runs from 0 to
                // Count-1.
                _dc.ShowDialog(idleDialogs[UnityEngine.Random.Range(0, idleDialogs.Count)].name, BasicDialogView.Instance);
                RpgCameraController.Instance.LookAtVec(cameraRay);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
    }
}
