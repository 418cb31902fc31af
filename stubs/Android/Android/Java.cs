// Stand-in for Java.Lang (the Android runtime's Java objects: Object with its JNI handle, String,
// Number, Double, Throwable) and the [Register] attribute.
using System;

namespace Android.Runtime
{
    /// <summary>The Java name (and for members the JNI signature) a type or member answers to.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name, string signature = null, string connector = null) { Name = name; Signature = signature; }
        public string Name { get; }
        public string Signature { get; }
    }
}

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object() { Handle = Android.Runtime.JNIEnv.Register(this); }
        public IntPtr Handle { get; }

        /// <summary>Releases the object; subclasses free what they hold in Dispose(bool).</summary>
        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing) { }

        /// <summary>The object a JNI handle stands for (null for a zero handle).</summary>
        public static T GetObject<T>(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class =>
            (T)Android.Runtime.JNIEnv.Lookup(handle);
    }

    public sealed class String : Object
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }

    public abstract class Number : Object
    {
        public abstract float FloatValue();
    }

    public sealed class Double : Number
    {
        readonly double value;
        public Double(double value) { this.value = value; }
        public override float FloatValue() => (float)value;
    }

    /// <summary>A Java throwable; FromException wraps a .NET exception.</summary>
    public class Throwable : Object
    {
        Throwable(string className, string message) { ClassName = className; Message = message; }
        public string ClassName { get; }
        public string Message { get; }

        public static Throwable FromException(System.Exception e) => new Throwable(e.GetType().FullName, e.Message);

        public override string ToString() => Message == null ? ClassName : $"{ClassName}: {Message}";
    }
}
