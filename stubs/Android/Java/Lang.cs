// Stands in for Java.Lang (Mono.Android): Object, the base of the host's objects; ICharSequence and String.
using System;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        public IntPtr Handle => IntPtr.Zero;
        public void Dispose() { }
    }

    public interface ICharSequence
    {
        int Length();
        string ToString();
    }

    public class String : Object, ICharSequence
    {
        readonly string _Value;
        public String(string value) { _Value = value ?? ""; }
        public int Length() => _Value.Length;
        public override string ToString() => _Value;
    }
}

namespace Java.Lang
{
    public partial class Object
    {
        public static implicit operator Object(string value) => value == null ? null : new String(value);
    }
}
