using System;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    /// <summary>
    /// Encapsulates all required information for a metadata field.
    /// </summary>
    public class MetadataField
    {
        #region Properties
        #region Element
        /// <summary>
        /// The element name of the field.
        /// </summary>
        public string Element { get; private set; }
        #endregion

        #region IshLevel
        /// <summary>
        /// The level where the field is defined.
        /// </summary>
        public IshLevel IshLevel { get; private set; }
        #endregion

        #region Value
        /// <summary>
        /// Yer good olde XDOM/string value.
        /// CAUTION: Object value may be more accurate, especially numbers due to local number format, hence discouraged!
        /// </summary>
        private string _value;

        /// <summary>
        /// The value of the field.
        /// </summary>
        public object Value { get; private set; }
        #endregion

        #region IshValueType
        /// <summary>
        /// The type of the value of the field.
        /// </summary>
        public IshValueType IshValueType { get; private set; }
        #endregion

        #region IshFieldType
        /// <summary>
        /// The field type of the field.
        /// </summary>
        public FieldType FieldType { get; private set; }
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor creating MetadataField
        /// </summary>
        public MetadataField(string element, IshLevel ishLevel, string value, object objectValue, IshValueType ishValueType, FieldType fieldType)
        {
            this.Element = element;
            this.IshLevel = ishLevel;
            // The string form, returned by ToString, is kept separately from the object value.
            this._value = value;
            this.Value = objectValue;
            this.IshValueType = ishValueType;
            this.FieldType = fieldType;
        }
        #endregion

        public override string ToString()
        {
            // Returns the string form, not Value; it may be null if null was passed in.
            return _value;
        }
    }
}
