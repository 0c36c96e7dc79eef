using System;

namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related information about an ISHField errors</summary>
    public class RelatedInfoIshField : Base.BaseRelatedInfo
    {
        /// <summary>Name of the IshField, new value</summary>
        public string Name { get; }
        /// <summary>IshLevel: Logical, Version, Document, Folder, Returnvalue,... null</summary>
        public string IshLevel { get; }
        /// <summary>Value of the value</summary>
        public object Value { get; }

        /// <summary>Type of the value when you expect to see, null when not specified</summary>
        public Type ValueType { get; }

        /// <summary>
        /// Nothing is validated; value defaults to null, and valueType may be null when no type is
        /// expected. The parameter order differs from the property order, so pass value last.
        /// </summary>
        public RelatedInfoIshField(string name, string ishLevel, Type valueType, object value = null)
        {
            Name = name;
            IshLevel = ishLevel;
            Value = value;
            ValueType = valueType;
        }
    }
}
