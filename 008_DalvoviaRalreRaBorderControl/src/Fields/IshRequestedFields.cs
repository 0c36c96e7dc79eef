using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    /// <summary>
    /// List of requested fields.
    /// Used to limit the requested fields in the XML response resulting from a XML request
    /// (think read/readmetadata).
    /// </summary>
    /// <example>
    /// 1) This example shows an empty IshRequestedFields
    /// <code>
    /// IshRequestedFields ishFields = new IshRequestedFields();
    /// </code>
    /// 2) This example shows the usage of the XML-string based constructor
    /// <code>
    /// IshRequestedFields ishFields = new IshRequestedFields(@"
    /// &lt;ishfields&gt; 
    /// &lt;ishfield name=\"ISHType\" level=\"vers\" ishvaluetype=\"value\" /&gt; 
    /// &lt;ishfield name=\"ISHModifiedOn\" level=\"vers\" ishvaluetype=\"value\" /&gt;
    /// &lt;/ishfields&gt; ");
    /// </code>
    /// </example>
    public class IshRequestedFields : BaseIshFields<IshRequestedField>
    {
        #region public static IshRequestedFields Empty
        /// <summary>
        /// When an IshRequestedFields instance is required while no metadata is available Empty returns an empty <see cref="IshRequestedFields"/> instance.
        /// </summary>
        static public IshRequestedFields Empty { get { return new IshRequestedFields(); } }
        #endregion

        #region public indexer ishFields[fieldElement, ishLevel, ishValueType] which is efficient for field discovery

        /// <summary>
        /// Very quick GetValue for registered IshFields, where exact fieldElement, ishLevel and ishValueType match on the IshField, does not add a new IshField.
        /// When fieldElement matches the field, you get a hit. When ishLevel and ishValueType are unclear, just call 
        /// GetValue(fieldElement, ISHLevel.None, IshValueType.None) and only get 1 hit, the field that was added for
        /// GetValue(fieldElement, ISHLevel.Vers, IshValueType.value) or GetValue(fieldElement, ISHLevel.Language, IshValueType.value) or...
        ///
        /// Or if you know the precise level and value type, call exact GetValue(fieldElement, ISHLevel.Language, IshValueType.value), etc.
        /// 
        /// This indexer is unknown in IShFields, but is not required in the visibility of IshFields.IshFieldsList (probably more important in the unit test visibility)
        /// 
        /// Internal indexer, do not use outside of BorderControlServices, it does not throw SystemException in case of faulty use!
        /// </summary>
        public IshRequestedField this[string fieldElement, ISHLevel ishLevel, IshValueType ishValueType] { get { return this.IshFields[IshRequestedField.GenerateKey(fieldElement, ishLevel, ishValueType)]; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor without arguments.
        /// </summary>
        public IshRequestedFields()
        {
        }
        /// <summary>
        /// Constructor for IshRequestedFields
        /// </summary>
        /// <param name="requestedFields">A list of requested fields to add</param>
        public IshRequestedFields(params IshRequestedField[] requestedFields)
        {
            foreach (IshRequestedField field in requestedFields)
            {
                // The override below runs, so duplicate keys are skipped.
                AddIshField(field);
            }
        }
        /// <summary>
        /// Constructor based on an XML string.
        /// </summary>
        /// <param name="xmlRequestedMetadata">Xml string containing an optional ishfields container.</param>
        public IshRequestedFields(string xmlRequestedMetadata)
            : base(xmlRequestedMetadata)
        {
        }
        #endregion

        #region public bool Exists(fieldElement, ishLevel, ishValueType)
        /// <summary>
        /// Very quick Exists for registered IshFields, where exact fieldElement, ishLevel and ishValueType match on the IshField.
        /// </summary>
        public bool Exists(string fieldElement, ISHLevel ishLevel, IshValueType ishValueType)
        {
            // Exact match only; a field added with None will not match a lookup with Vers.
            return IshFields.ContainsKey(IshRequestedField.GenerateKey(fieldElement, ishLevel, ishValueType));
        }

        /// <summary>
        /// Very quick Exists for registered IshFields, where the element, ishLevel and ishValueType of the requested field match on the IshField.
        /// </summary>
        public bool Exists(IshRequestedField requestedField)
        {
            // Uses the field's current IshValueType, which may differ from its cached Key if the
            // type was changed after the key was built.
            return Exists(requestedField.Element, requestedField.IshLevel, requestedField.IshValueType);
        }
        #endregion

        #region public bool TryGetValue(fieldElement, ishLevel, ishValueType, out ishField)
        /// <summary>
        /// Very quick TryGetValue for registered IshFields, where exact fieldElement, ishLevel and ishValueType match on the IshField, does not add a new IshField.
        /// 
        /// This indexer is unknown in IShFields, but is not required in the visibility of IshFields.IshFieldsList (probably more important in the unit test visibility)
        /// 
        /// Internal indexer, do not use outside of BorderControlServices, it does not throw SystemException in case of faulty use!
        /// </summary>
        // <param name="fieldElement">Element name of the field to lookup.</param>
        // <param name="ishLevel">Value of level field to lookup.</param>
        // <param name="ishValueType">Value of type of value field to lookup.</param>
        // <param name="ishField">Returns the IshRequestedField OR NULL if not exists</param>
        // <returns>True if a match is found. False if not.</returns>
        public bool TryGetValue(string fieldElement, ISHLevel ishLevel, IshValueType ishValueType, out IshRequestedField ishField)
        {
            string key = IshRequestedField.GenerateKey(fieldElement, ishLevel, ishValueType);
            return IshFields.TryGetValue(key, out ishField);
        }

        /// <summary>
        /// Very quick TryGetValue for registered IshFields, where exact fieldElement and ishLevel match on the IshField, and does not bother on ishValueType.
        /// 
        /// Internal indexer, do not use outside of BorderControlServices
        /// Scenario usage is metadatakeys map to a IshField; some occasions still require to retrieve ISHLevel to use in ddlist or picklist types of search
        /// </summary>
        // <param name="fieldElement">Element name of the field to lookup.</param>
        // <param name="ishLevel">Value of level field to lookup.</param>
        // <param name="ishField">Returns the IshRequestedField OR NULL if not exists</param>
        // <returns>True if a match is found. False if not.</returns>
        public bool TryGetValue(string fieldElement, ISHLevel ishLevel, out IshRequestedField ishField)
        {
            // Tries each IshValueType in enum declaration order and returns the first one stored
            // for this element and level. The result is null and false when none match.
            ishField = Enum.GetValues(typeof(IshValueType)).OfType<IshValueType>().Select(ishValueType =>
            {
                IshRequestedField ishRequestedField;
                string key = IshRequestedField.GenerateKey(fieldElement, ishLevel, ishValueType);
                if (this.IshFields.TryGetValue(key, out ishRequestedField))
                {
                    return ishRequestedField;
                }
                return null;
            }).FirstOrDefault(ishRequestedField => ishRequestedField!=null);
            return ishField != null;
        }
        #endregion

        #region IshRequestedFields Clone()
        /// <summary>
        /// Enables cloning the current instance. Used when existing instance can no longer be modified because cached.
        /// </summary>
        /// <returns>A clone of current instance.</returns>
        public IshRequestedFields Clone()
        {
            IshRequestedFields ishRequestedFieldsNew = new IshRequestedFields();
            foreach (KeyValuePair<string, IshRequestedField> keyValuePair in IshFields)
            {
                // Each field is rebuilt with the default configuration, so validation and
                // fallbacks run again.
                ishRequestedFieldsNew.AddIshField(new IshRequestedField(keyValuePair.Value.Element, keyValuePair.Value.IshLevel, keyValuePair.Value.IshValueType));
            }
            return ishRequestedFieldsNew;
        }
        #endregion

        #region Implement CreateFieldInstance
        /// <summary>
        /// Implementation of the abstract base method, creates an IshRequestedField.
        /// </summary>
        protected override IshRequestedField CreateFieldInstance(XPathNavigator documentNavigator)
        {
            return new IshRequestedField(documentNavigator);
        }
        #endregion

        #region Override AddIshField() only adding field when missing
        /// <summary>
        /// Override the base method, only add if there is no IshRequestedField
        /// </summary>
        protected override void AddIshField(IshRequestedField ishField)
        {
            // Duplicates by key are ignored silently, unlike IshRequiredCurrentFields, which
            // throws.
            if (IshFields.ContainsKey(ishField.Key) == false)
            {
                base.AddIshField(ishField);
            }
        }
        #endregion
    }
}
