// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy, AndroidJNI...): no Android
// device exists. Calls do nothing (unless a plug-in stand-in put its Java side in JavaSide); a call returning a Java
// object answers a plain empty object, arrays are empty and other values are their defaults.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_className;
        public AndroidJavaObject(string className, params object[] args) { m_className = className; }
        internal static T Nothing<T>()
        {
            Type t = typeof(T);
            if (t == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("null");
            if (t == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass("null");
            if (t.IsArray) return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
            return default(T);
        }
        /// <summary>The Java side of the app's own plug-ins, by method name: a plug-in stand-in puts here what the call does
        /// on the device (such as answering through SendMessage); calls without an entry do nothing.</summary>
        public static readonly System.Collections.Generic.Dictionary<string, Action<object[]>> JavaSide = new System.Collections.Generic.Dictionary<string, Action<object[]>>();
        public void Call(string methodName, params object[] args) { if (JavaSide.TryGetValue(methodName, out Action<object[]> call)) call(args); }
        public T Call<T>(string methodName, params object[] args) => Nothing<T>();
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Nothing<T>();
        public T Get<T>(string fieldName) => Nothing<T>();
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) => Nothing<T>();
        public void SetStatic<T>(string fieldName, T val) { }
        public IntPtr GetRawObject() => IntPtr.Zero;
        public IntPtr GetRawClass() => IntPtr.Zero;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args) => null;
        public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) => null;
    }

    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
        public AndroidJavaException(string message, string javaStackTrace) : base(message) { }
    }

}
