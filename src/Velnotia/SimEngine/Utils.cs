// Game's own scene helpers: kept objects, position markers, terrain points and sprites from files.
using System.IO;
using UnityEngine;

namespace Velnotia.SimEngine
{
    public static class Utils
    {
        /// <summary>
        /// Only root objects survive a scene load, so the object is detached first.
        /// </summary>
        public static void DontDestroyOnLoad(GameObject go)
        {
            if (go.transform.parent != null)
            {
                go.transform.SetParent(null);
            }
            Object.DontDestroyOnLoad(go);
        }

        /// <summary>
        /// The scene's PositionMarker whose Tag is the given one, or null.
        /// </summary>
        public static GameObject FindPositionMarker(string tag)
        {
            foreach (var marker in Object.FindObjectsOfType<PositionMarker>())
            {
                if (marker.Tag == tag)
                {
                    return marker.gameObject;
                }
            }
            return null;
        }

        public static Transform FindMarkerTransform(string tag)
        {
            var marker = FindPositionMarker(tag);
            return marker != null ? marker.transform : null;
        }

        public static void AssignTransformNoScale(Transform target, Transform source)
        {
            target.position = source.position;
            target.rotation = source.rotation;
        }

        /// <summary>
        /// Casts straight down from pos; on a hit, point is the ground under pos. Falls back to the
        /// active terrain's height there.
        /// </summary>
        public static bool GetTerrainPoint(Vector3 pos, ref Vector3 point)
        {
            RaycastHit hit;
            if (Physics.Raycast(pos, Vector3.down, out hit))
            {
                point = hit.point;
                return true;
            }
            if (Terrain.activeTerrain != null)
            {
                point = new Vector3(pos.x, Terrain.activeTerrain.SampleHeight(pos) + Terrain.activeTerrain.transform.position.y, pos.z);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A sprite over the whole image file at path, or null when it can't be read.
        /// </summary>
        public static Sprite GetSprite(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(File.ReadAllBytes(path)))
            {
                return null;
            }
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
