/*
 * Shows SimpleQuestSystem's current quests as a list and swaps it for a lock screen with a
 * countdown while quests are locked. On enable it rebuilds the views from the current quest ids,
 * picks the panel, and subscribes to the system's events, which OnDisable unsubscribes one for
 * one. Added quests get a new view and completed ones lose theirs, with questViews tracking the
 * spawned views so they can be found by id and destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia {
    public class QuestListController : MonoBehaviour {
        public GameObject questViewPrefab;
        public ContentSizeFitter list;
        public GameObject scrollView;
        public GameObject lockScreen;
        public Text lockTimer;

        /// <summary>
        /// Mirrors the spawned views; ClearList and OnQuestCompleted rely on it to find and destroy
        /// them.
        /// </summary>
        private readonly List<SimleQuestView> questViews = new List<SimleQuestView>();

        private void OnEnable () {
            // Rebuilding first makes the list reflect quests that changed while it was disabled
            // and unsubscribed.
            UpdateData();

            SimpleQuestSystem.Instance.onQuestAdded += OnQuestAdded;
            SimpleQuestSystem.Instance.onQuestCompleted += OnQuestCompleted;
            SimpleQuestSystem.Instance.onQuestsLocked += OnQuestsLocked;
            SimpleQuestSystem.Instance.onQuestsUnlocked += OnQuestsUnlocked;
            SimpleQuestSystem.Instance.onSecondsLeftUntilQuests += OnQuestTimer;
        }

        private void OnDisable () {
            SimpleQuestSystem.Instance.onQuestAdded -= OnQuestAdded;
            SimpleQuestSystem.Instance.onQuestCompleted -= OnQuestCompleted;
            SimpleQuestSystem.Instance.onQuestsLocked -= OnQuestsLocked;
            SimpleQuestSystem.Instance.onQuestsUnlocked -= OnQuestsUnlocked;
            SimpleQuestSystem.Instance.onSecondsLeftUntilQuests -= OnQuestTimer;
        }

        private void OnQuestsLocked () {
            scrollView.SetActive(false);
            lockScreen.SetActive(true);
        }

        private void OnQuestsUnlocked () {
            scrollView.SetActive(true);
            lockScreen.SetActive(false);
        }

        private void OnQuestTimer (int seconds) {
            // E.g. 125 seconds shows "2m 5s".
            var minutes = seconds / 60;
            var secs = seconds % 60;
            lockTimer.text = $"{minutes}m {secs}s";
        }

        private void ClearList () {
            foreach (var q in questViews) {
                Destroy(q.gameObject);
            }

            // Destroy takes effect at frame end, but the list forgets the views at once.
            questViews.Clear();
        }

        void UpdateData () {
            FillList();

            if (SimpleQuestSystem.QuestsAreLocked()) {
                OnQuestsLocked();
            }
            else {
                OnQuestsUnlocked();
            }
        }

        void FillList () {
            ClearList();

            var currentQuests = SimpleQuestSystem.Instance.GetCurrentQuestIds();

            foreach (var id in currentQuests) {
                var q = SimpleQuestSystem.Instance.GetQuestById(id);
                // Each quest's view is appended in the order the system returns ids.
                AddQuestToList(q, id);
            }
        }

        void AddQuestToList (SimpleQuestSystem.SimpleQuest q, int id) {
            var questView = Instantiate(questViewPrefab);
            var sqw = questView.GetComponent<SimleQuestView>();
            var tr = questView.GetComponent<RectTransform>();
            // SetParent keeps world transforms by default, so scale is reset to one afterwards.
            tr.SetParent(list.GetComponent<RectTransform>());
            tr.transform.localScale = Vector3.one;

            sqw.questId = id;
            sqw.icon.sprite = q.icon;
            sqw.UpdateView();
            questViews.Add(sqw);
        }

        private void OnQuestAdded (int id) {
            var q = SimpleQuestSystem.Instance.GetQuestById(id);
            AddQuestToList(q, id);
        }

        private void OnQuestCompleted (int id) {
            var toRemoveIndex = -1;
            // Only the first view with the id is removed; an unknown id changes nothing.
            for (var i = 0; i < questViews.Count; i++) {
                if (questViews[i].questId == id) {
                    Destroy(questViews[i].gameObject);
                    toRemoveIndex = i;
                    break;
                }
            }

            if (toRemoveIndex >= 0) {
                questViews.RemoveAt(toRemoveIndex);
            }
        }
    }
}
