// Stands in for the Unity engine's rendering components (Renderer family, Camera, Light, Canvas, CanvasRenderer,
// RenderSettings, Gizmos): they hold what is set; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial
        {
            get { return m_Materials.FirstOrDefault(); }
            set { m_Materials = new[] { value }; }
        }
        // Reading materials gives this renderer's own copies, as Unity instantiates them on first access.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    if (m_Materials[i] != null && !m_Materials[i].name.EndsWith(" (Instance)"))
                    {
                        m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                    }
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float[] layerCullDistances { get; set; } = new float[32];
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        // The enabled camera tagged MainCamera, as Unity finds it.
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        // Nothing is drawn: the target texture keeps what it holds.
        public void Render() { }

        // The ray from the camera through the screen point (perspective projection).
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray starts at the camera's position here, whereas Unity starts it on the near
            // clip plane.
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = position.x / pixelWidth * 2f - 1f, ny = position.y / pixelHeight * 2f - 1f;
            return new Ray(transform.position, transform.rotation * new Vector3(nx * t * aspect, ny * t, 1f));
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component
    {
        private float m_Alpha = 1f;

        public void SetAlpha(float alpha) { m_Alpha = alpha; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Each draw call does nothing here, whereas Unity shows gizmos in the Scene view.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
