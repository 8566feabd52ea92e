/*
 * A clickable bonus entry: Start writes its coin amount into the label, and a click hands the
 * whole item to the extra-coins window.
 */
using Velnotia;
using UnityEngine;
using UnityEngine.UI;

public class ExtraCoinsItem : MonoBehaviour
{
    public ExtraCoinsUIController.BonusType BonusType;
    public int CoinsAmount;

    public Text CoinsLable;

	void Start ()
	{
	    CoinsLable.text = CoinsAmount.ToString();
	}

    public void OnClick()
    {
        ExtraCoinsUIController.Instance.ItemClicked(this);
    }
}
