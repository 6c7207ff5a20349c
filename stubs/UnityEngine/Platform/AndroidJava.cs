// Stand-in for the engine's Android Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNI,
// AndroidJNIHelper, jvalue), answering as a Java side that does nothing: each call is logged (class,
// method, arguments) and does nothing; where Java hands back an object (an activity, ...) it answers
// an object that does the same. A value (a number, a flag, a string) it has none to give: the call
// throws, as the bridge does when a Java call fails, and the caller's catch runs. A JNI lookup
// returns a null reference, and the callers' own fallbacks run.
using System;

namespace UnityEngine
{
    public struct jvalue
    {
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string m_className;

        internal AndroidJavaObject(string className)
        {
            m_className = className;
        }

        public void Call(string methodName, params object[] args) { Log(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(Log(methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(Log(methodName, args)); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(Log(fieldName, null)); }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Dispose() { }

        public override string ToString() { return m_className; }

        string Log(string member, object[] args)
        {
            Debug.Log("java: " + m_className + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
            return m_className + "." + member;
        }

        static T Answer<T>(string member)
        {
            if (typeof(T) != typeof(AndroidJavaObject))
                throw new InvalidOperationException("java: " + member + " gives no " + typeof(T).Name);
            return (T)(object)new AndroidJavaObject(member);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNI
    {
        // JNI_ERR: there is no Java VM to attach to.
        public static int AttachCurrentThread() { return -1; }
        public static IntPtr FindClass(string name) { return IntPtr.Zero; }
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return IntPtr.Zero; }
        public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return null; }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return IntPtr.Zero; }
    }
}
