/*
 * Runs a scripted tutorial as a sequence of blocks, each showing either a cut-scene dialog or a UI
 * element after its own delay. The next block is requested when a dialog ends, when
 * EndTutorialBlock is called, or at once for fallthrough blocks. Only one block coroutine runs at
 * a time, and requests made while it waits are dropped. When the last block's routine starts,
 * quest data is cleared and the tutorial is marked as ended.
 */
using System.Collections;
using System.Linq;
using Velnotia;
using UnityEngine;
using UnityLogger;

public class TutorialController : MonoBehaviour
{
	private static ILog Log = LogManager.GetLogger("TutorialController");
	public static TutorialController I;
	public float startDelay = 3f;

	public CutSceneDialog[] dialogs;

	public TurorialBlock[] elements;

	private int _currentBlockIndex = -1;

	private Animator _canvasAnimator;

	private Coroutine _showBlockRoutine;

	private void Awake()
	{
		I = this;
		_canvasAnimator = GetComponent<Animator>();

		Debug.Log("Tutorial controller: Remove all PlayerPrefs");
		
		// Saved data is wiped each time this component wakes.
		RpgDataUtils.DeleteAll();
	}

	private void Start()
	{
		ShowNextBlock();
		AudioManager.GetInstance().setVolume(1);
		AudioManager.GetInstance().muteOn();
	}

	private void OnEnable()
	{
		CutSceneController.OnDialogEnded += OnDialogOver;
	}

	private void OnDisable()
	{
		CutSceneController.OnDialogEnded -= OnDialogOver;
	}

	public void EndTutorialBlock()
	{
		TrackAnalytics();
		ShowNextBlock();
	}

	private void OnDialogOver()
	{
		ShowNextBlock();
	}

	private void ShowNextBlock()
	{
        if (_showBlockRoutine != null)
        {
            return;
        }
        
		_currentBlockIndex++;
       
		_showBlockRoutine = StartCoroutine(ShowBlock(_currentBlockIndex));
	}

	private IEnumerator ShowBlock(int index)
	{
		GameTutorialUIController.Instance.HideCurrent();
		
		if (index >= elements.Length)
		{
			Debug.LogFormat("[{0}] : OutOfBoundsException: ShowBlock index {1}, len: {2}", name, index,
				elements.Length);
			// _showBlockRoutine is not cleared on this path, so later requests stay ignored.
			yield break;
		}

		if (index == elements.Length - 1)
		{
			Log.Info("Saving tutorial progress");
			
			SimpleQuestSystem.Instance.ClearQuestData();
			// This runs before the block's delay, so progress is saved even if the last block is
			// never shown.
			RpgData.IsGameTutorialEnded = true;
		}

		TurorialBlock block = elements[index];
		yield return new WaitForSeconds(block.showInSeconds);
		switch (block.Type)
		{
			case PartType.CutScene:
				var dlg = dialogs.FirstOrDefault(t => (t.dialogName == block.Key));
				CutSceneController.I.ShowDialog(dlg);
				break;
			case PartType.TutorialBlock:
				GameTutorialUIController.Instance.ShowElement(block.Key);
				break;

		}

		// Cleared before the fallthrough call, because ShowNextBlock would otherwise see a running
		// routine and return; a fallthrough block 2, for example, makes block 3 start straight
		// away.
		_showBlockRoutine = null;
		if (block.fallthrough)
		{
			ShowNextBlock();
		}
	}

	private void TrackAnalytics()
	{
		// Reads the current index, so it must run before ShowNextBlock moves it on. Past the last
		// block there is none to track.
		if (_currentBlockIndex >= elements.Length)
		{
			return;
		}
		var block = elements[_currentBlockIndex];
		AnalyticsController.TutorialFinishedBlock($"{_currentBlockIndex}_{block.Key}");
	}

	[System.Serializable]
	public class TurorialBlock
	{
		public float showInSeconds;
		public TutorialController.PartType Type;
		public string Key;

		public bool fallthrough;

	}

	public enum PartType
	{
		CutScene,
		TutorialBlock
	}


}
