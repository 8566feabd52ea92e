// Stands in for UnityEngine.Terrain: a flat terrain at its object's height (no height map is loaded).
using System.Linq;

namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        // The first enabled terrain of the scene, as Unity picks it.
        public static Terrain activeTerrain { get { return FindObjectsOfType<Terrain>().FirstOrDefault(t => t.isActiveAndEnabled); } }

        // Height above the terrain's own position at the point: flat ground, so zero.
        public float SampleHeight(Vector3 worldPosition) { return 0f; }
    }
}
