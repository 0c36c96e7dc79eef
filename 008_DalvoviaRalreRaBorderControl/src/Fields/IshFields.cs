/*
 * A collection of IshField objects keyed by IshField.GenerateKey from element name and level, so
 * one element can appear once per level. It is filled from ishfields XML through the base class or
 * from FieldValues, and written back as an ishfields element. AddIshField rejects a second field
 * with the same key, so lookups by element and level find at most one field.
 */
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common.Exceptions;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Dalvovia.RalreRa.BorderControl.Fields {
    
	public class IshFields : BaseIshFields<IshField> {
        /// <summary>
        /// Creates a new instance on every access, so callers can fill it without affecting others.
        /// </summary>
        public static IshFields Empty => new IshFields();
        public IshField this[string fieldElement, ISHLevel ishLevel] {
            get {
                var ishFieldKey = IshField.GenerateKey(fieldElement, ishLevel);
                // A missing key is reported as InvalidObjectException naming the field and the
                // generated key instead of KeyNotFoundException.
                try { return IshFields[ishFieldKey]; }
                catch (KeyNotFoundException) { throw new InvalidObjectException("field", fieldElement, "key", ishFieldKey); }
            }
        }

        public IshFields() { }
        /// <param name="xmlIshFields">Must be in ishfields format, can not be null</param>
        public IshFields(string xmlIshFields, IProjectConfiguration configuration = null) : base(xmlIshFields, configuration) { }

        public void GetXml(ref IshXmlWriter xmlWriter) {
            xmlWriter.WriteStartElement("ishfields");
            // Fields are written in the dictionary's enumeration order, each adding its own
            // element inside ishfields.
            foreach (IshField current in IshFields.Values) { current.GetXml(ref xmlWriter); }
            xmlWriter.WriteEndElement(); // Closes ishfields
        }

        public override string ToString() {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            // The writer is closed before reading its text, so the output holds the complete
            // document.
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        public void Add(FieldValues fieldValues, ISHLevel ishLevel) {
            foreach (FieldValue fieldValue in fieldValues) {
                // These fields are created without a configuration argument. A field with the same
                // element and level already present makes AddIshField throw.
                IshField ishField = new IshField(fieldValue, ishLevel);
                AddIshField(ishField);
            }
        }

        public bool Exists(string fieldElement, ISHLevel ishLevel) {
            return IshFields.ContainsKey(IshField.GenerateKey(fieldElement, ishLevel));
        }

        public bool TryGetValue(string fieldElement, ISHLevel ishLevel, out IshField ishField) {
            return IshFields.TryGetValue(IshField.GenerateKey(fieldElement, ishLevel), out ishField);
        }

        protected override IshField CreateFieldInstance(XPathNavigator documentNavigator) {
            // Each XML node is turned into a field with this collection's Configuration.
            return new IshField(documentNavigator, Configuration);
        }

        protected override void AddIshField(IshField ishField) {
            // A duplicate throws with the element, the level text and related info attached, and
            // the existing entry is kept.
            if (IshFields.ContainsKey(ishField.Key)) {
                FieldAlreadySpecifiedException ex = new FieldAlreadySpecifiedException(ishField.Element, RalreRa.Configuration.Enumerations.ToStringFast(ishField.IshLevel));
                ex.RelatedInfo.Add(Dalvovia.RalreRa.Core.Helpers.RelatedInfoHelper.CreateRelatedInfoIshField(ishField.Element, ishField.IshLevel, string.Empty));
                throw ex;
            }
            base.AddIshField(ishField);
        }
    }
}
