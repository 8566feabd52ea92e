/*
 * Keeps a small rotating set of item-collecting quests per location. Active ids are stored in
 * PlayerPrefs as a semicolon-terminated string, next to item counts, a next-id counter and a
 * completion streak. The first Awake of a run fills the set, drawing ids from questDb in cycles
 * and multiplying rewards by the cycle number. RegisterItem counts items any active quest wants;
 * ClaimQuest spends them, rewards the player, drops the quest and raises the streak. Three claims
 * lock quests for three minutes while a coroutine reports the seconds left, and unlocking refills
 * the set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Velnotia
{
	/// <summary>
	/// Simple quest system.
	/// </summary>
	public class SimpleQuestSystem : MonoBehaviour
	{
		public static SimpleQuestSystem Instance;

		public Action<int> onQuestAdded;
		public Action<int> onQuestCompleted;
		public Action<int> onQuestUpdated;
		public Action onQuestsLocked;
		public Action onQuestsUnlocked;
		public Action<int> onSecondsLeftUntilQuests;

		public Action<int, int> OnQuestClaimend;

		/// <summary>
		/// Shared backing value for QuestAvailableTimeMilisCached, so lock checks need not parse
		/// PlayerPrefs.
		/// </summary>
		private static long _cachedTime;

		public SimpleQuest[] questDb;
		/// <summary>
		/// {0} is the location, so each location keeps its own id list.
		/// </summary>
		private const string SAVE_KEY_BASE = "velnotia_simplequest_{0}_ids";

		public string location = string.Empty;

		private string _saveKey {
			get {
				return string.Format(SAVE_KEY_BASE, location);
			}
		}

		[Serializable]
		public class SimpleQuest
		{
			public string questName;
			public ItemName itemNAme;
			public int killCount;
			public int xpReward;
			public int coinsReward;
			public Sprite icon;
		}

		public void ClearQuestData()
		{
			// The unlock time key has no location part and is shared by all locations.
			PlayerPrefs.DeleteKey("qp_qTimeAv");
			PlayerPrefs.DeleteKey(string.Format("velnotia_lastQid_{0}", location));
			PlayerPrefs.DeleteKey(_saveKey);
			QuestsCompletedStreak = 0;
		}


		private static readonly TimeSpan TimerDelay = new TimeSpan(0, 3, 0);

		/// <summary>
		/// The setter writes both the cache and PlayerPrefs.
		/// </summary>
		private static long QuestAvailableTimeMilisCached {
			get {
				return _cachedTime;
			} 
			set {
				_cachedTime = value;
				QuestAvailableTimeMilis = value;
			}
		}

		private static string QuestAvailableTimeStr {
			get {
				// With nothing saved, the default is the current time, so quests read as unlocked.
				return PlayerPrefs.GetString("qp_qTimeAv", TimelineUtils.CurrentTimeMilis().ToString());
			}
			set {
				PlayerPrefs.SetString("qp_qTimeAv", value);
			}
		}

		private static long QuestAvailableTimeMilis {
			get {
				// PlayerPrefs has no long setter, so the millisecond time is kept as text and
				// parsed here.
				return System.Convert.ToInt64(QuestAvailableTimeStr);
			}
			set {
				QuestAvailableTimeStr = value.ToString();
			}
		}

		private int QuestsCompletedStreak {
			get {
				return PlayerPrefs.GetInt(location + "qw_questStreak", 0);
			}
			set {
				PlayerPrefs.SetInt(location + "qw_questStreak", value);
			}
		}

		public static bool QuestsAreLocked()
		{
			return QuestAvailableTimeMilisCached > TimelineUtils.CurrentTimeMilis();
		}

		private static bool _isInited = false;

		private static readonly int StartQuestCount = 3;

		private void Awake()
		{
			Instance = this;
			QuestAvailableTimeMilisCached = QuestAvailableTimeMilis;

			// Static flag, so the queue is filled once per run, even when later instances wake.
			if (!_isInited) {
				_isInited = true;
				FillQuestQueue();
			}

			if (QuestsAreLocked()) {
				StartCoroutine(TimerRoutine());
				LockQuests();
			} else {
				UnlockQuests();
			}
		}

		private System.Collections.IEnumerator TimerRoutine()
		{
			var pause = new WaitForSeconds(.5f);
			while (QuestsAreLocked()) {
				long deltaMilis = QuestAvailableTimeMilisCached - TimelineUtils.CurrentTimeMilis();
				// The cast applies before the division: 90500 ms left gives 90 seconds.
				int seconds = (int)deltaMilis / 1000;
				if (onSecondsLeftUntilQuests != null) {
					onSecondsLeftUntilQuests(seconds);
				}
				yield return pause;
			}
			UnlockQuests();
		}

		private void FillQuestQueue()
		{
			var curQuestIds = GetCurrentQuestIds();
			int targetCount;
			// With more than three quests, the set is topped up to three; five quests with one
			// active adds two. Otherwise questDb.Length draws are made, and AddNewQuest skips ids
			// already present.
			if (StartQuestCount < questDb.Length) {
				targetCount = StartQuestCount - curQuestIds.Count;
			} else {
				targetCount = questDb.Length;
			}
			for (int i = 0; i < targetCount; i++) {
				AddNewQuest();
			}

		}

		public SimpleQuest GetQuestById(int id)
		{
			// Ids wrap by table length: with 5 quests, id 7 is quest 2.
			return questDb[id % questDb.Length];
		}

		public List<int> GetCurrentQuestIds()
		{
			var result = new List<int>();
			// A missing key gives the default ids; "0;1;2;" splits to four parts, and the trailing
			// empty one is skipped.
			string qDataStr = PlayerPrefs.GetString(_saveKey, GetDefaultQuestsStr());
			var parts = qDataStr.Split(';');
			for (int i = 0; i < parts.Length - 1; i++) {
				result.Add(int.Parse(parts[i]));
			}
			return result;
		}

		private void AddNewId(int id)
		{
			string qDataStr = PlayerPrefs.GetString(_saveKey, GetDefaultQuestsStr());
			// Appends without a duplicate check; AddNewQuest checks before calling this.
			qDataStr += id + ";";
			PlayerPrefs.SetString(_saveKey, qDataStr);
		}

		private void RemoveId(int id)
		{
			var currList = GetCurrentQuestIds();
			// List.Remove drops only the first occurrence of the id.
			currList.Remove(id);
			string newStr = string.Empty;
			foreach (int tmpId in currList) {
				newStr += tmpId + ";";
			}
			// An empty list is saved as an empty string, which reads back as no ids rather than
			// the default.
			PlayerPrefs.SetString(_saveKey, newStr);
		}

		private string GetDefaultQuestsStr()
		{
			string defaultStr = string.Empty;
			int count = StartQuestCount > questDb.Length ? questDb.Length : StartQuestCount;
			for (int i = 0; i < count; i++) {
				defaultStr += i + ";";
			}
			return defaultStr;
		}

		public void RegisterItem(ItemName name)
		{
			// Items picked up while quests are locked are not counted.
			if (QuestsAreLocked()) {
				return;
			}
			var curQuests = GetCurrentQuestIds();
			var selection = from id in curQuests
			                select GetQuestById(id);
			// A pickup counts once, even when several active quests want the item.
			if (selection.Any(q => q.itemNAme.name.Equals(name.name))) {
				ChangeItemCount(name.name, 1);
				Updatall();
			}
		}

		public void ClaimQuest(int id)
		{
			var q = GetQuestById(id);
			int count = GetItemCount(q.itemNAme.name);
			// Only killCount items are spent; any surplus stays for other quests on the same item.
			if (count >= q.killCount) {
				ChangeItemCount(q.itemNAme.name, -q.killCount);
				RewardUser(q);
				RemoveId(id);
				Updatall();
				OnQuestCompletedAction(id);
				if (OnQuestClaimend != null) {
					OnQuestClaimend(q.coinsReward, q.xpReward);
				}
			} else {
				Debug.LogError("Trying to claim incompleted quest");
			}
		}

		private void RewardUser(SimpleQuest q)
		{
			RpgData.AddCoins(q.coinsReward);
			RpgPlayerController.Instance.RPGSYS.IncXp(q.xpReward);
		}

		public void Updatall()
		{
			var curQuests = GetCurrentQuestIds();
			foreach (int id in curQuests) {
				OnQuestUpdatedAction(id);
			}
		}

		public int GetItemCount(string name)
		{
			return PlayerPrefs.GetInt(string.Format("velnotia_qitem_{0}_{1}", name, location), 0);
		}

		public int ChangeItemCount(string name, int delta)
		{
			int prev = GetItemCount(name);
			prev += delta;
			PlayerPrefs.SetInt(string.Format("velnotia_qitem_{0}_{1}", name, location), prev);
			return prev;
		}

		private void AddNewQuest()
		{
			int id = LastQuestId;
			++LastQuestId;

			// the higher level is achieved, the higher mult gets
			// mult increases every cycle of quests and we know cycle num
			int mult = LastQuestId / questDb.Length + 1;

			id = id % questDb.Length;

			// Multiplies the shared questDb entry itself, so draws compound: a reward of 10 drawn
			// at mult 2 and then at mult 3 becomes 60.
			if (!location.Equals("tutorial")) {
				questDb[id].xpReward *= mult;
				questDb[id].coinsReward *= mult;
			}

			var ids = GetCurrentQuestIds();
			// By this point the counter and rewards have already changed, even when the id is
			// skipped.
			if (ids.Contains(id)) {
				return;
			}

			AddNewId(id);
			OnQuestAddedAction(id);
		}

		/// <summary>
		/// With nothing saved it starts after the default quests' ids, which a table of more than
		/// three quests opens without counting; a smaller table counts them in FillQuestQueue.
		/// </summary>
		public int LastQuestId {
			get {
				return PlayerPrefs.GetInt(string.Format("velnotia_lastQid_{0}", location), StartQuestCount < questDb.Length ? StartQuestCount : 0);
			}
			set {
				PlayerPrefs.SetInt(string.Format("velnotia_lastQid_{0}", location), value);
			}
		}

		private void CheckQuestLock()
		{
			// The third claim resets the streak and starts a lock.
			if (QuestsCompletedStreak >= StartQuestCount) {
				QuestsCompletedStreak = 0;
				// TimerDelay is three minutes, so 180000 ms are added to the current time.
				QuestAvailableTimeMilisCached = TimelineUtils.CurrentTimeMilis() + (int)TimerDelay.TotalMilliseconds;
				StartCoroutine(TimerRoutine());
				LockQuests();
			}
		}

		private void LockQuests()
		{
			// Flushes PlayerPrefs so the saved unlock time is written to disk.
			PlayerPrefs.Save();
			if (onQuestsLocked != null) {
				onQuestsLocked();
			}
		}

		private void UnlockQuests()
		{
			// The streak is 0 after a lock resets it, so the set refills on unlock; a nonzero
			// streak at Awake skips the refill.
			if (QuestsCompletedStreak == 0) {
				FillQuestQueue();
			}
			if (onQuestsUnlocked != null) {
				onQuestsUnlocked();
			}
		}

		private void OnQuestCompletedAction(int id)
		{
			if (onQuestCompleted != null) {
				onQuestCompleted(id);
			}
			// Raised after the listeners run, then checked for a lock.
			QuestsCompletedStreak++;
			CheckQuestLock();
		}

		private void OnQuestAddedAction(int id)
		{
			if (onQuestAdded != null) {
				onQuestAdded(id);
			}
		}

		private void OnQuestUpdatedAction(int id)
		{
			if (onQuestUpdated != null) {
				onQuestUpdated(id);
			}
		}
	}
}
