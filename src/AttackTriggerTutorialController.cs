/*
 * When the player enters this trigger, it ends the current tutorial block and disables itself so
 * it fires once. It also hides the joystick and reveals the quests button.
 */
using UnityEngine;
using Velnotia;

public class AttackTriggerTutorialController : MonoBehaviour
{

    private void OnTriggerEnter(Collider other) {
        if(!RpgUtils.IsPlayer(other.gameObject))
            return;
        
        TutorialController.I.EndTutorialBlock();
        gameObject.SetActive(false);
        GameTutorialUIController.Instance.SetJoystick(false);
        GameTutorialUIController.Instance.ShowQuestsBtn.SetActive(true);
    }
}
