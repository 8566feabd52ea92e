/*
 * Pulses an Image's alpha between 0 and maxAlpha, starting transparent.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SpriteFader : MonoBehaviour {

	float _t;
	Color _currentColor;
	Image _img;
	public float maxAlpha = 1f;
	public float duration = 1f;
	private int _sign = 1;

	private void Awake(){
		_img = this.GetComponent<Image>();
		_currentColor = _img.color;
		_currentColor.a = 0f;
		_img.color = _currentColor;
	}

	void Update () {
		

		if(_currentColor.a <= 0f){
			_currentColor.a = 0f;
			_sign = 1;
		} else if(_currentColor.a >= maxAlpha){
			_currentColor.a = maxAlpha;
			_sign = -1;
		}

		// Alpha moves maxAlpha/duration per second, so each fade takes duration seconds;
		// overshoots are clamped by the checks above on the next frame.
		_currentColor.a += _sign * Time.deltaTime * maxAlpha / duration;
		_img.color = _currentColor;
	}
}
