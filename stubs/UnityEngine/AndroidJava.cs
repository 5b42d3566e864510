// Stand-in for the Unity engine's Java bridge (AndroidJavaObject, AndroidJavaClass): the device is not here, so every call is recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One call made to the device: on which object, which member, with which arguments.</summary>
    public sealed class AndroidCall
    {
        public AndroidJavaObject target;
        public string method;
        public object[] args;
    }

    /// <summary>
    /// A Java object on a device that is not here. Each call is recorded, in order, on the object and in
    /// the shared log, and answers the default of its type; a call that answers an object gives a new
    /// recorded object named after the call.
    /// </summary>
    public class AndroidJavaObject
    {
        public static readonly List<AndroidCall> log = new List<AndroidCall>();

        public readonly string className;
        public readonly object[] constructorArgs;
        public readonly List<AndroidCall> calls = new List<AndroidCall>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            constructorArgs = args;
        }

        public void Call(string methodName, params object[] args) { record(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return answer<T>(record(methodName, args)); }

        public void CallStatic(string methodName, params object[] args) { record(methodName, args); }

        public T GetStatic<T>(string fieldName) { return answer<T>(record(fieldName, new object[0])); }

        AndroidCall record(string member, object[] args)
        {
            var call = new AndroidCall { target = this, method = member, args = args ?? new object[0] };
            calls.Add(call);
            log.Add(call);
            return call;
        }

        static T answer<T>(AndroidCall call)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(call.target.className + "." + call.method);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
