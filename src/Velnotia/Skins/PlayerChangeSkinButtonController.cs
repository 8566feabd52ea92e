/*
 * Applies this button's skin index through the character window, then highlights the button in the
 * player color window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia.Skins
{
    public class PlayerChangeSkinButtonController : AbstractChangeSkinButtonController
    {
        public override void OnChangeBtnAction()
        {
            CharacterWindowUIController.Instance.ChangeSkin(index);
            PlayerChangeColorUIController.I.Press(index);
        }
    }
}
