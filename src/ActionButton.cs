/*
 * Drives the on-screen action button for whichever ActionTrigger the player is standing in.
 * Pressing starts a fill bar for triggers that take time, and their actions run only if the press
 * is held until the bar is full; for instant triggers the actions run on release. Both paths end
 * in ProgressCompleted, which hides the UI and invokes ActionTrigger.CurrentTrigger as it stands
 * at that moment, doing nothing if it is null.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActionButton : MonoBehaviour
{
    public static ActionButton Instance;
    public Button button;
    public GameObject progressBar;
    public Image bar;
    
    private Text _btnText;
    private bool _inProgress;

    private void Awake()
    {    	
    	button.gameObject.SetActive(true);
    	_btnText = button.GetComponentInChildren<Text>();
    	button.gameObject.SetActive(false);
        Instance = this;

        EventTrigger eventTrigger = button.GetComponent<EventTrigger>();
        if (eventTrigger == null)
        {
            eventTrigger = button.gameObject.AddComponent<EventTrigger>();
        }

        // Press and release are hooked through an EventTrigger, added if absent, because
        // Button.onClick only reports a completed click.
        EventTrigger.Entry pointerDown = new EventTrigger.Entry {eventID = EventTriggerType.PointerDown};
        pointerDown.callback.AddListener(OnPointerDown);
        eventTrigger.triggers.Add(pointerDown);

        EventTrigger.Entry pointerUp = new EventTrigger.Entry {eventID = EventTriggerType.PointerUp};
        pointerUp.callback.AddListener(OnPointerUp);
        eventTrigger.triggers.Add(pointerUp);

        button.onClick.AddListener(OnClick);
    }

    private void OnPointerDown(BaseEventData eventdata)
    {
        Debug.Log("Pointer down");

        _inProgress = true;

        ActionTrigger trigger = ActionTrigger.CurrentTrigger;
        if (trigger != null && trigger.takesTime)
        {
            StartCoroutine(StartFillBar(trigger.timeRequired));
        }
    }

    private IEnumerator StartFillBar(float time)
    {
        Debug.Log("Start Fill Bar");

        // Fill rate per second: with time 2, dx is 0.5, so the bar's x scale reaches 1 after two
        // seconds of frames.
        float dx = 1.0f/time;
        Vector3 scale = bar.rectTransform.localScale;
        scale.x = 0.0f;
        progressBar.SetActive(true);

        while (_inProgress && scale.x < 1.0f)
        {
            scale.x += dx*Time.deltaTime;
            if (scale.x > 1.0f)
            {
                scale.x = 1.0f;
            }
            bar.rectTransform.localScale = scale;
            yield return null;
        }

        // Releasing sets _inProgress false, which ends the loop here without completing the
        // action.
        if (!_inProgress)
        {
            yield break;
        }

        ProgressCompleted();
    }

    private void OnPointerUp(BaseEventData eventdata)
    {
        Debug.Log ("Pointer up");
        
        _inProgress = false;
        progressBar.SetActive(false);

        ActionTrigger trigger = ActionTrigger.CurrentTrigger;
        if (trigger != null && !trigger.takesTime)
        {
            ProgressCompleted();
        }
    }

    private void HideUi()
    {
        button.gameObject.SetActive(false);
        progressBar.SetActive(false);
    }

    private void ProgressCompleted()
    {
        HideUi();

        ActionTrigger trigger = ActionTrigger.CurrentTrigger;
        if (trigger != null)
        {
            trigger.InvokeActions();
        }
    }

    public void ShowButton()
    {
        button.gameObject.SetActive(true);
    }

    public void HideButton()
    {
        button.gameObject.SetActive(false);
    }

    public void SetText(string text)
    {
        _btnText.text = text;
    }

    private void OnClick() { }
}
