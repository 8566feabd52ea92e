/*
 * Gives subclasses one shared instance of T through the protected mInstance property, resolved on
 * first use. With none in the scene it creates a GameObject named after T that persists across
 * scene loads. With exactly one it adopts and renames it. With several it logs an error, destroys
 * them all and returns null for that access.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{

    private static T _mInstance;
    protected static Singleton<T> mInstance
    {
        get
        {
            // Unity's null check also treats a destroyed instance as missing, so it is looked up
            // again.
            if (!_mInstance)
            {
                T[] foundInstances = FindObjectsOfType<T>();

                if (foundInstances.Length == 0)
                {
                    var go = new GameObject(typeof(T).Name, typeof(T));
                    _mInstance = go.GetComponent<T>();
                    DontDestroyOnLoad(go);
                }
                else if (foundInstances.Length == 1)
                {
                    _mInstance = foundInstances[0];
                    _mInstance.gameObject.name = typeof(T).Name;
                }
                else
                {
                    Debug.LogError("You have more than one " + typeof(T).Name + " in the scene. You only need 1, it's a singleton!");
                    foreach (T instance in foundInstances)
                    {
                        Destroy(instance.gameObject);
                    }
                }
            }

            return _mInstance;
        }
        set { _mInstance = value as T; }
    }
}
