using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Press this button to select the store item
/// </summary>
public class StoreButton : AbstractButton
{
	public StoreItem item;


	void Awake()
	{
		// Awake replaces any item set in the inspector with the StoreItem on this object, or null.
		item = GetComponent<StoreItem>();
	}


	public override void OnBtnClick()
	{
		if (item != null)
		{
            // Uses the static instance, so a StoreController must have run Awake first.
            StoreController.Instance.SetCurrentItem( item );
		}
	}

}
