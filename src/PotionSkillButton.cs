/*
 * On pointer down, spends one potion of the selected type from RpgData's saved counts. Only when a
 * potion was there does it call Invoke and then the base TimedButton handling. A button that is
 * not interactable, or an empty stock, does nothing.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;

public class PotionSkillButton : TimedButton
{
    public enum PotionType
    {
        POTION_MANA,
        POTION_HEALTH
    }

    public PotionType potionType = PotionType.POTION_HEALTH;

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (!Btn.interactable)
        {
            return;
        }

        switch (potionType)
        {
            case PotionType.POTION_MANA:
                if (RpgData.ManaPotionAmount > 0)
                {
                    // The decrement goes through the RpgData setter, so the new count is saved and
                    // OnPotionsChanged fires before Invoke runs.
                    RpgData.ManaPotionAmount--;
                    Invoke();
                    base.OnPointerDown(eventData);
                }
                break;
            case PotionType.POTION_HEALTH:
                if (RpgData.HealthPotionAmount > 0)
                {
                    RpgData.HealthPotionAmount--;
                    Invoke();
                    base.OnPointerDown(eventData);
                }
                break;
        }
    }
}
