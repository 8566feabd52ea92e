/*
 * On Start, puts the boy or girl sprite on the first Image found on this object or its children,
 * and shows the stored player name; both values are read once from RpgData.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSexSignController : MonoBehaviour
{
    public Text name;
    public Sprite boy;
    public Sprite girl;
    private Image _sign;

    void Start()
    {
        _sign = GetComponentInChildren<Image>();
        if (RpgData.IsPlayerBoy)
        {
            _sign.sprite = boy;
        }
        else
        {
            _sign.sprite = girl;
        }

        name.text = RpgData.PlayerName;
    }
}
