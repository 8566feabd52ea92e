/*
 * Stores a long under a key via LocalStorage, with the same lazy load, cache and notify-on-set
 * flow as the other typed properties. Unlike them it has no implicit conversion, so callers read
 * Value. It offers two ways to subscribe that add to the same delegate.
 */
using System;

namespace Assets.Scripts.Storage.Properties
{
    public class LongStorageProperty : BaseProperty<long>
    {
        private readonly string _key;
        private readonly long _defaultValue;
        /// <summary>
        /// Null marks a value not yet read; the first get fills it from storage or the default.
        /// </summary>
        private long? _cacheVal;
        private Action<long> _action;

        public LongStorageProperty(string key, long defaultValue = 0)
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        public override long Value
        {
            get
            {
                if (_cacheVal == null)
                {
                    _cacheVal = LocalStorage.GetLong(_key, _defaultValue);
                }
                return _cacheVal.Value;
            }
            set
            {
                _cacheVal = value;
                LocalStorage.SetLong(_key, value);
                if (_action != null)
                {
                    _action(value);
                }
            }
        }

        /// <summary>
        /// Adds to the same delegate as Subscribe, so a handler added here is removed by
        /// Unsubscribe.
        /// </summary>
        public void AddOnChanged(Action<long> onChanged)
        {
            _action += onChanged;
        }

        public override void Subscribe(Action<long> action)
        {
            _action += action;
        }

        public override void Unsubscribe(Action<long> action)
        {
            _action -= action;
        }
    }
}
