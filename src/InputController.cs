/*
 * A single persistent component that maps game actions to virtual buttons. Awake keeps the first
 * instance, loads the action and key maps from the InputData resource, and creates one
 * VirtualButton per VButtonType value. UI buttons press and release those buttons by type, and
 * IsAction reports whether an action's mapped button went down. The movement axes come from
 * CnInputManager, clamped to -1..1.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Velnotia.SimEngine;

using UnityLogger;

using Assets.Scripts.Input;
using Assets.Scripts;

public class InputController : MonoBehaviour, IButtonHandler
{

	#region Static fields
	private static readonly UnityLogger.ILog Log;
	private static InputController _instance;
	#endregion

	#region Variable fields
	InputData _settings;
	VirtualButton[] _buttons;
	#endregion

	Dictionary<InputAction, VButtonType> _map = new Dictionary<InputAction, VButtonType> ();
	Dictionary<InputAction, KeyCode> _keyMap = new Dictionary<InputAction, KeyCode> ();

	static InputController ()
	{
		Log = LogManager.GetLogger ("InputController");
	}

	void Awake ()
	{

		// A second controller destroys its own object and leaves the first one in place.
		if (_instance != null && _instance != this) {

			Log.Err ("Only one instance allowes");

			UnityEngine.Object.Destroy (gameObject);

			return;
		}

		_instance = this;

		Utils.DontDestroyOnLoad (gameObject);

		LoadSettings ();

		InitButtons ();
	}

	public static InputController I {
		get {
			// First access creates the object. AddComponent runs Awake immediately, and Awake sets
			// _instance before it is returned.
			if (_instance == null) {

				var go = new GameObject ("InputController");
				
				go.AddComponent<InputController> ();
			}

			return _instance;
		}
	}

	public static bool IsAction (InputAction action)
	{


		// The action must be in ActionMap, or the dictionary lookup throws. The enum value is the
		// array index, matching the order used in InitButtons.
		return I._buttons [(int)I._map [action]].GetButtonDown;


	}

	void InitButtons ()
	{
		// Enum values are used as array indices, so they must run from 0 to count-1.
		int count = Enum.GetNames (typeof(VButtonType)).Length;

		_buttons = new VirtualButton[count];

		for (int i = 0; i < count; i++) {
			_buttons [i] = new VirtualButton ();
		}
	}

	void LoadSettings ()
	{

		_settings = Resources.Load<InputData> ("Config/InputData");

		if (_settings == null) {
			Log.Err ("Input setting not found in resources");
			return;
		}

		foreach (var pair in _settings.ActionMap) {
			// Add throws on a repeated action, so each action may appear only once per list.
			_map.Add (pair.Action, pair.Button);
		}

		foreach (var pair in _settings.KeyboardMap) {
			_keyMap.Add (pair.Action, pair.Key);
		}
	}

	#region IButtonHandler implementation

	void IButtonHandler.ButtonPressed (VButtonType type)
	{
		_buttons [(int)type].Pressed ();
	}

	void IButtonHandler.ButtonReleased (VButtonType type)
	{
		_buttons [(int)type].Released ();
	}

	#endregion

	public static float GetVerticalAxis ()
	{
		var val = CnControls.CnInputManager.GetAxis ("Vertical");
		return Mathf.Clamp (val, -1f, 1f);
	}

	public static float GetHorizontalAxis ()
	{
		var val = CnControls.CnInputManager.GetAxis ("Horizontal");
		return Mathf.Clamp (val, -1f, 1f);
	}
}
