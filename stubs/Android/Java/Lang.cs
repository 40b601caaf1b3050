// Stand-in for the Java.Lang binding namespace (Mono.Android): the base object of bound types, strings, runnables.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public Object() { }
        /// <summary>A .NET value carried as a Java object (boxed numbers, strings, arrays).</summary>
        internal object Value;
        /// <summary>
        /// The name is the .NET full type name, not the Java class name Mono.Android would give.
        /// </summary>
        public Class Class => new Class(GetType());
        /// <summary>
        /// Nothing is released here; in Mono.Android, disposing frees the handle to the Java peer.
        /// </summary>
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
        public override string ToString() => Value != null ? System.Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture) : base.ToString();
        public override bool Equals(object o) => Value != null && o is Object j ? Equals(Value, j.Value) : base.Equals(o);
        public override int GetHashCode() => Value?.GetHashCode() ?? base.GetHashCode();

        public static Object FromArray<T>(T[] value) => new Object { Value = value };
        public T[] ToArray<T>() => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<T>((System.Collections.IEnumerable)Value));

        public static implicit operator Object(int v) => new Object { Value = v };
        public static implicit operator Object(string v) => v == null ? null : new String(v);
        public static implicit operator Object(Object[] v) => v == null ? null : new Object { Value = v };
        public static explicit operator int(Object o) => System.Convert.ToInt32(o.Value ?? o.ToString());
        public static explicit operator string(Object o) => o?.ToString();
    }

    public sealed class Class : Object
    {
        readonly System.Type type;
        public Class(System.Type t) { type = t; }
        public string Name => type.FullName;
    }

    public interface ICharSequence : System.IDisposable { }

    public sealed class String : Object, ICharSequence
    {
        public String(string s) { Value = s ?? ""; }
    }

    public interface IRunnable { void Run(); }

    public class Runnable : Object, IRunnable
    {
        readonly System.Action action;
        public void Run() => action();
    }
}
