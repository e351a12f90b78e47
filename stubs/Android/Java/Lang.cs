// Stands in for Java.Lang (Mono.Android): Object, the base of the host's objects (a string converts to it);
// ICharSequence and String.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() { }
        public static implicit operator Object(string value) => value == null ? null : new String(value);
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
