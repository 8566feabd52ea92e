/*
 * Applies this button's skin index to the cub, then highlights the button in the cub color window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia.Skins
{
    public class CubChangeSkinButtonController : AbstractChangeSkinButtonController
    {
        public override void OnChangeBtnAction()
        {
            CubSkinChangerUIController.Instance.ChangeSkin(index);
            CubChangeColorUIController.I.Press(index);
        }
    }
}
