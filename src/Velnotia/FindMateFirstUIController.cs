using UnityEngine;
using UnityEngine.Playables;

namespace Velnotia
{
    /// <summary>
    /// Prompt shown before breeding when the player has no mate; duplicates remove themselves.
    /// </summary>
    public class FindMateFirstUIController : AbstractUIConroller
    {
        public static FindMateFirstUIController I;

        void Awake() {
            if (I != null && I != this) {
                Destroy(this);
                return;
            }
            I = this;
        }

    }
}
