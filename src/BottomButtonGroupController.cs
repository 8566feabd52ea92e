/*
 * Makes a row of tab buttons look exclusive by swapping sprites read from each button's
 * BottomButtonTab. SetCurrentSelectedSkin hides the skin price on whichever of two window
 * controllers exists.
 */
using Velnotia;
using UnityEngine;
using UnityEngine.UI;

public class BottomButtonGroupController : MonoBehaviour
{
    public Button[] buttons;

    /// <summary>
    /// The button at index gets Pressed and every other button gets Active; an index outside the
    /// array leaves all of them Active.
    /// </summary>
    public void SetPressed(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
            if (i == index)
                buttons[i].GetComponent<Image>().sprite = buttons[i].gameObject.GetComponent<BottomButtonTab>().Pressed;
            else
                buttons[i].GetComponent<Image>().sprite = buttons[i].gameObject.GetComponent<BottomButtonTab>().Active;
    }

    public void SetCurrentSelectedSkin()
    {
        if (CharacterWindowUIController.Instance != null)
            CharacterWindowUIController.Instance.SetStateSkinPrice(false);

        if (CubSkinChangerUIController.Instance != null)
            CubSkinChangerUIController.Instance.SetStateSkinPrice(false);
    }
}
