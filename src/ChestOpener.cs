/*
 * Opens a chest once, the first time a player enters its trigger. It plays the open animation,
 * sends OnChestOpened to this object's components and drops loot if a LootDropper is attached.
 */
using UnityEngine;

public class ChestOpener : MonoBehaviour
{
    public Animator animator;
    
    [HideInInspector]
    public bool _isOpened = false;

    void Awake()
    {
    }

    /// <summary>
    /// Can also be called on its own to show the opened state without dropping loot.
    /// </summary>
    public void SetOpened()
    {
        _isOpened = true;
        animator.SetTrigger("HasOpened");
    }

    void OnTriggerEnter(Collider other)
    {
        if (!RpgUtils.IsPlayer(other.gameObject))
            return;

        if (!_isOpened)
        {
            SetOpened();
            SendMessage("OnChestOpened");
            
            var lootDrop = GetComponent<LootDropper>();
            if (lootDrop != null)
            {
                lootDrop.DropLoot();
            }
        }
    }
}
