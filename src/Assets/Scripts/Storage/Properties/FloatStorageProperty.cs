/*
 * Holds a float persisted under one key through LocalStorage, read lazily and then served from a
 * cache. A missing key yields the default passed to the constructor, 0 unless given. Each
 * assignment stores the value, writes it through, and notifies every subscriber with the new
 * number. It can be read as a plain float through its implicit operator.
 */
using System;

namespace Assets.Scripts.Storage.Properties
{
    public class FloatStorageProperty : BaseProperty<float>
    {
        private readonly string _key;
        private readonly float _defaultValue;
        /// <summary>
        /// Empty until the first get or set; afterwards gets return this without touching storage.
        /// </summary>
        private float? _cacheVal;
        private Action<float> _action;

        public FloatStorageProperty(string key, float defaultValue = 0.0f)
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        public override float Value
        {
            get
            {
                if (_cacheVal == null)
                {
                    _cacheVal = LocalStorage.GetFloat(_key, _defaultValue);
                }
                return _cacheVal.Value;
            }
            set
            {
                _cacheVal = value;
                LocalStorage.SetFloat(_key, value);
                if (_action != null)
                {
                    _action(value);
                }
            }
        }

        public override void Subscribe(Action<float> action)
        {
            _action += action;
        }

        public override void Unsubscribe(Action<float> action)
        {
            _action -= action;
        }

        public static implicit operator float(FloatStorageProperty prop)
        {
            return prop.Value;
        }
    }
}
