// Engine stand-in: the Android bridge (AndroidJavaClass, AndroidJavaObject). Calls go by method name to the C#
// stand-in of the device's native layer (stubs/Native); the one native class answers every class's getInstance.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly object target;

        internal AndroidJavaObject(object target) { this.target = target; }

        public void Call(string methodName, params object[] args) { Invoke(target, methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(target, methodName, args)); }

        protected static T Convert<T>(object result)
        {
            if (result == null) return default(T);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(result);
            return result is T t ? t : (T)System.Convert.ChangeType(result, typeof(T));
        }

        protected static object Invoke(object target, string methodName, object[] args)
        {
            Type type = target as Type ?? target.GetType();
            BindingFlags flags = BindingFlags.Public | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
            MethodInfo m = type.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new MissingMethodException(type.Name, methodName);
            ParameterInfo[] ps = m.GetParameters();
            object[] converted = args.Select((a, i) => a == null || ps[i].ParameterType.IsInstanceOfType(a) ? a : System.Convert.ChangeType(a, ps[i].ParameterType)).ToArray();
            return m.Invoke(target is Type ? null : target, converted);
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose frees the JNI reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// The class name is ignored: unlike Unity, which finds the named Java class, every
        /// instance stands for the one native class.
        /// </summary>
        public AndroidJavaClass(string className) : base(null) { }

        public T GetStatic<T>(string fieldName)
        {
            return Convert<T>(typeof(Native.NativeActivity).GetProperty(fieldName).GetValue(null));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(typeof(Native.NativeActivity), methodName, args));
        }
    }
}
