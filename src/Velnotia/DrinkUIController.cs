/*
 * A plain show and hide window kept as a single static instance. Open and Close toggle Root
 * directly and skip the base click sound and OnOpened hook.
 */
using UnityEngine;

namespace Velnotia
{ 
    public class DrinkUIController : AbstractUIConroller
    {
        public static DrinkUIController Instance;

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Debug.LogFormat("[{0}] : copy was deleted", name);
                // Destroy(this) removes only this duplicate component, not its GameObject.
                Destroy(this);
                return;
            }

            Instance = this;
        }

        public override void Open()
        {
            SetInfoWindow(true);
        }

        public override void Close()
        {
            SetInfoWindow(false);
        }
    }
}
