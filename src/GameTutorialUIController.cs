/*
 * Drives the tutorial UI. ShowElement finds a TutorialElement by name and either fires a canvas
 * animator trigger or, after the element's delay, activates it, shows only its overlay, and
 * positions and localizes the description window. Most overlay callbacks hand control back to
 * TutorialController by ending the current block. The joystick is hidden at Start and toggled by
 * cutscene dialog start and end events. Instance is set in Awake, so other objects should use it
 * from Start onward.
 */
using UnityEngine;
using Velnotia;
using System.Linq;
using CnControls;
using System.Collections;

public class GameTutorialUIController : MonoBehaviour
{
    public static GameTutorialUIController Instance;
    public GameObject RootDescriptionWindow;
    public GameObject TakeToDesertButton;
    public GameObject ShowQuestsBtn;
    public SimpleJoystick Joystick;
    public I2.Loc.Localize Description;
    public MobAi enemy;
    public TutorialElement[] tutorialElements;

    /// <summary>
    /// Local offset for the description window when an element asks for top placement; otherwise
    /// the window sits at zero.
    /// </summary>
    private readonly Vector3 _topPossition = new Vector3(0, 131, 0);
    private readonly float _delay = 1.2f;
    private int _index;
    private Animator _canvasAnimator;

    void Awake()
    {
        Instance = this;
        _index = 0;
        _canvasAnimator = GetComponent<Animator>();
    }

    void Start()
    {
        // The enemy stays hidden until OnAttackBtnOverlay activates it; subscribing now means its
        // death is caught whenever it happens.
        if (enemy != null)
        {
            enemy.LS.onDied += OnEnemyDied;
            enemy.gameObject.SetActive(false);
        }
        // The tutorial begins with the quest window closed and its button hidden; the attack
        // trigger and quest overlays reveal them later.
        QuestWindowUIController.Instance.Close();
        ShowQuestsBtn.SetActive(false);

        Joystick.gameObject.SetActive(false);
        CutSceneController.OnDialogEnded += OnDialogEnded;
        CutSceneController.OnDialogStarted += OnDialogStarted;
    }

    void OnDestroy()
    {
        if (enemy != null)
        {
            enemy.LS.onDied -= OnEnemyDied;
        }
        CutSceneController.OnDialogEnded -= OnDialogEnded;
        CutSceneController.OnDialogStarted -= OnDialogStarted;
    }

    public void ShowElement(string key)
    {
        // Lookup uses the trimmed key, and a missing element returns here, so an element named
        // EndTutorial must exist for the end branch to run.
        var element = tutorialElements.FirstOrDefault(t => t.name == key.Trim());
        if (element == null)
        {
            Debug.LogErrorFormat("Tutorial element with key [{0}] not found", key);
            return;
        }

        if ("EndTutorial".Equals(key))
        {
            StartCoroutine(EndTutorial());
            return;
        }

        ShowTutorialElement(element);
    }

    IEnumerator EndTutorial()
    {
        // Waits two seconds before sending the player to the desert and reporting completion.
        yield return new WaitForSeconds(2);
        GeneralActions.Instance.TakeToDesertWithFamily(true);
        AnalyticsController.TutorialCompleted();
    }

    public void HideCurrent()
    {
        // _index starts at 0 and is only set to a validated index, so this guard matters mainly
        // for an empty array.
        if(_index < tutorialElements.Length)
            tutorialElements[_index].SetOverlayActive(false);
        RootDescriptionWindow.SetActive(false);
    }

    public void CompleteGameTutorial()
    {
        Debug.LogFormat("[{0}] : CompleteGameTutorial", name);
        // Saves PlayerPrefs, then hides every element and shows the button that takes the player
        // on.
        PlayerPrefs.Save();
        foreach (var element in tutorialElements)
        {
            element.SetActive(false);
        }
        RootDescriptionWindow.SetActive(false);
        TakeToDesertButton.SetActive(true);
    }

    public void ShowTipByIndexWithDelay(TutorialElement elem)
    {
        // GetIndexByName gives -1 for an unknown name, which ShowElementByIndex logs as out of
        // bounds and ignores.
        int index = GetIndexByName(elem.name);
        var delay = elem.delay;
        StartCoroutine(ShowElementByIndexWithDelay(index, delay, elem.IsUseDescription));
    }

