/*
 * Writes a message to the Unity console, prefixed with the given object's name.
 */
using UnityEngine;

public class LogUtils
{
    static public void Log (MonoBehaviour o, string msg)
    {
        Debug.Log (string.Format("['{0}'] : '{1}' ", o.name, msg));
    }
}
