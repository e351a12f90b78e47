using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Local declaration of the attribute C# uses for nullable annotations, so it can be emitted
    /// when the platform lacks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    sealed class NullableAttribute : Attribute
    {
        // Holds the state of the annotation on the pertinent type and its children.
        public readonly byte[] NullableFlags;

        /// <summary>
        /// A single flag applies to the whole type.
        /// </summary>
        public NullableAttribute(byte b)
        {
            NullableFlags = new byte[] { b };
        }

        /// <summary>
        /// One flag per type and type argument, in order. The array is stored as given, not copied.
        /// </summary>
        public NullableAttribute(byte[] b)
        {
            NullableFlags = b;
        }
    }
}
