// Stand-in for Android.Runtime.JNIEnv, JValue, JniHandleOwnership and ResourceIdManager: a small
// handle table. Every Java.Lang.Object, class and method gets a handle; FindClass finds the
// stand-in type whose [Register] name matches, GetMethodID the method (or "<init>" constructor)
// whose [Register] name and signature match, and NewObject / Call*Method invoke it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    /// <summary>
    /// Only TransferLocalRef is defined in this stub, while the Xamarin.Android enum also has
    /// DoNotTransfer and TransferGlobalRef; GetObject here ignores the value.
    /// </summary>
    public enum JniHandleOwnership { TransferLocalRef = 1 }

    /// <summary>One argument of a JNI call: a Java object.</summary>
    public struct JValue
    {
        internal readonly object Value;
        /// <summary>
        /// Takes only a Java object in this stub, unlike Xamarin.Android's JValue, which also has
        /// constructors for primitives such as int, bool and double.
        /// </summary>
        public JValue(Java.Lang.Object value) { Value = value; }
    }

    public static partial class JNIEnv
    {
        /// <summary>
        /// Handles here are indexes into this list, with slot 0 left null so a zero handle looks up
        /// null. Entries are never removed, unlike JNI references, which can be deleted.
        /// </summary>
        static readonly List<object> handles = new List<object> { null };
        static readonly Dictionary<object, IntPtr> memberHandles = new Dictionary<object, IntPtr>();
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

        internal static IntPtr Register(object o)
        {
            lock (handles) { handles.Add(o); return (IntPtr)(handles.Count - 1); }
        }

        public static object Lookup(IntPtr handle)
        {
            lock (handles) { return handles[(int)handle]; }
        }

        /// <summary>The one handle of a class or method (the same member always gets the same handle).</summary>
        static IntPtr HandleOf(object member)
        {
            lock (handles)
            {
                if (!memberHandles.TryGetValue(member, out var handle)) memberHandles[member] = handle = Register(member);
                return handle;
            }
        }

        /// <summary>The stand-in type registered under a Java name such as "a/b/C", or null. Looks in
        /// this assembly, then in the loaded assemblies that reference it.</summary>
        internal static Type FindType(string javaName)
        {
            lock (classes)
            {
                if (classes.TryGetValue(javaName, out var found)) return found;
                var own = typeof(JNIEnv).Assembly;
                var assemblies = new[] { own }.Concat(AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a != own && a.GetReferencedAssemblies().Any(n => n.Name == own.GetName().Name)));
                foreach (var assembly in assemblies)
                {
                    Type[] types;
                    try { types = assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    found = types.FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name == javaName);
                    if (found != null) break;
                }
                return classes[javaName] = found;
            }
        }

        public static IntPtr FindClass(string classname)
        {
            var type = FindType(classname) ?? throw new TypeLoadException($"java.lang.NoClassDefFoundError: {classname}");
            return HandleOf(type);
        }

        public static IntPtr GetObjectClass(IntPtr jobject)
        {
            var o = Lookup(jobject) ?? throw new NullReferenceException("GetObjectClass: null object handle");
            return HandleOf(o.GetType());
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            var type = Lookup(kls) as Type ?? throw new ArgumentException("GetMethodID: not a class handle");
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            bool Matches(MemberInfo m)
            {
                var r = m.GetCustomAttribute<RegisterAttribute>(false);
                return r != null && r.Name == name && r.Signature == signature;
            }
            MethodBase found = null;
            if (name == "<init>")
                found = type.GetConstructors(flags).FirstOrDefault(Matches);
            else
                for (var t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(flags).FirstOrDefault(Matches);
            if (found == null) throw new MissingMethodException($"java.lang.NoSuchMethodError: no method {name}{signature} in {type.FullName}");
            return HandleOf(found);
        }

        public static IntPtr NewObject(IntPtr jclass, IntPtr jmethod, params JValue[] parms)
        {
            var ctor = Lookup(jmethod) as ConstructorInfo ?? throw new ArgumentException("NewObject: not a constructor handle");
            return HandleOfResult(ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, Arguments(ctor, parms), null));
        }

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) =>
            HandleOfResult(Invoke(jobject, jmethod, parms));

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) =>
            Invoke(jobject, jmethod, parms);

        static object Invoke(IntPtr jobject, IntPtr jmethod, JValue[] parms)
        {
            var method = Lookup(jmethod) as MethodInfo ?? throw new ArgumentException("Call*Method: not a method handle");
            var target = Lookup(jobject) ?? throw new NullReferenceException("Call*Method: null object handle");
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, Arguments(method, parms), null);
        }

        /// <summary>Passes each argument's underlying object; a Java string becomes a string.</summary>
        static object[] Arguments(MethodBase method, JValue[] parms)
        {
            var parameters = method.GetParameters();
            if (parameters.Length != parms.Length) throw new ArgumentException($"{method.Name}: expected {parameters.Length} arguments, got {parms.Length}");
            var args = new object[parms.Length];
            for (int i = 0; i < parms.Length; i++)
            {
                var value = parms[i].Value;
                var type = parameters[i].ParameterType;
                if (value is Java.Lang.String s && type == typeof(string)) args[i] = s.ToString();
                else args[i] = value;
            }
            return args;
        }

        static IntPtr HandleOfResult(object result)
        {
            if (result == null) return IntPtr.Zero;
            if (result is string s) result = new Java.Lang.String(s);
            return result is Java.Lang.Object o ? o.Handle : Register(result);
        }
    }

    /// <summary>Refreshes resource ids of library Resource classes; nothing to refresh here.</summary>
    public static class ResourceIdManager
    {
        /// <summary>
        /// Does nothing in this stub, whereas in Xamarin.Android it refreshes the app's generated
        /// Resource id values.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
