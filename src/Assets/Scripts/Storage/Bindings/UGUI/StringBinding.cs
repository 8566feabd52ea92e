/*
 * Copies each string value of the bound property unchanged into the Text component found on the
 * same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityLogger;

namespace Assets.Scripts.Storage.Bindings.UGUI
{
    public class StringBinding : BaseBinding<string>
    {
        private Text _label;

        private void Awake()
        {
            _label = GetComponent<Text>();
        }

        public override void UpdateInternal(string value)
        {
            _label.text = value;
        }
    }
}
