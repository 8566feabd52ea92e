/*
 * Asset that lists each game action's virtual button and keyboard key. InputController loads it
 * from Resources/Config/InputData.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
[CreateAssetMenu (menuName = "Scriptables/InputData", fileName = "InputData", order = 5)]
public class InputData : ScriptableObject
{
	public List<ActionMapPair> ActionMap;
	public List<KeyboardMapPair>  KeyboardMap;
}

[System.Serializable]
public class ActionMapPair
{
	public InputAction Action;
	public VButtonType Button;
}

[System.Serializable]
public class KeyboardMapPair
{
	public InputAction Action;
	public KeyCode Key;
}
