// Stands in for UnityEngine.AssetBundle: a bundle file is read for the scene paths ("Assets/....unity") it names.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        private static readonly Regex ScenePath = new Regex(@"Assets/[A-Za-z0-9_ ./\-]+?\.unity", RegexOptions.Compiled);

        private string path;
        private string[] scenePaths;

        // Null when the file is missing or the same file is already loaded, as Unity answers.
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            string full = Path.GetFullPath(path);
            if (loaded.ContainsKey(full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            string content = Encoding.Latin1.GetString(File.ReadAllBytes(full));
            var bundle = new AssetBundle
            {
                path = full,
                scenePaths = ScenePath.Matches(content).Cast<Match>().Select(m => m.Value).Distinct().ToArray()
            };
            bundle.name = Path.GetFileNameWithoutExtension(path);
            loaded[full] = bundle;
            return bundle;
        }

        internal static void UnloadAll() { loaded.Clear(); }

        public string[] GetAllScenePaths() { return (string[])scenePaths.Clone(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(path);
        }
    }
}
