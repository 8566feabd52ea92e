/*
 * Persists an int under its key through LocalStorage and caches it after the first read, falling
 * back to the constructor default when the key is absent. Setting Value updates the cache, writes
 * storage and then invokes subscribers such as an IntBinding, in that order, so handlers that read
 * Value see the new number. An implicit conversion to int exposes Value directly.
 */
using System;

namespace Assets.Scripts.Storage.Properties
{
    public class IntStorageProperty : BaseProperty<int>
    {
        private readonly string _key;
        private readonly int _defaultValue;
        /// <summary>
        /// Stays null until loaded, which separates "not yet read" from a stored 0.
        /// </summary>
        private int? _cacheVal;
        private Action<int> _action;

        public IntStorageProperty(string key, int defaultValue = 0)
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        public override int Value
        {
            get
            {
                if (_cacheVal == null)
                {
                    _cacheVal = LocalStorage.GetInt(_key, _defaultValue);
                }
                return _cacheVal.Value;
            }
            set
            {
                _cacheVal = value;
                LocalStorage.SetInt(_key, value);
                if (_action != null)
                {
                    _action(value);
                }
            }
        }

        public override void Subscribe(Action<int> action)
        {
            _action += action;
        }

        public override void Unsubscribe(Action<int> action)
        {
            _action -= action;
        }

        public static implicit operator int(IntStorageProperty prop)
        {
            return prop.Value;
        }
    }
}
