/*
 * Holds inspector references to the attack, targeting, heal and mana buttons, along with
 * camera-handling parameters and a joystick number. The JoystickBtn helpers check whether a button
 * on the chosen joystick went down this frame. They build the key name from joystickNumber and a
 * button index, and the JoystickButton enum names those same indices.
 */
using UnityEngine;
public class InputManager : MonoBehaviour {

	// single bouton skill attack
	public AbstractButton incAttackBtn;
	public AbstractButton lookAtEnemyBtn;
    public AbstractButton attackBtn;
    
	public AbstractButton healButton;
	public AbstractButton manaButton;

	/// <summary>
	/// The joystick index used in the key names, where 1 is the first joystick.
	/// </summary>
	public int joystickNumber = 1;

	Transform target;
	[Space (5), Header ("Camera Handler")]
	public float perspectiveZoomSpeed = 0.5f;

	private float Xsensitivity = 1;
	private float Ysensitivity = 1;
	private float distance = 10;
	private float xSpeed = 250;
	private float ySpeed = 120;
	private float yMinLimit = -20;
	private float yMaxLimit = 80;
	int xsign = 1;

	// Use this for initialization
	void Start () {

	}

	bool JoystickBtnA(){

		// Example: joystickNumber 2 gives the key name "joystick 2 button 0".
		return Input.GetKeyDown ("joystick " + joystickNumber + " button 0");
	}

	bool JoystickBtnB(){

		return Input.GetKeyDown ("joystick " + joystickNumber + " button 1");
	}
	bool JoystickBtnX(){
		return Input.GetKeyDown ("joystick " + joystickNumber + " button 2");
	}
	bool JoystickBtnY(){
		return Input.GetKeyDown ("joystick " + joystickNumber + " button 3");
	}
	bool JoystickLB(){
		return Input.GetKeyDown ("joystick " + joystickNumber + " button 4");
	}
	bool JoystickRB(){
		return Input.GetKeyDown ("joystick " + joystickNumber + " button 5");
	}

	Vector3 m_CamForward;
	Vector3 m_Move;
	Vector3 m_Center;
	Vector2 m_PreviousTouchPos;

	float x;
	float y;

    public enum JoystickButton
    {
        A = 0,
        B = 1,
        X = 2,
        Y = 3,
        RB = 5,
        LB = 4,
    }
}
