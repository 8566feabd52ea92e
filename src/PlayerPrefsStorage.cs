/*
 * Implements IStorage on Unity's PlayerPrefs. Int, float and string map directly onto PlayerPrefs
 * calls. Bool is kept as an int 1 or 0, long as its decimal string since PlayerPrefs has no long
 * type, and objects as JsonUtility JSON text. Bool, long and object reads check HasKey first so
 * that the caller's default, not a PlayerPrefs default, applies to a missing key.
 */
using System;
using UnityEngine;
using UnityLogger;

public class PlayerPrefsStorage : IStorage
{
    private static ILog Log = LogManager.GetLogger("PlayerPrefsStorage");

    public PlayerPrefsStorage()
    {
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public float GetFloat(string key, float defaultValue = 0.0f)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public bool GetBool(string key, bool defaultValue = false)
    {
        // Without the HasKey check a missing key would read as 0, i.e. false, even when the caller
        // asked for a default of true; any stored int other than 1 reads as false.
        if (!PlayerPrefs.HasKey(key)) return defaultValue;
        return PlayerPrefs.GetInt(key) == 1;
    }

    public void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public T GetObject<T>(string key)
    {
        // Missing keys and JSON that fails to parse both return default(T), which is null for the
        // class types ObjectStorageProperty uses.
        if (!PlayerPrefs.HasKey(key)) return default(T);
        try
        {
            var json = PlayerPrefs.GetString(key);
            return JsonUtility.FromJson<T>(json);
        }
        catch (Exception ex)
        {
            Log.Err(ex.Message);
            return default(T);
        }
    }

    public void SetObject<T>(string key, T obj)
    {
        var json = JsonUtility.ToJson(obj);
        PlayerPrefs.SetString(key, json);
    }

    public long GetLong(string key, long defaultvalue)
    {
        if (!PlayerPrefs.HasKey(key)) return defaultvalue;
        // long.Parse throws if the stored text is not a decimal long, for example an empty string.
        return long.Parse(PlayerPrefs.GetString(key));
    }

    public void SetLong(string key, long value)
    {
        // For example 1234567890123 is stored as the text "1234567890123", which GetLong parses
        // back.
        PlayerPrefs.SetString(key, value.ToString());
    }
}
