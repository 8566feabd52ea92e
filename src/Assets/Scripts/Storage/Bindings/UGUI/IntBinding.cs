/*
 * Shows the bound int property as decimal text on the Text component that the same GameObject is
 * required to carry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityLogger;

namespace Assets.Scripts.Storage.Bindings.UGUI
{
    [RequireComponent(typeof(Text))]
    public class IntBinding : BaseBinding<int>
    {
        private static ILog Log = LogManager.GetLogger("IntBinding");
        private Text _label;

        private void Awake()
        {
            _label = GetComponent<Text>();
        }

        public override void UpdateInternal(int value)
        {
            _label.text = value.ToString();
        }
    }
}
