using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// .NET Standard 2.0 lacks this type, and the compiler finds it by full name. Flag bytes: 0
    /// oblivious, 1 not annotated, 2 annotated.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | 
        AttributeTargets.GenericParameter | AttributeTargets.Parameter | 
        AttributeTargets.Property | AttributeTargets.ReturnValue, 
        AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        // Internal copy of our allocated NullableFlags array
        public readonly byte[] NullableFlags;

        // Same constructor signature as compiler-generated, that just allocates the internal NullableFlags array
        public NullableAttribute(byte e)
        {
            NullableFlags = new byte[]{e};
        }

        // Same constructor signature as compiler-generated, that directly sets the internal NullableFlags array
        public NullableAttribute(byte[] e)
        {
            // One byte per type position, outermost first: Dictionary<string, string?> gives {1,
            // 1, 2}.
            NullableFlags = e;
        }
    }

    /// <summary>
    /// Sets the default flag for members inside that carry no NullableAttribute of their own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        // Internal copy of our allocated Flag
        public readonly byte Flag;

        // Same constructor signature as compiler-generated, that just allocates the internal Flag field
        public NullableContextAttribute(byte e)
        {
            Flag = e;
        }
    }
}
