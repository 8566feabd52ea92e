/*
 * Shows one SimpleQuestSystem quest: its rewards, a progress counter and icon, or a claim button
 * once enough items are held. It refreshes on enable and whenever the system reports an update for
 * its questId. Claim hands the quest back to the system.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityLogger;

namespace Velnotia
{
	/// <summary>
	/// Simle quest view.
	/// </summary>
	public class SimleQuestView : MonoBehaviour
	{
		private static ILog Log = LogManager.GetLogger(typeof(SimleQuestView).Name);

		public int questId;
		public GameObject claimBtn;
		public Text itemCounter;
		public Image icon;
		public Text xpLabel;
		public Text coinsLabel;

		private bool _isDoneSent;

		
		private void OnEnable()
		{
			UpdateView();
			// Needs SimpleQuestSystem.Instance to be set before the view is enabled; OnDisable
			// removes the handler again.
			SimpleQuestSystem.Instance.onQuestUpdated += UpdateData;
		}

		private void OnDisable()
		{
			SimpleQuestSystem.Instance.onQuestUpdated -= UpdateData;
		}

		private void UpdateData(int id)
		{
			if (id != questId) {
				return;
			}
			UpdateView();
		}

		public void UpdateView()
		{
			var quest = SimpleQuestSystem.Instance.GetQuestById(questId);
			// The count is the location-wide item total, so two quests on one item show the same
			// number; a count of 3 against killCount 5 shows "3/5".
			int count = SimpleQuestSystem.Instance.GetItemCount(quest.itemNAme.name);
			xpLabel.text = quest.xpReward.ToString();
			coinsLabel.text = quest.coinsReward.ToString();
			if (count >= quest.killCount) {
				claimBtn.SetActive(true);
				itemCounter.gameObject.SetActive(false);
				icon.gameObject.SetActive(false);
				if (QuestNotificatorUIController.I != null) {
					QuestNotificatorUIController.I.HightLightDoneQuest(true);
				}
				// Sent as the view turns done, not on every refresh while it stays done.
				if (!_isDoneSent) {
					_isDoneSent = true;
					AnalyticsController.QuestDone();
				}
			} else {
				// Cleared while not done, so dropping below the target and reaching it again sends
				// the event anew.
				_isDoneSent = false;
				claimBtn.SetActive(false);
				itemCounter.gameObject.SetActive(true);
				icon.gameObject.SetActive(true);
				itemCounter.text = count + "/" + quest.killCount;
			}
		}

		public void Claim()
		{
			AnalyticsController.Claim();
			GlobalAudioManager.PlaySound("claim");
			if (SimpleQuestSystem.Instance != null) {
				SimpleQuestSystem.Instance.ClaimQuest(questId);
			} else {
				Log.Err("Error claiming quest, quest system not found");
			}

		}
	}
}
