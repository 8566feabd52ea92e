// Game's own cub details window: the current cub's bars, and its button once the cub is grown.
using UnityEngine;

namespace Velnotia
{
    public class CubDetailsUIController : AbstractUIConroller
    {
        public static CubDetailsUIController Instance;

        public GameObject GrownCubButton;

        private void Awake()
        {
            Instance = this;
        }

        public void SetBtnState(bool state)
        {
            GrownCubButton.SetActive(state);
        }
    }
}
