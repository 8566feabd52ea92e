// Game's own home-island hints: breeding first needs a mate.
using UnityEngine;

namespace Velnotia
{
    /// <summary>
    /// Awake stores the latest instance in the static Instance; ShowFindMateFirst calls Open on
    /// FindMateFirstUIController.I when it is set, and otherwise does nothing.
    /// </summary>
    public class HomeTutorialUIController : MonoBehaviour
    {
        public static HomeTutorialUIController Instance;

        private void Awake()
        {
            Instance = this;
        }

        public void ShowFindMateFirst()
        {
            if (FindMateFirstUIController.I != null)
            {
                FindMateFirstUIController.I.Open();
            }
        }
    }
}
