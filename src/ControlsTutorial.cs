/*
 * Draws a message label at the top of the screen that fades in while showMsg is set and fades out
 * once it is cleared. Other components drive it through setShowMsg and setMessage. Separately, a
 * mouse click locks and hides the cursor until Escape is pressed.
 */
using UnityEngine;

public class ControlsTutorial : MonoBehaviour {

	private string message = string.Empty;
	private bool showMsg;
	int w = 550, h = 100;
	private Rect textArea;
	private GUIStyle style;
	private Color textColor;

	void Awake () 
	{
		style = new GUIStyle();
		style.alignment = TextAnchor.MiddleCenter;
		style.fontSize = 36;
		style.wordWrap = true;

		textColor = Color.white;
		textColor.a = 0.0f;

		// The label is centred horizontally using the screen width read once in Awake; on a
		// 1920-wide screen its x is (1920 - 550) / 2 = 685.
		textArea = new Rect((Screen.width - w)/2,0,w,h);
	}

	void Update () 
	{
		//If mouse is clicked, hide mouse cursor.
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}
		//If escape is pressed, show mouse cursor.
		if (Input.GetKeyDown("escape"))
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}
	}

	void OnGUI () 
	{
		if(showMsg)
		{
			// Alpha moves by 0.5 per second of frame time, so a fade from 0 to 1 takes about two
			// seconds; each OnGUI call advances it, and Unity can make several calls per frame.
			if(textColor.a <= 1.0f)
				textColor.a += 0.5f * Time.deltaTime;
		}
		else
		{
			if(textColor.a > 0.0f)
				textColor.a -= 0.5f * Time.deltaTime;
		}

		style.normal.textColor = textColor;
		GUI.Label(textArea, message, style);
	}

	public void setShowMsg(bool show)
	{
		showMsg = show;
	}

	public void setMessage(string msg)
	{
		message = msg;
	}
}
