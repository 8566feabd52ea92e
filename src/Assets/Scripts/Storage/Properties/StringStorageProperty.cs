/*
 * Persists a string under a key via LocalStorage with a lazy first read, an in-memory cache, and
 * write-through plus subscriber notification on every set. A missing key yields the default, an
 * empty string unless another is given. It converts implicitly to string through Value.
 */
using System;

namespace Assets.Scripts.Storage.Properties
{
    public class StringStorageProperty : BaseProperty<string>
    {
        private readonly string _key;
        private readonly string _defaultValue;
        /// <summary>
        /// Null doubles as "not loaded", so assigning null leaves the cache empty and the next get
        /// goes back to storage.
        /// </summary>
        private string _cacheVal;
        private Action<string> _action;

        public StringStorageProperty(string key, string defaultValue = "")
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        public override string Value
        {
            get
            {
                if (_cacheVal == null)
                {
                    _cacheVal = LocalStorage.GetString(_key, _defaultValue);
                }
                return _cacheVal;
            }
            set
            {
                _cacheVal = value;
                LocalStorage.SetString(_key, value);
                if (_action != null)
                {
                    _action(value);
                }
            }
        }

        public override void Subscribe(Action<string> action)
        {
            _action += action;
        }

        public override void Unsubscribe(Action<string> action)
        {
            _action -= action;
        }

        public static implicit operator string(StringStorageProperty prop)
        {
            return prop.Value;
        }
    }
}