    private IEnumerator ShowElementByIndexWithDelay(int index, float time, bool IsUseDescription)
    {
        // Hides the description during the wait so the previous hint doesn't stay on screen.
        RootDescriptionWindow.SetActive(false);
        yield return new WaitForSeconds(time);
        ShowElementByIndex(index, IsUseDescription);
    }

    private void ShowElementByIndex(int index, bool IsUseDescription)
    {
        if (index < 0 || index >= tutorialElements.Length)
        {
            Debug.LogErrorFormat("[{0}] : ShowElementByIndex out of bounds", name);
            return;
        }
        // Remembers the shown element so HideCurrent can turn off its overlay.
        _index = index;
        // Turns on only this element's overlay and turns off every other one.
        HideRest(index);
        tutorialElements[index].SetActive(true);
        RootDescriptionWindow.transform.localPosition = tutorialElements[index].IsTopPossition ? _topPossition : Vector3.zero;

        // Without a hint key the window keeps its previous state, which the delayed path has
        // already set inactive.
        if (string.IsNullOrEmpty(tutorialElements[index].HintDescKey))
            return;

        // IsUseDescription decides whether the window appears, but the localization term is set
        // either way.
        RootDescriptionWindow.SetActive(IsUseDescription);
        Description.SetTerm(tutorialElements[index].HintDescKey);
    }

    private void ShowTutorialElement(TutorialElement elem)
    {
        // Animation-controlled elements skip the index bookkeeping and the delay; the animator
        // trigger does all the showing.
        if (elem.IsAnimationControlled)
            PlayCanvasAnim(elem.animationTrigger);
        else
            ShowTipByIndexWithDelay(elem);
    }

    private void PlayCanvasAnim(string trigger)
    {
        _canvasAnimator.SetTrigger(trigger);
    }

    /// <summary>
    /// callbacks for overlays
    /// </summary>
    public void OnJoystickBtnOverlay()
    {
        TutorialController.I.EndTutorialBlock();
    }

    /// <summary>
    /// Hides the hint and switches the player to running; no tutorial block ends here.
    /// </summary>
    public void OnRunBtnOverlay()
    {
        HideCurrent();
        RpgPlayerController.Instance.RPGSYS.IsRunning = true;
    }

    /// <summary>
    /// Reveals the enemy, turns the player toward it and restores the joystick; the block ends
    /// later, when the enemy dies.
    /// </summary>
    public void OnAttackBtnOverlay()
    {
        enemy.gameObject.SetActive(true);
        RpgPlayerController.Instance.LookAtPos(enemy.transform.position);
        this.Joystick.gameObject.SetActive(true);
        HideCurrent();
    }

    public void OnQuestShowBtnOverlay()
    {
        TutorialController.I.EndTutorialBlock();
        QuestWindowUIController.Instance.Open();
    }

    public void OnClaimBtnOverlay()
    {
        TutorialController.I.EndTutorialBlock();
        // Claims through the first SimleQuestView found under the quest window.
        var view = QuestWindowUIController.Instance.GetComponentInChildren<SimleQuestView>();
        view.Claim();
    }

    public void OnPlayerStatsBtnOverlay()
    {
        PlayerBarUIController.Instance.OpenCharacterWindow();
        TutorialController.I.EndTutorialBlock();
    }

    public void OnStatsAddedOverlay()
    {
        TutorialController.I.EndTutorialBlock();
    }

    /// <summary>
    /// enableDisableJoystickHelpers
    /// </summary>
    public void SetJoystick(bool state)
    {
        // Clears pending input before toggling, so a held direction isn't kept when the joystick
        // hides or returns.
        Joystick.ClearInput();
        Joystick.gameObject.SetActive(state);
    }

    private void OnEnemyDied()
    {
        QuestWindowUIController.Instance.Open();
        TutorialController.I.EndTutorialBlock();
    }

    private void OnDialogEnded()
    {
        SetJoystick(true);
    }

    private void OnDialogStarted()
    {
        SetJoystick(false);
    }

    private int GetIndexByName(string key)
    {
        // Linear search for the first element with this name; -1 when none matches.
        int index = -1;
        for (int i = 0; i < tutorialElements.Length; i++)
        {
            if (tutorialElements[i].name == key)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    private void HideRest(int index)
    {
        for (int i = 0; i < tutorialElements.Length; i++)
        {
            tutorialElements[i].SetOverlayActive(index == i);
        }
    }
}
