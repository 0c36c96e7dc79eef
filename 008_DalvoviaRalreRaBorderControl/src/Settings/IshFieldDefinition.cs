using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.BorderControl.Settings
{
    /// <summary>
    /// <para>
    /// IshFieldDefinition represents the Fields in a format we can use without the system wide settings or authorization context.
    /// It allows information comparison between different systems and allows us to compare what we have logically but lost physically.
    /// So the output allows users to know what labels and descriptions are and who knows what else could be requested in the future.
    /// </para>
    /// </summary>
    public class IshFieldDefinition : IIshFieldDefinition
    {
        /// <summary>
        /// The wrapped configuration definition. Name, Label, Description and the mandatory,
        /// multi-value and system flags are read from it on every call rather than copied.
        /// </summary>
        private Dalvovia.RalreRa.Configuration.Interfaces.IFieldDefinition _fieldDefinition;
        private bool _isDescriptive;
        private bool _isBasic;
        private bool _allowOnRead;
        private bool _allowOnSmartTagging;
        private bool _allowOnCreate;
        private bool _allowOnUpdate;
        private bool _allowOnSearch;
        /// <summary>
        /// Written as the "type" attribute. Initialize always sets it together with Type, so the
        /// two stay in step.
        /// </summary>
        private string _fieldType;

        /// <summary>The data model field element identifier</summary>
        public string Name => _fieldDefinition.Element;
        /// <summary>The data model field label</summary>
        public string Label => _fieldDefinition.Name;
        /// <summary>The data model field description</summary>
        public string Description => _fieldDefinition.Description;

        ///<summary>Is this field mandatory to be supplied when creating a new RalreRa object (document, publication, etc)?</summary>
        public bool IsMandatory()
        {
            return _fieldDefinition.IsMandatory();
        }

        /// <summary>
        /// Is this a multi-value metadata field. Repetition simulation on the API (basically copies with different value(s))
        /// </summary>
        public bool IsMultiValue()
        {
            return _fieldDefinition.IsMultiValue();
        }

        /// <summary>
        /// Is this a system field; RalreRa fields used and altered by the system. Mandatory, will be set a system warning if an API caller tries to set them
        /// </summary>
        public bool IsSystem()
        {
            return _fieldDefinition.IsSystem();
        }

        /// <summary>
        /// Useful for the UI to known, based on the indexer how big the field can be in terms of the number of characters
        /// </summary>
        public int MaximumLength()
        {
            // Only plain String fields report a length. MultiLineString and every other type
            // return 0.
            if (_fieldDefinition.Type != FieldType.Text)
                return 0;
            else
                return _fieldDefinition.MaximumInStringValue;
        }
        /// <summary>
        /// Special flag for what is seen as the title of an ISHDocument or ISHPublication.
        /// This field is used to calculate the ISHDocument Title and ISHPublication title search fields.
        /// See the function GetSearchFields(..) for the logics that combine the values
        /// </summary>
        public bool IsDescriptive()
        {
            return _isDescriptive;
        }

        /// <summary>
        /// Is this one of the basic indexable system fields. Mostly used by Search API to catch 'anywhere in metadata'. Has this field been configured to at least be optimal in SQLServer or Lucene.
        /// </summary>
        public bool IsBasic()
        {
            return _isBasic;
        }

        /// <summary>
        /// Is the field allowed to be read with the current settings (xml set to 'false;false;false;false;false' and external project set to 'false;false;false;false'
        /// </summary>
        public bool AllowOnRead()
        {
            return _allowOnRead;
        }

        /// <summary>
        /// Is the field allowed to be used as smart tagging with the current settings (xml set to 'false' and external project 'false')
        /// </summary>
        public bool AllowOnSmartTagging()
        {
            return _allowOnSmartTagging;
        }

        ///<summary>Specified sourceref value</summary>
        public string MetadataBindingSourceRef { get; private set; }

        /// <summary>
        /// Is the field allowed on create with the current settings (xml set to 'false;true' and external project set to 'false;true')
        /// </summary>
        public bool AllowOnCreate()
        {
            return _allowOnCreate;
        }

        /// <summary>
        /// Is the field allowed to be update with the current settings (xml set to 'false;false;true' and external project set to 'false;false;true')
        /// </summary>
        public bool AllowOnUpdate()
        {
            return _allowOnUpdate;
        }

        /// <summary>
        /// Is the field allowed to be searched with the current settings (xml set to 'true' and external project set to 'true')
        /// </summary>
        public bool AllowOnSearch()
        {
            return _allowOnSearch;
        }

        ///<summary>A specification of ISHLevel.none, ISHLevel.lng, ISHLEvel.rev, ISHLevel.subrev</summary>
        public ISHLevel Level { get; private set; }

        ///<summary>The mapping in .NET Classes, .NET Enum, .NET String to determine the datatype of one of the RalreRa fields</summary>
        public IshFieldType Type { get; private set; }

        ///<summary>The referenced LOV (List of Values) if <c>Type</c> is part of <c>IshReference</c></summary>
        public string IshLovRef
        {
            get
            {
                switch (_fieldDefinition.Type)
                {
                    // Only LOV fields point to a list of values. CardReference and Card fields are
                    // listed through IshTypes instead, so they get null here.
                    case RalreRa.Configuration.FieldType.LOV:
                        return _fieldDefinition.LovDefinition.Element;
                    default:
                        return null;
                }
            }
        }

        ///<summary>If <c>Type</c> is part of <c>IshReference</c> this collections holds all possible references for this ISH reference type</summary>
        public List<IshType> IshTypes { get; private set; }
        private Dictionary<IshType, ISHLevel> _ishTypeDictionary;

        /// <summary>
        /// This constructor is necessary to construct the IshFieldDefinition offline, i.e. in this case without RalreRa as an authority.
        /// </summary>
        public IshFieldDefinition(RalreRa.Configuration.Interfaces.IFieldDefinition fieldDefinition,
            ISHLevel level, bool allowOnRead, bool allowOnCreate, bool allowOnUpdate, bool allowOnSearch, bool isDescriptive, bool allowOnSmartTagging, string metadataBindingSourceRef)
        {
            // This overload takes the basic flag from the field definition itself.
            Initialize(fieldDefinition, level, allowOnRead, allowOnCreate, allowOnUpdate, allowOnSearch, isDescriptive, allowOnSmartTagging, metadataBindingSourceRef);
        }

        /// <summary>
        /// Highly internal used ctor, use other ctor from public code
        /// </summary>
        public IshFieldDefinition(RalreRa.Configuration.Interfaces.IFieldDefinition fieldDefinition,
            ISHLevel level, bool allowOnRead, bool allowOnCreate, bool allowOnUpdate, bool allowOnSearch, bool isDescriptive, bool isBasic, bool allowOnSmartTagging, string metadataBindingSourceRef)
        {
            Initialize(fieldDefinition, level, allowOnRead, allowOnCreate, allowOnUpdate, allowOnSearch, isDescriptive, allowOnSmartTagging, metadataBindingSourceRef);
            // Initialize sets _isBasic from the field definition, so the explicit value must be
            // assigned after it. In the other order the caller's flag would be silently lost.
            _isBasic = isBasic;
        }

        /// <summary>
        /// Debugging purposes only
        /// </summary>
        public override string ToString()
        {
            using (var xmlwriter = new IshXmlWriter(false))
            {
                GetXml(xmlwriter);
                return xmlwriter.ToString();
            }
        }

        /// <summary>Core implementation of ToXml serializer(s)</summary>
        public void GetXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishfielddefinition");
            xmlWriter.WriteAttributeString("name", Name);
            xmlWriter.WriteAttributeString("level", RalreRa.Configuration.Enumerations.GetISHLevelAttribute(Level));
            xmlWriter.WriteAttributeString("type", _fieldType);

            // All attributes go out before the label and description children, because an
            // attribute cannot be added once element content has started.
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

            // The label and description elements are always emitted. They are left empty when the
            // text is null or empty, so readers can rely on them being present.
            xmlWriter.WriteStartElement("label");
            if (!string.IsNullOrEmpty(Label))
                xmlWriter.WriteString(Label);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("description");
            if (!string.IsNullOrEmpty(Description))
                xmlWriter.WriteString(Description);
            xmlWriter.WriteEndElement();

            // The binding element is written only when a source ref is set. That is also the case
            // where Type is IshMetadataBinding.
            if (!string.IsNullOrEmpty(MetadataBindingSourceRef))
            {
                xmlWriter.WriteStartElement("ishmetadatabinding");
                xmlWriter.WriteAttributeString("sourceref", MetadataBindingSourceRef);
                xmlWriter.WriteEndElement();
            }

            // A field with a metadata binding never reaches this block, even if its underlying
            // type is a reference, because Initialize gives it the IshMetadataBinding type.
            if (Type == IshFieldType.IshReference)
            {
                xmlWriter.WriteStartElement("ishreference");
                switch (_fieldDefinition.Type)
                {
                    case FieldType.LOV:
                        xmlWriter.WriteStartElement("ishlov");
                        xmlWriter.WriteAttributeString("ishref", IshLovRef);
                        xmlWriter.WriteEndElement();
                        break;
                    default:
                        // Reached only for CardReference and Card fields, the only ones for which
                        // Initialize creates _ishTypeDictionary.
                        foreach (KeyValuePair<IshType, ISHLevel> pair2 in _ishTypeDictionary)
                        {
                            xmlWriter.WriteStartElement("ishtype");
                            xmlWriter.WriteAttributeString("ishref", pair2.Key.ToString());
                            xmlWriter.WriteAttributeString("level", RalreRa.Configuration.Enumerations.GetISHLevelAttribute(pair2.Value));
                            xmlWriter.WriteEndElement();
                        }
                        break;
                }
                xmlWriter.WriteEndElement(); //ishreference
            }
            xmlWriter.WriteEndElement();  // ishfield
        }

        private void Initialize(IFieldDefinition fieldDefinition, ISHLevel level, bool allowOnRead, bool allowOnCreate, bool allowOnUpdate, bool allowOnSearch, bool isDescriptive, bool allowOnSmartTagging, string metadataBindingSourceRef)
        {
            _fieldDefinition = fieldDefinition;
            _allowOnRead = allowOnRead;
            _allowOnCreate = allowOnCreate;
            _allowOnUpdate = allowOnUpdate;
            _allowOnSearch = allowOnSearch;
            _allowOnSmartTagging = allowOnSmartTagging;
            _isDescriptive = isDescriptive;
            _isBasic = _fieldDefinition.IsBasic();
            MetadataBindingSourceRef = metadataBindingSourceRef;

            Level = level;
            // The binding check comes first, so a source ref overrides whatever the underlying
            // field type would map to.
            if (!string.IsNullOrEmpty(MetadataBindingSourceRef))
            {
                _fieldType = "ishmetadatabinding";
                Type = IshFieldType.IshMetadataBinding;
            }
            else if (_fieldDefinition.Type == RalreRa.Configuration.FieldType.Date)
            {
                _fieldType = "datetime";
                Type = IshFieldType.DateTime;
            }
            else if (_fieldDefinition.Type == FieldType.Number)
            {
                _fieldType = "number";
                Type = IshFieldType.Number;
            }
            else if (_fieldDefinition.Type == FieldType.LongText)
            {
                _fieldType = "longtext";
                Type = IshFieldType.LongText;
            }
            else if (_fieldDefinition.Type == FieldType.Text || _fieldDefinition.Type == FieldType.MLText)
            {
                _fieldType = "string";
                Type = IshFieldType.String;
            }
            else if ( _fieldDefinition.Type == RalreRa.Configuration.FieldType.CardReference
                     || _fieldDefinition.Type == RalreRa.Configuration.FieldType.Card
                     || _fieldDefinition.Type == RalreRa.Configuration.FieldType.LOV)
            {
                _fieldType = "ishreference";
                Type = IshFieldType.IshReference;
            }
            else
                throw new System.NotImplementedException("Unknown FieldType");

            // Runs regardless of the binding branch. A CardReference or Card field with a source ref still
            // gets IshTypes filled, although GetXml will not list them.
            if (_fieldDefinition.Type == RalreRa.Configuration.FieldType.CardReference
                     || _fieldDefinition.Type == RalreRa.Configuration.FieldType.Card)
            {
                IshTypes = new List<IshType>();
                _ishTypeDictionary = new Dictionary<IshType, ISHLevel>();
                foreach (long member in _fieldDefinition.PossibleMembers.List)
                {
                    IshType memberIshType = new IshType("possibleMember", member, null);
                    IshTypes.Add(memberIshType);
                    // Dictionary.Add throws if two members yield equal IshType keys, which aborts
                    // construction.
                    _ishTypeDictionary.Add(memberIshType, memberIshType.IshLevel);
                }
            }
        }
    }
}
