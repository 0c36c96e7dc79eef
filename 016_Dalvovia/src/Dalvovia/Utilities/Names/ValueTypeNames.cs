using System;

namespace Dalvovia.Utilities.Names
{
    /// <summary>
    /// ValueType constants
    /// </summary>
    /// <remarks>
    /// Related to Dalvovia.ISHRemote.Interfaces.ISHType
    /// </remarks>
    public static class ValueTypeNames
    {
        /// <summary>
        /// Values are lowercase and matched exactly, so their case must be kept.
        /// </summary>
        public const string Element = "element";
        public const string Id = "id";
        public const string Label = "label";
        public const string None = "";
        public const string Value = "value";
    }
}
