using UnityEngine;

namespace Velnotia.SimEngine
{
    /// <summary>
    /// Marks the player's animal for the simple animal AI, which chases and hits it.
    /// </summary>
    [RequireComponent(typeof(AnimalBehaviorTest))]
    public class PlayerControllerTest : MonoBehaviour
    {
        public static AnimalBehaviorTest playerObject;

        private void Awake()
        {
            playerObject = GetComponent<AnimalBehaviorTest>();
        }
    }
}
