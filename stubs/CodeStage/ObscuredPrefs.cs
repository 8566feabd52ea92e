// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: values kept encrypted in PlayerPrefs.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        const string Secret = "ACTkStandIn";

        public static Action onAlterationDetected;

        public static void SetInt(string key, int value)
        {
            Write(key, "i", value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s = Read(key, "i");
            int v;
            return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Write(key, "s", value ?? string.Empty);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Read(key, "s") ?? defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Write(key, "f", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s = Read(key, "f");
            float v;
            return s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static void SetBool(string key, bool value)
        {
            Write(key, "b", value ? "1" : "0");
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            string s = Read(key, "b");
            return s != null ? s == "1" : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(Encrypt(key));
        }

        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }

        static void Write(string key, string type, string value)
        {
            // The stored value carries its key, so a value changed by hand or copied under another
            // key is seen as altered; it carries its type, so a read of another type gets the default.
            PlayerPrefs.SetString(Encrypt(key), Encrypt(key + ":" + type + ":" + value));
        }

        static string Read(string key, string type)
        {
            string storedKey = Encrypt(key);
            if (!PlayerPrefs.HasKey(storedKey))
            {
                return null;
            }
            string plain = Decrypt(PlayerPrefs.GetString(storedKey, string.Empty));
            if (plain == null || !plain.StartsWith(key + ":", StringComparison.Ordinal) || plain.Length < key.Length + 3)
            {
                if (onAlterationDetected != null)
                {
                    onAlterationDetected();
                }
                return null;
            }
            string rest = plain.Substring(key.Length + 1);
            return rest.StartsWith(type + ":", StringComparison.Ordinal) ? rest.Substring(type.Length + 1) : null;
        }

        static string Encrypt(string value)
        {
            return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value)));
        }

        static string Decrypt(string value)
        {
            try
            {
                return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(value)));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        static byte[] Xor(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= (byte)Secret[i % Secret.Length];
            }
            return data;
        }
    }
}
