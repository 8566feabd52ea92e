/*
 * Persists a reference-type object under a key as serialised data through LocalStorage, caching
 * the deserialised instance. It does not derive from BaseProperty, so bindings cannot attach to
 * it; change handlers use AddOnChanged and RemoveOnChanged instead. Setting Value caches the same
 * instance, stores it and notifies handlers.
 */
using System;

namespace Assets.Scripts.Storage.Properties
{
    public class ObjectStorageProperty<T> where T : class
    {
        private readonly string _key;
        private T _cacheVal;
        private Action<T> _action;

        public ObjectStorageProperty(string key)
        {
            _key = key;
        }

        public T Value
        {
            get
            {
                // Because null also means "not loaded", a key that is absent or fails to
                // deserialise keeps returning null and is looked up in storage again on every get.
                if (_cacheVal == null)
                {
                    _cacheVal = LocalStorage.GetObject<T>(_key);
                }
                return _cacheVal;
            }
            set
            {
                _cacheVal = value;
                LocalStorage.SetObject(_key, value);
                if (_action != null)
                {
                    _action(value);
                }
            }
        }

        public void AddOnChanged(Action<T> onChanged)
        {
            _action += onChanged;
        }

        public void RemoveOnChanged(Action<T> onChanged)
        {
            _action -= onChanged;
        }
    }
}
