/*
 * Opens the device's touch keyboard on demand, with its input field hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatTest : MonoBehaviour
{
  void Start()
  {
    TouchScreenKeyboard.hideInput = true;
  }

  public void ShowKeyboard()
  {
    // Empty starting text; autocorrection, multiline, secure and alert modes all off.
    TouchScreenKeyboard.Open ("", TouchScreenKeyboardType.Default, false, false, false, false);
  }
	
	// Update is called once per frame
	void Update () {
	
	}
}
