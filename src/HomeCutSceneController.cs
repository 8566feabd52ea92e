/*
 * Shows the home scene's cut-scene dialogs: intro dialogs queued at start, dialogs for certain
 * bought home items, and one on reaching a set level. Start queues each intro once using
 * PlayerPrefs flags, waits 0.5 s, subscribes to the level-up and dialog-end events, and shows the
 * first queued dialog. Whenever a dialog ends, the next queued one follows 2 s later. Dialogs are
 * found by name in the dialogs array and handed to CutSceneController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HomeCutSceneController : MonoBehaviour
{
	public static HomeCutSceneController I;

	public CutSceneDialog[] dialogs;

	readonly Stack<string> _dialogsToShow = new Stack<string> ();

	#region Properties

	static bool IsFirstTime {
		// A missing key counts as the first time, via the default 1. Setting false stores 0, so
		// the intro plays only once per PlayerPrefs store.
		get { return PlayerPrefs.GetInt ("homeCS_firsttime", 1) == 1; }
		set { PlayerPrefs.SetInt ("homeCS_firsttime", value ? 1 : 0); }
	}

	static bool IsFirstTimeWithMate {
		get { return PlayerPrefs.GetInt ("homeCS_firstTimeMate", 1) == 1; }
		set { PlayerPrefs.SetInt ("homeCS_firstTimeMate", value ? 1 : 0); }
	}

	bool FirstTimeWithMate {
		get {
			// The mate intro waits until RpgData.FindMate is true. Until then its flag is left
			// unchanged, so the intro can still play on a later visit.
			return RpgData.FindMate && IsFirstTimeWithMate;
		}
	}

	#endregion

	void TryShowDialog ()
	{
		if (_dialogsToShow.Count > 0) {
			var dialog = _dialogsToShow.Pop ();
			ShowDialog (dialog);
		}
	}

	void OnDialogOver ()
	{
		StartCoroutine (ShowDialogWithDelay ());
	}

	IEnumerator ShowDialogWithDelay ()
	{
		yield return new WaitForSeconds (2.0f);

		TryShowDialog ();

	}

	void Awake ()
	{
		I = this;
	}

	void OnEnable ()
	{
		RpgData.OnHomeItemBought += OnHomeItemBought;
	}

	void OnDisable ()
	{
		RpgData.OnHomeItemBought -= OnHomeItemBought;
	}

	// Use this for initialization
	IEnumerator Start ()
	{
		
		if (FirstTimeWithMate) {
			IsFirstTimeWithMate = false;
			_dialogsToShow.Push ("BreedIntro");
		}
		
		// Pushed after BreedIntro, so it pops first. On a first visit with a mate, HomeIntro
		// plays, then BreedIntro plays 2 s after HomeIntro ends.
		if (IsFirstTime) {
			IsFirstTime = false;
			_dialogsToShow.Push ("HomeIntro");
		}

		yield return new WaitForSeconds (0.5f);

		// These subscriptions are made only after the delay, and OnDestroy removes them.
		Velnotia.RpgPlayerController.Instance.RPGSYS.OnLevelUp += OnLvlUp;

		CutSceneController.OnDialogEnded += OnDialogOver;

		TryShowDialog ();
	}

	void OnHomeItemBought (Velnotia.HomeItemType itemType)
	{
		if (itemType == Velnotia.HomeItemType.ISLAND_STATUE_OF_MASTER_CHEE) {
			StatueBought ();
		}
		if (itemType == Velnotia.HomeItemType.ISLAND_CHICKENS) {
			ChikensBought ();
		}
		if (itemType == Velnotia.HomeItemType.ISLAND_TRAILER) {
			TrailerBought ();
		}
	}

	void OnDestroy ()
	{
		Velnotia.RpgPlayerController.Instance.RPGSYS.OnLevelUp -= OnLvlUp;

		CutSceneController.OnDialogEnded -= OnDialogOver;
	}

	void OnLvlUp (int lvl)
	{
		if (lvl == Velnotia.Config.GameConfig.MinDlcLevel) {
			ShowDialog ("LocationInfo");
		}
	}

	void StatueBought ()
	{
		ShowDialog ("StatueInfo");
	}

	void TrailerBought ()
	{

		ShowDialog ("TrailerInfo");

	}

	void ChikensBought ()
	{

		ShowDialog ("ChickensInfo");
	}

	/// <summary>
	/// Static entry points for callers without a reference. They do nothing until Awake has set I.
	/// </summary>
	public static void OnStatueBought ()
	{
		if (I != null) {
			I.StatueBought ();
		}
	}

	public static void OnTrailerBought ()
	{
		if (I != null) {
			I.TrailerBought ();
		}
	}

	public static void OnChikensBought ()
	{
		if (I != null) {
			I.ChikensBought ();
		}

	}

	void ShowDialog (string key)
	{
		// An unknown key gives null, and that null is still passed to CutSceneController.
		var dialog = dialogs.FirstOrDefault (t => t.dialogName == key);

		CutSceneController.I.ShowDialog (dialog);
	}


}
