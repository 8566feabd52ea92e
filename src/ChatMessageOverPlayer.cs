/*
 * Shows a chat line in a label with an icon, then fades both out. Awake gives both fade components
 * FadeDuration. Start hides them one frame later. Each ShowChatMessage call restores full
 * visibility, pauses the fades and starts a three-second timer, after which HideWithDelay
 * re-enables the fades. A new message cancels the timer that is still running, so the delay always
 * counts from the latest message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class ChatMessageOverPlayer : MonoBehaviour {

    public int CharLimit = 37;
    public float FadeDuration = 2.0f;


    CanvasRendererFadeOut _textFade;
    CanvasRendererFadeOut _iconFade;
    TextSizeLimit _textLimit;
    Text _label;
    IEnumerator _delayRoutine;

    void Awake() {
        _textFade = GetComponent<CanvasRendererFadeOut>();
        _iconFade = GetComponentInChildren<Image>().GetComponent<CanvasRendererFadeOut>();
        _textLimit = GetComponent<TextSizeLimit>();
        _label = GetComponent<Text>();
        _textFade.Duration = FadeDuration;
        _iconFade.Duration = FadeDuration;
    }

    IEnumerator Start() {
        yield return null;
        _textFade.Hide();
        _iconFade.Hide();
    }

    public void ShowChatMessage(string msg) {
        _label.text = msg;
        // The text is set first so ApplyLimit acts on the new message, with CharLimit as the
        // limit.
        _textLimit.ApplyLimit(CharLimit);
        _textFade.ResetFade();
        _iconFade.ResetFade();
        // Disabling the fade components keeps them from running while the message stays on screen.
        _textFade.enabled = false;
        _iconFade.enabled = false;

        // Stops the earlier timer so an older message cannot start the fade early.
        if (_delayRoutine != null) {
            StopCoroutine(_delayRoutine);
        }
        _delayRoutine = HideWithDelay();
        StartCoroutine(_delayRoutine);
    }

    IEnumerator HideWithDelay() {
        yield return new WaitForSeconds(3);

        _textFade.enabled = true;
        _iconFade.enabled = true;

        _textFade.ResetFade();
        _iconFade.ResetFade();

        // Cleared so the next ShowChatMessage does not stop a coroutine that has already finished.
        _delayRoutine = null;
    }
}
