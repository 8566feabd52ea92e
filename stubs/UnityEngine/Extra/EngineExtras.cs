// Stands in for the Unity player's start-up state of the engine parts outside Core (input, screen, quality, bundles, GUI, lighting).
namespace UnityEngine
{
    public static class EngineExtras
    {
        // Puts input, screen, quality, loaded bundles and render settings back as a fresh player starts them.
        public static void Reset()
        {
            Input.ResetInputAxes();
            Input.mousePosition = Vector3.zero;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            TouchScreenKeyboard.hideInput = false;
            Screen.Reset();
            QualitySettings.Reset();
            AssetBundle.UnloadAll();
            RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
            RenderSettings.fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
    }
}
