// Game's own two-state button image: each press shows the other sprite.
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class SpriteChanger : MonoBehaviour
    {
        public Image Image;
        public Sprite First;
        public Sprite Second;

        private bool _isSecond;

        public void Press()
        {
            _isSecond = !_isSecond;
            Image.sprite = _isSecond ? Second : First;
        }
    }
}
