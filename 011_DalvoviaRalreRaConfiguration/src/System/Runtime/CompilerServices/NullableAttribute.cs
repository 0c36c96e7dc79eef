/*
 * Declares internal copies of the two attributes that record nullable reference annotations.
 * NullableAttribute stores flag bytes per annotated position, and NullableContextAttribute stores
 * one flag for a whole scope.
 */
#pragma warning disable 1591

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte i) 
        {
            // A single byte is wrapped in a one-element array, so readers always see NullableFlags
            // as an array.
            NullableFlags = new byte[1] { i };
        }

        public NullableAttribute(byte[] i)
        {
            NullableFlags = i;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte i)
        {
            Flag = i;
        }
    }
}
