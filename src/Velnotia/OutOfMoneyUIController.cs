using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{ 
    /// <summary>
    /// Out-of-money notice; a duplicate removes itself in Awake.
    /// </summary>
    public class OutOfMoneyUIController : AbstractUIConroller
    {
        public static OutOfMoneyUIController I;

        void Awake()
        {
            if (I != null && I != this)
            {
                Destroy(this);
                return;
            }
            I = this;
        }

    }
}
