/*
 * Implements DataIoInterface by forwarding each call to Unity's PlayerPrefs, storing bools as the
 * integers 1 and 0.
 */
using UnityEngine;

namespace Velnotia.SimEngine.Persistence
{
    /**
     * Interface to Unity's builtin PlayerPrefs I/O
     */
    public class IOPlayerPrefs : DataIoInterface
    {
        public IOPlayerPrefs()
        {
        }

        // === DataIoInterface ===

        public int GetInt(string key)
        {
            // No default argument is passed, so a missing key returns 0.
            return PlayerPrefs.GetInt(key);
        }

        public void SetInt(string key, int val)
        {
            PlayerPrefs.SetInt(key, val);
        }

        public float GetFloat(string key)
        {
            return PlayerPrefs.GetFloat(key);
        }

        public void SetFloat(string key, float val)
        {
            PlayerPrefs.SetFloat(key, val);
        }

        public bool GetBool(string key)
        {
            // Only a stored 1 reads as true. A missing key reads as 0, and any other integer also
            // gives false.
            return PlayerPrefs.GetInt(key) == 1;
        }

        public void SetBool(string key, bool val)
        {
            // The same key can also be read with GetInt, which returns 1 or 0.
            PlayerPrefs.SetInt(key, val ? 1 : 0);
        }

        public string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public void SetString(string key, string val)
        {
            PlayerPrefs.SetString(key, val);
        }

        /// <summary>
        /// Lets callers tell a stored zero apart from an absent key, which the getters alone cannot
        /// do.
        /// </summary>
        public bool hasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }
    }
}
