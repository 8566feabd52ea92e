/*
 * Shows a message box via animator triggers, hiding it after duration seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StoreNotificationController : MonoBehaviour {
	public Animator msgBoxAnim;

	public Text msgText;

	private float _timeLeft;

	private bool _isShown;

	public float duration = 5f;

    public void ShowNotification (string text) {
		msgBoxAnim.gameObject.SetActive(true);
		msgText.text = text;
		_timeLeft = duration;

		msgBoxAnim.SetTrigger("IsShown");

		// Only one hide coroutine runs; further calls just reset _timeLeft and extend the display.
		if(!_isShown){
			_isShown = true;
			StartCoroutine(HideBox());
		}
	}

	IEnumerator HideBox(){
		while (_timeLeft > 0f) {
			_timeLeft -= Time.deltaTime;
			yield return null;
		}

		msgBoxAnim.SetTrigger("IsHidden");
		_isShown = false;
	}

	public void HideNow(){
		// The running coroutine then hides the box on its next step.
		_timeLeft = 0f;
	}
}
