/*
 * When disabled, reapplies the saved skin to the menu skin changer, replacing any preview shown
 * there.
 */
using UnityEngine;

public class SkinDefaultChanger : MonoBehaviour
{
	private void OnDisable()
	{
		SkinManager.Instance.MenuSkinChanger.ChangeSkin(SkinManager.GetLastSkinById(SkinManager.Instance.MenuSkinChanger.Id));
	}
}
