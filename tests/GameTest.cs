using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velnotia.Tests
{
    /// <summary>
    /// Each test starts the game anew: a reset engine, an empty PlayerPrefs folder and the game's
    /// static state as a new process has it.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "velnotia-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            // No test reaches the outside: web requests go to a closed port on this machine
            // unless a test points them at a stand-in.
            System.Net.Http.HttpClient.DefaultProxy = System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:9/");
            Restart();
        }

        /// <summary>The behaviours' plain static values as the game starts with them.</summary>
        private static readonly Dictionary<FieldInfo, object> InitialValues = new Dictionary<FieldInfo, object>();

        /// <summary>
        /// A restart of the game on the same PlayerPrefs folder: the engine anew, and what a new
        /// process would not have: the behaviours' static state, static event subscribers, static
        /// registries and RpgData's caches; the cub database is read anew, as at start.
        /// </summary>
        protected void Restart()
        {
            EngineLoop.Reset(DataPath);
            foreach (var type in typeof(RpgData).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            {
                bool behaviour = typeof(UnityEngine.Object).IsAssignableFrom(type);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && typeof(IDictionary).IsAssignableFrom(f.FieldType)) ((IDictionary)f.GetValue(null)).Clear();
                    if (f.IsLiteral || f.IsInitOnly || f.FieldType == typeof(UnityLogger.ILog)) continue;
                    if (type == typeof(RpgData) && f.Name.EndsWith("Cache"))
                    {
                        f.SetValue(null, f.FieldType.IsValueType ? Convert.ChangeType(-1, f.FieldType) : null);
                    }
                    else if (behaviour || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        bool plain = f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string);
                        if (plain && !InitialValues.ContainsKey(f)) InitialValues[f] = f.GetValue(null);
                        f.SetValue(null, plain ? InitialValues[f] : null);
                    }
                }
            }
            CubDatabase.Load();
        }

        public void Dispose()
        {
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
