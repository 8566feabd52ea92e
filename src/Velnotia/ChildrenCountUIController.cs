// Game's own notice that a further cub needs a higher level.
using UnityEngine.UI;

namespace Velnotia
{
    public class ChildrenCountUIController : AbstractUIConroller
    {
        public static ChildrenCountUIController I;

        public Text RequiredLevelLabel;

        private void Awake()
        {
            I = this;
        }

        public override void OnOpened()
        {
            RequiredLevelLabel.text = Velnotia.Config.GameConfig.MinSecondChildLevel.ToString();
        }
    }
}
