/*
 * Declares an empty, internal, sealed attribute class.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    sealed class EmbeddedAttribute : Attribute { }
}
