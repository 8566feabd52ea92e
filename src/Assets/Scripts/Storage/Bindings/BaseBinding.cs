/*
 * A MonoBehaviour base that ties a UI component to a public static BaseProperty<T> field named by
 * the inspector string Path, written as "TypeName.FieldName". On enable it looks the field up by
 * reflection, hands the current value to the subclass's UpdateInternal, and subscribes so that
 * each later set of the property reaches it too. On disable it unsubscribes. Any lookup error is
 * logged and leaves the component doing nothing.
 */
using System;
using System.Reflection;
using Assets.Scripts.Storage.Properties;
using UnityEngine;
using UnityLogger;

namespace Assets.Scripts.Storage.Bindings
{
    public abstract class BaseBinding<T> : MonoBehaviour
    {
        private static ILog Log = LogManager.GetLogger("BaseBinding");
        public string Path;

        private bool _inited;
        private BaseProperty<T> _prop;

        private void Init()
        {
            if (!_inited)
            {
                // Splitting on every dot means the type name may contain no dot: "Settings.Volume"
                // gives two parts, while a namespace-qualified "Game.Settings.Volume" gives three
                // and is rejected.
                var path = Path.Split('.');
                if (path.Length != 2)
                {
                    Log.Err("Path is incorrect");
                    return;
                }
                var clazz = path[0];
                var field = path[1];
                var type = Type.GetType(clazz);
                if (type != null)
                {
                    // Only public static fields are searched, which is why GetValue below is
                    // passed null instead of an instance.
                    var fieldInfo = type.GetField(field,
                        BindingFlags.Public | BindingFlags.Static);
                    if (fieldInfo != null)
                    {
                        var val = fieldInfo.GetValue(null);
                        // The 'as' cast yields null when the field holds a property of a different
                        // T, such as an IntStorageProperty read by a StringBinding, and that case
                        // is logged below.
                        _prop = val as BaseProperty<T>;
                        if (_prop == null)
                        {
                            Log.ErrF("Field {0} has incorrect type", field);
                        }
                    }
                    else
                    {
                        Log.ErrF("Field not found: {0}", field);
                    }
                }
                else
                {
                    Log.ErrF("Class not found: {0}", clazz);
                }
            }
        }

        public abstract void UpdateInternal(T value);

        protected virtual void OnEnable()
        {
            Init();
            if (_prop != null)
            {
                // Pushing the value before subscribing makes the view match the stored data even
                // if the property is never set afterwards.
                UpdateInternal(_prop.Value);
                _prop.Subscribe(UpdateInternal);
            }
        }

        protected virtual void OnDisable()
        {
            if (_prop != null)
            {
                // Removing the handler stops a static property that outlives this component from
                // calling into it once it is disabled or destroyed.
                _prop.Unsubscribe(UpdateInternal);
            }
        }
    }
}
