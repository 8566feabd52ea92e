using UnityEngine;

namespace Velnotia.Skins
{
    public class PlayerChangeColorUIController : AbstractChangeColorController
    {
        public static PlayerChangeColorUIController I;

        private void Awake()
        {
            // A duplicate destroys only this component, and the first instance stays registered.
            if (I != null && I != this)
            {
                Destroy(this);
            }
            else
            {
                I = this;
            }
        }
    }
}
