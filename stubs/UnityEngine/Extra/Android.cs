// Stands in for UnityEngine's Android Java bridge (AndroidJavaClass/AndroidJavaObject) and UnityException: off-device, every Java object fails to be made.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new UnityException("AndroidJavaObject " + className + ": Java is only available on an Android device.");
        }

        public T Call<T>(string methodName, params object[] args) { throw new UnityException("Java is only available on an Android device."); }
        public T GetStatic<T>(string fieldName) { throw new UnityException("Java is only available on an Android device."); }
        /// <summary>
        /// Does nothing here; Unity releases the object's Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
