/*
 * Runs a photo mode: the game pauses and the main canvas and camera give way to a booth canvas and
 * an orbit camera aimed at the player. Tripod mode puts a tripod 1.5 units ahead of the player,
 * lets it be dragged over ground, and after PlaceBtn shoots from its own camera. EnterBooth must
 * run first, as it fetches the TripodController the other mode methods use. TakePic renders the
 * camera held in _currentCam into a 400 by 400 sprite.
 */
using System.Collections;
using System.Collections.Generic;
using Velnotia;
using UnityEngine;
using UnityEngine.UI;

public class PhotoBoothController : MonoBehaviour {
	public static PhotoBoothController I;

	private TripodController _tc;

	public Canvas mainCanvas;
	public Canvas boothCanvas;

	public Camera orbitalCamera;
	public Camera mainCam;

	public GameObject tripod;

	public Button placeBtn;

	public Image camFocus;

	public GameObject orbitModBtn;
	public GameObject tripodModBtn;

	public LayerMask groundMask;

	private Camera _currentCam;

	public GameObject picsPanel;
	public Image picData;

	private GameObject _mainCam;

	private GE_OrbitCamera _ocam;

	/// <summary>
	/// Gates Update so mouse handling runs only between EnterBooth and LeaveBooth.
	/// </summary>
	private bool _inBooth;

	/// <summary>
	/// True while a press that began on the tripod is held; it makes drags move the tripod and
	/// keeps the orbit camera off.
	/// </summary>
	private bool _hitTarget;

	private Texture2D _screenShot;

	private void PauseGame(){
		GameController.Instance.PauseWithoutTime();
	}

	private void ResumeGame(){
		GameController.Instance.ResumeWithourTime();
	}

	public void EnterBooth(){
		_inBooth = true;
		_tc = tripod.GetComponent<TripodController>();
		
		PauseGame();

		mainCanvas.gameObject.SetActive(false);
		boothCanvas.gameObject.SetActive(true);

		mainCam.gameObject.SetActive(false);
		orbitalCamera.gameObject.SetActive(true);

		_ocam = orbitalCamera.GetComponent<GE_OrbitCamera>();
		_ocam.m_Target = RpgPlayerController.Instance.transform;

		orbitModBtn.SetActive(true);
		tripodModBtn.SetActive(false);
		
		EnableOrbitalMode();
	}

	public void LeaveBooth(){
		_inBooth = false;
		
		ResumeGame();

		mainCanvas.gameObject.SetActive(true);
		boothCanvas.gameObject.SetActive(false);

		mainCam.gameObject.SetActive(true);
		orbitalCamera.gameObject.SetActive(false);

		// Returns the tripod to hidden, with its body shown and camera off, matching the state
		// orbital mode sets.
		tripod.SetActive(false);
		_tc.tripodCam.gameObject.SetActive(false);
		_tc.tripodBody.SetActive(true);

		tripod.GetComponent<Collider>().enabled = true;
	}

	public void EnableTripodMode(){
		placeBtn.gameObject.SetActive(true);
		
		var t = RpgPlayerController.Instance.transform;
		Vector3 pos = t.position;
		// E.g. a player at the origin facing +z puts the tripod at (0, 0, 1.5).
		pos += t.forward * 1.5f;

		tripod.SetActive(true);
		tripod.transform.position = pos;

		camFocus.gameObject.SetActive(false);

		tripod.GetComponent<Collider>().enabled = true;
	}

	public void EnableOrbitalMode(){
		tripod.SetActive(false);
		placeBtn.gameObject.SetActive(false);
		camFocus.gameObject.SetActive(true);
		_tc.tripodCam.gameObject.SetActive(false);
		_tc.tripodBody.SetActive(true);
		orbitalCamera.gameObject.SetActive(true);
		
		_currentCam = orbitalCamera;
	}

	public void PlaceBtn(){
		orbitalCamera.gameObject.SetActive(false);
		_tc.tripodCam.gameObject.SetActive(true);
		_tc.tripodBody.SetActive(false);
		_currentCam = _tc.tripodCam;

		// A disabled collider is ignored by raycasts, so a placed tripod can't be grabbed until
		// EnableTripodMode or LeaveBooth re-enables it.
		tripod.GetComponent<Collider>().enabled = false;

		placeBtn.gameObject.SetActive(false);
		camFocus.gameObject.SetActive(true);
	}

	void Update () {
		if(!_inBooth){
			return;
		}
		//interact with mouse
		if(Input.GetMouseButtonDown(0)){
			var hitTripodCtrl = HitTripod();
			if(hitTripodCtrl != null){
				_hitTarget = true;
				_ocam.enabled = false;
			}
		}

		if(Input.GetMouseButton(0) && _hitTarget){
			var terrainPos = Vector3.zero;
			if(HitTerrain(ref terrainPos)){
				tripod.transform.position = terrainPos;
				var toPlayer = RpgPlayerController.Instance.transform.position - tripod.transform.position;
				// Zeroing y keeps the tripod upright, turning it toward the player on the
				// horizontal plane only.
				toPlayer.y = 0f;
				tripod.transform.forward = toPlayer;
			}
		}

		if(Input.GetMouseButtonUp(0)){
			_hitTarget = false;
			_ocam.enabled = true;
		}
	}

	public void TakePic(){
		picsPanel.SetActive(true);
		StartCoroutine(TakeScreenShot());
	}

	private IEnumerator TakeScreenShot(){
		yield return new WaitForEndOfFrame();

		var rt = new RenderTexture(400, 400, 24);
		_currentCam.targetTexture = rt;
		// The previous photo's texture and sprite are released before the new one replaces them.
		if (_screenShot != null) {
			Destroy(picData.sprite);
			Destroy(_screenShot);
		}
		_screenShot = new Texture2D(400, 400, TextureFormat.RGB24, false);
		_currentCam.Render();

		RenderTexture.active = rt;
		_screenShot.ReadPixels(new Rect(0, 0, 400, 400), 0, 0);
		_screenShot.Apply();

		_currentCam.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);

		picData.sprite = Sprite.Create(_screenShot, new Rect(0, 0, 400, 400), new Vector2(0, 0));
	}

	TripodController HitTripod(){
		RaycastHit hit;
  		Ray ray = orbitalCamera.ScreenPointToRay (Input.mousePosition);

 		 // Returns the TripodController on the first object hit, or null when nothing is hit or
 		 // the object has none.
 		 if (Physics.Raycast (ray, out hit)) {
			  return hit.transform.GetComponent<TripodController>();
		 }

		 return null;

	}

	bool HitTerrain(ref Vector3 terrainPos){
		RaycastHit hit;
  		Ray ray = orbitalCamera.ScreenPointToRay (Input.mousePosition);

 		 // Only ground-mask colliders within 200 units count; on a miss terrainPos keeps its old
 		 // value.
 		 if (Physics.Raycast (ray, out hit, 200f, groundMask)) {
			  terrainPos = hit.point;
			  return true;
		 }

		 return false;
	}
	
}
