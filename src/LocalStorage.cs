/*
 * Static facade that forwards every typed get and set to one IStorage backend, created in the
 * static constructor as a PlayerPrefsStorage. The storage properties and their bindings all reach
 * stored data through here, so changing that one assignment changes where all of it lives.
 * Defaults given by callers pass straight to the backend.
 */
using UnityEngine;

public static class LocalStorage
{
    /// <summary>
    /// Assigned once when the class is first used and never replaced, so all callers share one
    /// backend.
    /// </summary>
    private static readonly IStorage _storageImpl;

    static LocalStorage()
    {
        _storageImpl = new PlayerPrefsStorage();
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return _storageImpl.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        _storageImpl.SetInt(key, value);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return _storageImpl.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        _storageImpl.SetString(key, value);
    }

    public static float GetFloat(string key, float defaultValue = 0.0f)
    {
        return _storageImpl.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        _storageImpl.SetFloat(key, value);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        return _storageImpl.GetBool(key, defaultValue);
    }

    public static void SetBool(string key, bool value)
    {
        _storageImpl.SetBool(key, value);
    }

    /// <summary>
    /// Has no default parameter; a missing key gives whatever the backend returns, default(T) for
    /// PlayerPrefsStorage.
    /// </summary>
    public static T GetObject<T>(string key)
    {
        return _storageImpl.GetObject<T>(key);
    }

    public static void SetObject<T>(string key, T obj)
    {
        _storageImpl.SetObject(key, obj);
    }

    /// <summary>
    /// Unlike the other getters the fallback is required, so every caller must supply one.
    /// </summary>
    public static long GetLong(string key, long defaultvalue)
    {
        return _storageImpl.GetLong(key, defaultvalue);
    }

    public static void SetLong(string key, long value)
    {
        _storageImpl.SetLong(key, value);
    }
}
