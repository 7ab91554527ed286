// Stand-in for Java.Lang.Object, Java.Lang.* helpers and Java.Interop.Export of Xamarin.Android:
// a plain .NET base class that can also box a .NET value (as Java.Lang.String and friends do).
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        private readonly object m_oValue;

        public Object() { }
        internal Object(object oValue) { m_oValue = oValue; }

        /// <summary>The boxed .NET value of a wrapper made by the implicit conversions, else null.</summary>
        internal object Unwrap() { return m_oValue; }

        public static Object Wrap(object oValue)
        {
            if (oValue == null || oValue is Object) return (Object)oValue;
            return new Object(oValue);
        }

        public static implicit operator Object(string s) { return s == null ? null : new Object(s); }
        public static explicit operator string(Object o) { return o?.m_oValue as string ?? o?.ToString(); }
        public static explicit operator int(Object o) { return Convert.ToInt32(o.m_oValue); }

        public override string ToString() { return m_oValue != null ? m_oValue.ToString() : base.ToString(); }
        public override bool Equals(object o)
        {
            if (m_oValue == null) return ReferenceEquals(this, o);
            return o is Object oo && Equals(m_oValue, oo.m_oValue);
        }
        public override int GetHashCode() { return m_oValue != null ? m_oValue.GetHashCode() : base.GetHashCode(); }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }

    public interface IRunnable { void Run(); }
}

namespace Java.Interop
{
    /// <summary>Marks a method that layout XML names in android:onClick.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }
}
