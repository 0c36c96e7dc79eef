/*
 * Presents a table column's setup as a field definition so it can be described like other fields.
 * The constructor maps the column type both to an IshFieldType and to the text written as the type
 * attribute. Level and the create, update, basic and descriptive flags come from the caller.
 * Several answers are fixed: system, readable, single valued, not searchable and not used for
 * smart tagging. GetXml writes the whole definition, including any reference target, to a supplied
 * writer, and ToString wraps it in a new writer.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;

namespace Dalvovia.RalreRa.BorderControl.Settings
{
    public class IshColumnDefinition : IIshFieldDefinition
    {
        /// <summary>
        /// The wrapped column setup; name, description, mandatory state and length are read from it
        /// on every call.
        /// </summary>
        private readonly Configuration.Setup.Table.ColumnDefinition _columnDefinition;
        private readonly bool _isDescriptive;
        private readonly bool _isBasic;
        private readonly bool _allowOnCreate;
        private readonly bool _allowOnUpdate;
        /// <summary>
        /// Lowercase type name written to the type attribute. Each constructor branch sets it
        /// together with Type, so the two stay consistent.
        /// </summary>
        private readonly string _fieldType;

        public string Name => _columnDefinition.Name;
        /// <summary>
        /// Label returns the column name, the same value as Name.
        /// </summary>
        public string Label => _columnDefinition.Name;
        public string Description => _columnDefinition.Description;

        public bool IsMandatory()
        {
            return _columnDefinition.IsMandatory();
        }
        public bool IsMultiValue()
        {
            return false;
        }
        public bool IsSystem()
        {
            return true;
        }
        /// <summary>
        /// Casts the column's Length to int to satisfy the field definition contract.
        /// </summary>
        public int MaximumLength()
        {
            return (int)_columnDefinition.Length;
        }
        public bool IsDescriptive()
        {
            return _isDescriptive;
        }
        public bool IsBasic()
        {
            return _isBasic;
        }
        public bool AllowOnRead()
        {
            return true;
        }
        public bool AllowOnSmartTagging()
        {
            return false;
        }
        public string MetadataBindingSourceRef => string.Empty;
        public bool AllowOnCreate()
        {
            return _allowOnCreate;
        }
        public bool AllowOnUpdate()
        {
            return _allowOnUpdate;
        }
        public bool AllowOnSearch()
        {
            return false;
        }
        public ISHLevel Level { get; }
        public IshFieldType Type { get; }
        public string IshLovRef { get; }
        /// <summary>
        /// Starts as an empty list and holds one entry only for number columns that have an IshType
        /// set.
        /// </summary>
        public List<IshType> IshTypes { get; }

        public IshColumnDefinition(ColumnDefinition columnDefinition, ISHLevel level, bool allowOnCreate, bool allowOnUpdate, bool isDescriptive, bool isBasic)
        {
            _columnDefinition = columnDefinition;
            IshTypes = new List<IshType>();
            // Type mapping: Date gives datetime, Number gives ishreference or long, and any other
            // column type falls back to string.
            if (columnDefinition.Type == ColumnType.Date)
            {
                _fieldType = "datetime";
                Type = IshFieldType.DateTime;
            }
            else if (columnDefinition.Type == ColumnType.Number)
            {
                // The IshType is checked first, so a column with both an IshType and a
                // ReferenceLovId becomes a type reference, and IshLovRef stays null.
                if (_columnDefinition.IshType != null)
                {
                    _fieldType = "ishreference";
                    Type = IshFieldType.IshReference;
                    IshTypes = new List<IshType> {new IshType("IshType", _columnDefinition.IshType,false, null)};
                }
                else if (!String.IsNullOrEmpty(_columnDefinition.ReferenceLovId))
                {
                    _fieldType = "ishreference";
                    Type = IshFieldType.IshReference;
                    IshLovRef = _columnDefinition.ReferenceLovId;
                }
                else
                {
                    // A number column with neither reference target becomes a plain long.
                    _fieldType = "long";
                    Type = IshFieldType.Long;
                }
            }
            else
            {
                _fieldType = "string";
                Type = IshFieldType.String;
            }
            Level = level;
            _allowOnCreate = allowOnCreate;
            _allowOnUpdate = allowOnUpdate;
            _isBasic = isBasic;
            _isDescriptive = isDescriptive;
        }

        public override string ToString()
        {
            // The result is read inside the using block, before the writer is disposed.
            using (IshXmlWriter xmlWriter = new IshXmlWriter(false, null))
            {
                GetXml(xmlWriter);
                return xmlWriter.ToString();
            }
        }

        /// <summary>
        /// Writes one ishfielddefinition element with the flags as attributes, then label and
        /// description children, then an ishreference child for reference types only. The label and
        /// description elements are written even when their text is empty, so they are always
        /// present.
        /// </summary>
        public void GetXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishfielddefinition");
            xmlWriter.WriteAttributeString("name", Name);
            xmlWriter.WriteAttributeString("level", RalreRa.Configuration.Enumerations.GetISHLevelAttribute(Level));
            xmlWriter.WriteAttributeString("type", _fieldType);
            xmlWriter.WriteAttributeString("ismandatory", IsMandatory());
            xmlWriter.WriteAttributeString("ismultivalue", IsMultiValue());
            xmlWriter.WriteAttributeString("allowonread", AllowOnRead());
            xmlWriter.WriteAttributeString("allowoncreate", AllowOnCreate());
            xmlWriter.WriteAttributeString("allowonupdate", AllowOnUpdate());
            xmlWriter.WriteAttributeString("allowonsearch", AllowOnSearch());
            xmlWriter.WriteAttributeString("issystem", IsSystem());
            xmlWriter.WriteAttributeString("isbasic", IsBasic());
            xmlWriter.WriteAttributeString("isdescriptive", IsDescriptive());
            xmlWriter.WriteAttributeString("allowonsmarttagging", AllowOnSmartTagging());

            xmlWriter.WriteStartElement("label");
            if (!String.IsNullOrEmpty(Label))
            {
                xmlWriter.WriteString(Label);
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("description");
            if (!String.IsNullOrEmpty(Description))
            {
                xmlWriter.WriteString(Description);
            }
            xmlWriter.WriteEndElement();

            // reference type specific information
            if (Type == IshFieldType.IshReference)
            {
                // A LOV reference writes a single ishlov element. Otherwise one ishtype element is
                // written for each IshTypes entry, each with its ishref and level.
                xmlWriter.WriteStartElement("ishreference");
                if (!String.IsNullOrEmpty(IshLovRef))
                {
                    xmlWriter.WriteStartElement("ishlov");
                    xmlWriter.WriteAttributeString("ishref", IshLovRef);
                    xmlWriter.WriteEndElement();
                }
                else
                {
                    foreach (IshType ishType in IshTypes)
                    {
                        xmlWriter.WriteStartElement("ishtype");
                        xmlWriter.WriteAttributeString("ishref", ishType.ToString());
                        xmlWriter.WriteAttributeString("level", RalreRa.Configuration.Enumerations.GetISHLevelAttribute(ishType.IshLevel));
                        xmlWriter.WriteEndElement();
                    }
                }
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }
    }
}
