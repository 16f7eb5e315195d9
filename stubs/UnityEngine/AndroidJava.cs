/*
 * Stand-in for the Unity engine's AndroidJavaClass/AndroidJavaObject: calls go by reflection to
 * the C# replacement registered for the Java class name (see stubs/Android).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Names the Java class that a C# replacement stands in for.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        private static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
        internal readonly Type m_Type;
        internal readonly object m_Instance;

        /// <summary>Registers the C# replacement of a Java class.</summary>
        public static void RegisterClass(string javaClassName, Type replacement) { classes[javaClassName] = replacement; }

        internal static Type Lookup(string className)
        {
            if (classes.Count == 0)
            {
                foreach (Type type in typeof(AndroidJavaObject).Assembly.GetTypes())
                {
                    foreach (JavaClassAttribute a in type.GetCustomAttributes(typeof(JavaClassAttribute), false)) classes[a.Name] = type;
                }
            }
            if (!classes.TryGetValue(className, out Type t)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return t;
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Type = Lookup(className);
            m_Instance = Activator.CreateInstance(m_Type, args.Select(Unwrap).ToArray());
        }

        protected AndroidJavaObject(Type type, object instance)
        {
            m_Type = type;
            m_Instance = instance;
        }

        private static object Unwrap(object o) { return o is AndroidJavaObject j ? j.m_Instance : o; }

        private static object Wrap(object value, Type wanted)
        {
            if (value == null) return null;
            if (typeof(AndroidJavaObject).IsAssignableFrom(wanted) && !(value is AndroidJavaObject)) return new AndroidJavaObject(value.GetType(), value);
            return value;
        }

        private object Invoke(string method, bool isStatic, object[] args, Type returns)
        {
            object[] raw = args.Select(Unwrap).ToArray();
            MethodInfo m = m_Type.GetMethods(Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == raw.Length);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + method);
            try
            {
                return Wrap(m.Invoke(isStatic ? null : m_Instance, raw), returns);
            }
            catch (TargetInvocationException e)
            {
                throw new AndroidJavaException(e.InnerException.Message);
            }
        }

        private object Field(string name, bool isStatic, Type returns)
        {
            BindingFlags flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            object target = isStatic ? null : m_Instance;
            PropertyInfo p = m_Type.GetProperty(name, flags);
            object value = p != null ? p.GetValue(target) : m_Type.GetField(name, flags)?.GetValue(target);
            return Wrap(value, returns);
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, false, args, typeof(void)); }
        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, false, args, typeof(T)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, true, args, typeof(void)); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, true, args, typeof(T)); }
        public T Get<T>(string fieldName) { return (T)Field(fieldName, false, typeof(T)); }
        public T GetStatic<T>(string fieldName) { return (T)Field(fieldName, true, typeof(T)); }
        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's releases the reference it holds to
        /// the Java object.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Lookup(className), null) { }
    }

    /// <summary>
    /// Sealed and holding only the interface name in this stub, whereas Unity's AndroidJavaProxy is
    /// subclassed so that Java calls on the interface reach the C# methods.
    /// </summary>
    public sealed class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}
