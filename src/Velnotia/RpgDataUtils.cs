/*
 * Static wrappers that store and read int, string and float preference values and delete one or
 * all keys, delegating each call to ObscuredPrefs; getters return the given default when a key is
 * absent.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Velnotia
{
	public class RpgDataUtils
	{
		public static void SetInt (string key, int value)
		{
            ObscuredPrefs.SetInt(key, value);
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			return ObscuredPrefs.GetInt(key, defaultValue);
		}

		public static void SetString (string key, string value)
		{
            ObscuredPrefs.SetString(key, value);
		}

		/// <summary>
		/// The string default is empty, and the numeric getters default to zero.
		/// </summary>
		public static string GetString (string key, string defaultValue = "")
		{
            return ObscuredPrefs.GetString(key, defaultValue);
		}

		public static void SetFloat (string key, float value)
		{
            ObscuredPrefs.SetFloat(key, value);
		}

		public static float GetFloat (string key, float defaultValue = 0f)
		{
            return ObscuredPrefs.GetFloat(key, defaultValue);
		}

		public static void DeleteKey (string key)
		{
            ObscuredPrefs.DeleteKey(key);
		}

		public static void DeleteAll ()
		{
            ObscuredPrefs.DeleteAll();
		}
	}
}
