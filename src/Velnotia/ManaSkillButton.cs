/*
 * Gates a timed skill button on the player's mana. A press on an interactable button while the
 * player is not attacking spends manaCost, resets the restore timer, invokes the skill and starts
 * the base timer. Without enough mana, only OnManaEnded fires.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Velnotia {
    public class ManaSkillButton : TimedButton {
        public int manaCost = 20;
        public UnityEvent OnManaEnded;

        public override void OnPointerDown(PointerEventData eventData) {
            if (Btn.interactable == false) return;

            if(RpgPlayerController.Instance.BEHAVIOR.IsAttacking) return;

            if (RpgPlayerController.Instance.HasEnoughMana(manaCost)) {
                RpgPlayerController.Instance.ReduceMana(manaCost);
                RpgPlayerController.Instance.ResetRestoreTimer();

                Invoke();
                base.OnPointerDown(eventData);
            }
            else {
                if(OnManaEnded != null) {
                    OnManaEnded.Invoke();
                }
            }
        }
    }
}
