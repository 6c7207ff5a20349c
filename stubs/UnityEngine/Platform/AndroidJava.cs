// Stand-in for the engine's Android Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNI,
// AndroidJNIHelper, jvalue), answering as a machine without the Java side: a Java call does nothing
// and answers the type's default (a null object, 0, false), a JNI lookup returns a null reference,
// and the callers' own fallbacks (their null checks and catch blocks) run.
using System;

namespace UnityEngine
{
    public struct jvalue
    {
    }

    public class AndroidJavaObject : IDisposable
    {
        protected AndroidJavaObject()
        {
        }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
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
