/*
 * Loads assets through Unity's Resources.Load and logs an error when an asset is not found. An
 * optional cache is keyed by the path string. LoadPrefab puts the Prefabs folder in front of the
 * path and then goes through Load. The cache and logger are static and are set up once by the
 * static constructor, so cached assets stay referenced for as long as the class lives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityLogger;

namespace Assets.Scripts
{
    public static class ResourceManager
    {
        private const string PrefabFolder = "Prefabs";

        private static readonly ILog Log;
        private static readonly Dictionary<string, Object> _cache; 

        static ResourceManager()
        {
            _cache = new Dictionary<string, Object>();
            Log = LogManager.GetLogger("ResourceManager");
        }

        public static T Load<T>(string path, bool cache = false) where T : Object
        {
            // The cache is consulted only when the caller passes cache=true, so a path cached
            // earlier is still reloaded by a call that passes false.
            if (cache && _cache.ContainsKey(path))
            {
                return (T) _cache[path];
            }

            var res = Resources.Load<T>(path);
            if (res == null)
            {
                Log.ErrF("Failed to load resousrce {0}", path);
                return null;
            }
            
            // A failed load has already returned null, so null is never stored and a later call
            // tries Resources.Load again.
            if (cache)
            {
                _cache[path] = res;
            }

            return res;
        }

        public static T LoadPrefab<T>(string path, bool cache = false) where T : Object
        {
            return Load<T>(ConcatPath(PrefabFolder, path), cache);
        }

        private static string ConcatPath(string a, string b)
        {
            // For example, LoadPrefab("Enemy") asks Resources for "Prefabs/Enemy".
            return string.Format("{0}/{1}", a, b);
        }
    }
}
