/*
 * Cub skin-color window that keeps its first instance in I, typed as the base controller, and
 * destroys duplicate components.
 */
using UnityEngine;
using I2.Loc;

namespace Velnotia.Skins
{
    public class CubChangeColorUIController : AbstractChangeColorController
    {
        public static AbstractChangeColorController I;

        private void Awake()
        {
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
