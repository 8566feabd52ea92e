// Stands in for UnityEngine.Transform members src calls beyond the core set (Translate by components).
namespace UnityEngine
{
    public partial class Transform
    {
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
    }
}
