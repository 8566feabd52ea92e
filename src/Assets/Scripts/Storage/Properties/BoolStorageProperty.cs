/*
 * Keeps a bool in LocalStorage under a fixed key, loading it on first read and caching it in
 * memory afterwards. The first get returns the stored value or the constructor default. Every set
 * updates the cache, writes storage and calls all subscribers, even when the value has not
 * changed. The implicit conversion lets an instance be used directly where a bool is expected.
 */
using System;

namespace Assets.Scripts.Storage.Properties
{
    public class BoolStorageProperty : BaseProperty<bool>
    {
        private readonly string _key;
        private readonly bool _defaultValue;
        /// <summary>
        /// Null means storage has not been read yet; once a get or set has run it stays non-null,
        /// so storage is read at most once per instance.
        /// </summary>
        private bool? _cacheVal;
        private Action<bool> _action;

        public BoolStorageProperty(string key, bool defaultValue = false)
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        public override bool Value
        {
            get
            {
                if (_cacheVal == null)
                {
                    _cacheVal = LocalStorage.GetBool(_key, _defaultValue);
                }
                return _cacheVal.Value;
            }
            set
            {
                _cacheVal = value;
                LocalStorage.SetBool(_key, value);
                if (_action != null)
                {
                    _action(value);
                }
            }
        }

        public override void Subscribe(Action<bool> action)
        {
            _action += action;
        }

        public override void Unsubscribe(Action<bool> action)
        {
            _action -= action;
        }

        public static implicit operator bool(BoolStorageProperty prop)
        {
            return prop.Value;
        }
    }
}
