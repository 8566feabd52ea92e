/*
 * Rotates the object by mouse drag, with pitch held within ±40 degrees and yaw unlimited.
 */
using UnityEngine;

public class TriCamController : MonoBehaviour {
	const float CLAMP_ANG = 40f;
	private Vector3 _lastPos;
	private Vector3 _localRot;

	void Update () {
		if(Input.GetMouseButtonDown(0)){
			_lastPos = Input.mousePosition;
		}

		if(Input.GetMouseButton(0)){
			Vector3 pos = Input.mousePosition;
			Vector3 dif = pos - _lastPos;
			_lastPos = pos;
			float dpi = Screen.dpi;
			if(dpi == 0){
				dpi = 96f;
			}
			// Pixels become inches, then 20 degrees per inch, with 96 dpi used when Screen.dpi is
			// 0; 48 px at 96 dpi turns 10 degrees.
			dif /= dpi; 
			dif *= 20f;
			_localRot.x -= dif.y;
			_localRot.y += dif.x;
			if(_localRot.x < -CLAMP_ANG){
				_localRot.x = -CLAMP_ANG;
			}

			if(_localRot.x > CLAMP_ANG){
				_localRot.x = CLAMP_ANG;
			}
			transform.localRotation = Quaternion.Euler(_localRot);
			
		}

		if(Input.GetMouseButtonUp(0)){
		}
	}
}
