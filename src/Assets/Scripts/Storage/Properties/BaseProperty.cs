/*
 * Contract for the storage properties: a readable, writable Value and subscribe/unsubscribe for
 * change callbacks, which BaseBinding depends on.
 */
using System;

namespace Assets.Scripts.Storage.Properties
{
    public abstract class BaseProperty<T>
    {
        public abstract T Value { get; set; }

        public abstract void Subscribe(Action<T> action);

        public abstract void Unsubscribe(Action<T> action);
    }
}
