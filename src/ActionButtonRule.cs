/*
 * Tints a button's Image with one of two Inspector colors and enables or disables the Button along
 * with it. InitOnStart runs in Start after both components are fetched. Subclasses override the
 * virtual hooks for pointer-down, start-up and enabling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ActionButtonRule : MonoBehaviour, IPointerDownHandler
{
	public Color _activeColor;
	public Color _inActiveColor;

	protected Button _button;
	protected Image _image;

	private void Start()
	{
		_button = GetComponent<Button>();
		_image = GetComponent<Image>();
		InitOnStart();
	}

	public void SetSprite(bool state)
	{
		if(state)
		{
			_image.color = _activeColor;
		}
		else
		{
			_image.color = _inActiveColor;
		}
	}

	public void EnableButton(bool state)
	{
		SetSprite(state);
		EnableState(state);
	}

	public virtual void OnPointerDown(PointerEventData eventData){}
	public virtual void InitOnStart(){}
	public virtual void EnableState(bool state){_button.enabled = state; }
}
