/*
 * Works as a trigger pickup. When a player touches it, it applies its type's effect and destroys
 * itself; only COINS has an effect, adding amount to RpgData.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Collectible : MonoBehaviour
{
    public int amount = 0;

    public enum CollectibleType
    {
        NONE,
        HEALTH_POTION,
        MANA_POTION,
        COINS,
        WATCH_VIDEO,

    }

    public CollectibleType type = CollectibleType.NONE;


    private LazyLoadProperty<TextMesh> _tm = new LazyLoadProperty<TextMesh>();

    /// <summary>
    /// The child TextMesh is looked up on first access only. A missing one is logged once and null
    /// is cached, so later reads return null without searching again.
    /// </summary>
    public TextMesh Text
    {
        get
        {
            if (!_tm.isInited)
            {
                _tm.isInited = true;
                _tm.value = GetComponentInChildren<TextMesh>();

                if (_tm.value == null)
                    Debug.LogError("Component missong: " + name);
            }

            return _tm.value;
        }
    }

    public void SetCoinsAmount(int coins)
    {
        type = CollectibleType.COINS;
        amount = coins;
        Text.text = amount + " Coins";
    }
    

    /// <summary>
    /// Forces the collider into trigger mode so OnTriggerEnter fires. It also refreshes the label
    /// for coin pickups set in the inspector, so amount 5 shows "5 Coins".
    /// </summary>
    void Awake()
    {
        GetComponent<Collider>().isTrigger = true;
        if (type == CollectibleType.COINS)
            SetCoinsAmount(amount);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject) == false)
            return;

        switch (type)
        {
            case CollectibleType.NONE:
                break;
            case CollectibleType.HEALTH_POTION:
                break;
            case CollectibleType.MANA_POTION:
                break;
            case CollectibleType.COINS:
                RpgData.AddCoins(amount);
                break;
            case CollectibleType.WATCH_VIDEO:
                break;
        }


        Destroy(gameObject);
    }
}
