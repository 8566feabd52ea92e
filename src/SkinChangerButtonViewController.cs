/*
 * Tab button visuals and price reset for the skin selection windows.
 */
using UnityEngine;
using UnityEngine.UI;
using Velnotia;

public class SkinChangerButtonViewController : MonoBehaviour {
    
	public Image[] buttons;
    /// <summary>
    /// Gives the button at index its Pressed sprite and every other button its Active sprite from
    /// its BottomButtonTab; an out-of-range index leaves all of them Active.
    /// </summary>
    public void SetPressed(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (i == index)
            {
                buttons[i].sprite = buttons[i].gameObject.GetComponent<BottomButtonTab>().Pressed;
            }
            else
            {
                buttons[i].sprite = buttons[i].gameObject.GetComponent<BottomButtonTab>().Active;
            }
        }
    }

	public void SetCurrentSelectedSkin()
	{
		// Hides the price display in whichever skin windows currently exist.
		if (CharacterWindowUIController.Instance != null)
			CharacterWindowUIController.Instance.SetStateSkinPrice(false);

        if(CubSkinChangerUIController.Instance != null)
        {
            CubSkinChangerUIController.Instance.SetStateSkinPrice(false);
        }
	}

}
