using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    /// <summary>
    /// Class describing an element requested to be returned from a search.
    /// </summary>
    /// <example>
    /// 1) This example shows an empty IshRequestedFields
    /// <code>
    /// IshRequestedFields ishFields = new IshRequestedFields();
    /// </code>
    /// 2) This example shows the usage of the XML-string based constructor
    /// <code>
    /// IshRequestedFields ishFields = new IshRequestedFields(
    /// @"&lt;ishfields&gt;" +
    /// "  &lt;ishfield name=\"ISHType\" level=\"vers\" ishvaluetype=\"value\" /&gt;" +
    /// "  &lt;ishfield name=\"ISHModifiedOn\" level=\"vers\" ishvaluetype=\"value\" /&gt;" +
    /// "&lt;/ishfields&gt; ");
    /// </code>
    /// 3) The constructor based on an XPathNavigator can be used when using fields from the "Dita Studio"
    /// (e.g. from the addinconfiguration).
    /// <code>
    /// XPathNavigator xPathNavigator;
    /// // Get information from Dita Studio
    /// IshRequestedFields requestedFields = new IshRequestedFields(xPathNavigator);
    /// // Add a custom requested field
    /// filterFields.Add(new IshRequestedField("Dynamisch lijstveld", "lng", "value"));
    /// </code>
    /// </example>
    public class IshRequestedField : BaseIshField, IIshKeyField, IIshField, IIshField<ISHLevel>, ICloneable<IshRequestedField>
    {
        #region Properties
        /// <summary>
        /// Value from the 'level' XML attribute (can be "lng", "act" or "vers").
        /// </summary>
        public ISHLevel IshLevel { get; private set; }

        /// <summary>
        /// Get or Set the type of the value of the field.
        /// </summary>
        public IshValueType IshValueType { get; set; }

        /// <summary>
        /// The field's definition found the metadata configuration.
        /// </summary>
        public IFieldDefinition FieldDefinition { get; private set; }

        /// <summary>
        /// The empty string means the key has not been computed yet. The key is cached once built,
        /// so later changes to IshValueType do not change it.
        /// </summary>
        private string _key = string.Empty;
        /// <summary>
        /// Unique key in FilterFields, used to cache query results
        /// </summary>
        public string Key
        {
            get
            {
                // The key is built on first use, after the constructor has settled IshValueType.
                // For example, level Vers, element ISHType and value type Value give
                // level=element=valuetype joined by '='.
                if (_key == string.Empty)
                {
                    _key = IshRequestedField.GenerateKey(this.FieldDefinition.Element, this.IshLevel, this.IshValueType);
                }
                return _key;
            }
        }
        #endregion

        #region constructors
        #region Using Xpathnavigator as the source of metadata

        /// <summary>
        /// Constructor based on XPathNavigator that points to the ishfield element containing field attributes.
        /// </summary>
        /// <param name="ishField">XPathNavigator containing an &lt;ishfield&gt; element.</param>
        public IshRequestedField(XPathNavigator ishField)
            : base(ishField)
        {
            this.Initialize(ishField);
        }
        #endregion Using Xpathnavigator as the source of metadata

        #region Using proper values as the source of metadata
        /// <summary>
        /// Constructor for IshRequestedField
        /// </summary>
        public IshRequestedField(string element, ISHLevel ishLevel, IshValueType ishValueType, IProjectConfiguration configuration) : base(element, configuration)
        {
            this.Initialize(element, ishLevel, ishValueType);
        }
        /// <summary>
        /// Constructor for IshRequestedField
        /// </summary>
        public IshRequestedField(string element, ISHLevel ishLevel, IshValueType ishValueType) : this(element, ishLevel, ishValueType, null)
        {
        }
        /// <summary>
        /// Constructor for IshRequestedField
        /// </summary>
        public IshRequestedField(string element, ISHLevel ishLevel) : this(element, ishLevel, IshValueType.none)
        {
        }
        /// <summary>
        /// Constructor for IshRequestedField
        /// </summary>
        public IshRequestedField(string element, ISHLevel ishLevel, IProjectConfiguration configuration) : this(element, ishLevel, IshValueType.none, configuration)
        {
        }
        #endregion Using proper values as the source of metadata

        #endregion constructors

        #region IshRequestedField<<operators>>
        /// <summary>
        /// Overridden version of <see cref="object">object</see> type to recognize other IshRequestField classes as equal
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality is by key only, so this field can equal an IshField with the same key. Hash
            // codes use the same key, which keeps them consistent with Equals.
            return this.Equals((obj as IshRequestedField)) || this.Equals((obj as IshField));
        }
        /// <summary>
        /// Checks if two IshRequestField classes are equal based in their respective Key. Used to cache query results.
        /// </summary>
        public bool Equals(IshField field)
        {
            if (field == null) return false;
            return Key == field.Key;
        }
        /// <summary>
        /// Checks equality of a IshRequestField object against another one
        /// </summary>
        public bool Equals(IshRequestedField otherRequestedField)
        {
            if (otherRequestedField == null) return false;
            return Key == otherRequestedField.Key;
        }
        /// <summary>
        /// Overridden version of <see cref="object">object</see> type to recognize other IshRequestField classes as equal
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the lazily built key, so the key is fixed from the first call onward.
            return Key.GetHashCode();
        }
        #endregion IshRequestedField<<operators>>

        #region ICloneable Member
        /// <summary>
        /// Implementation of the ICloneable interface on IshRequestedField.
        /// </summary>
        /// <param name="source">Source element to clone, often 'this'.</param>
        /// <param name="level">Allows to override the cloned level.</param>
        /// <returns>Returns that instance of the IshRequestedField cloned.</returns>
        public IshRequestedField Clone(IshRequestedField source, ISHLevel level)
        {
            // The clone uses the default configuration, and the key is recomputed from the new
            // level.
            return new IshRequestedField(source.Element, level, source.IshValueType);
        }
        #endregion ICloneable Member


        #region private

        /// <summary>
        /// Specific type logic that validates if this fields go through metadata binding required, or creates a log warnig when ishvaluetype configuration differs from FieldDefinition
        /// </summary>
        /// <param name="element">The element name of the field.</param>
        /// <param name="ishLevel">The level where the field is defined.</param>
        /// <param name="ishValueType">The value of the field.</param>
        private void Initialize(string element, ISHLevel ishLevel, IshValueType ishValueType)
        {
            this.IshLevel = ishLevel;
            this.IshValueType = ishValueType;
            this.FieldDefinition = this.Configuration.GetFieldDefinition(element);

            // Unlike filter fields, 'label' is accepted when a field is requested.
            switch (this.IshValueType)
            {
                case IshValueType.id:
                case IshValueType.element:
                    //those 2 are only valid for specific field types
                    if (MetadataBindingHelper.IsFieldBound(this.FieldDefinition.Element))
                    {
                        // Bound fields keep 'id' or 'element' without a field-type check.
                        return;
                    }

                    switch (this.FieldDefinition.Type)
                    {
                        case FieldType.LOV:
                        case FieldType.CardReference:
                        case FieldType.Card:
                            break;
                        default:
                            // On non-combo fields, 'id' and 'element' fall back to 'value' with a
                            // warning, before the key is built.
                            _logService.Warn("Field '" + element + "' only supports ishvaluetype 'value'. The ishvaluetype '" + IshValueType.ToString() + "' will be ignored.");
                            this.IshValueType = IshValueType.value;
                            break;
                    }
                    break;
                case IshValueType.none:
                case IshValueType.value:
                case IshValueType.label:
                    break;
                default:
                    throw new NotImplementedException(string.Format("Unknown IshValueType value: '{0}'", ishValueType));
            }
        }

        /// <summary>
        /// Specific xml conversion logic that will extract the xml attribute value for level and convert it to the right types/enum members
        /// </summary>
        /// <param name="ishField">Xml string containing the XML data to parse into the properties</param>
        private void Initialize(XPathNavigator ishField)
        {
            string levelStr = ishField.GetAttribute("level", string.Empty);
            // A missing or empty level becomes ISHLevel.None.
            ISHLevel ishLevel = levelStr?.Length > 0 ? RalreRa.Configuration.Enumerations.ConvertToISHLevel(levelStr) : ISHLevel.None;

            IshValueType ishValueType = GetValueType(ishField);

            Initialize(this.Element, ishLevel, ishValueType);
        }

        /// <summary>
        /// Builds the unique key used in IshRequestedFields and for cached queries.
        /// </summary>
        public static string GenerateKey(string fieldElement, ISHLevel ishLevel, IshValueType ishValueType)
        {
            // The format is level, element and value type joined by '='. Lookups by key must use
            // the same three parts, so None and Vers produce different keys.
            return string.Format("{0}={1}={2}", RalreRa.Configuration.Enumerations.ToStringFast(ishLevel), fieldElement, RalreRa.Configuration.Enumerations.ToStringFast(ishValueType));
        }

        private static readonly ILogService _logService = LogService.Create(null);
        #endregion private
    }
}
