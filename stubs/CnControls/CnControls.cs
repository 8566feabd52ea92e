// Stand-in for CnControls (on-screen joystick): axes come from the engine's Input; the joystick takes no touches off-device.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName)
        {
            return Input.GetAxis(axisName);
        }
    }

    public class SimpleJoystick : MonoBehaviour
    {
        /// <summary>No touch ever moves the stand-in stick, so it holds no input of its own to clear.</summary>
        public void ClearInput()
        {
        }
    }
}
