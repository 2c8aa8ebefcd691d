// Stand-in for UnityEngine's AndroidJavaClass/AndroidJavaObject: the device side is absent; every call is logged and answers the default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string mClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            mClassName = className;
            Host.LogAndroid(className, "<init>", args);
        }

        internal AndroidJavaObject(string className, bool quiet) { mClassName = className; }

        public void Call(string methodName, params object[] args) { Host.LogAndroid(mClassName, methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Host.LogAndroid(mClassName, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Host.LogAndroid(mClassName, methodName, args); return Answer<T>(methodName); }
        public T GetStatic<T>(string fieldName) { Host.LogAndroid(mClassName, fieldName, null); return Answer<T>(fieldName); }

        /// <summary>The default; a Java object answer is a stand-in object so that calls on it are logged too.</summary>
        private T Answer<T>(string member)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
            {
                return (T)(object)new AndroidJavaObject(mClassName + "." + member, true);
            }
            return default(T);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
