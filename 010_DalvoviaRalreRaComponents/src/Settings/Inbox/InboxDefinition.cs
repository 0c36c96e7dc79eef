using System;
using System.Linq;
using System.Xml.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using System.Collections.Generic;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.Settings.Inbox
{
    /// <summary>
    /// One inbox from the inbox configuration: its id, user role, item types, metadata filters and
    /// optional target statuses, all read from and written to the wrapped XML element.
    /// </summary>
    public class InboxDefinition
    {
        #region Constants
        /// <summary>
        /// XML element name
        /// </summary>
        internal const string ElementName = @"inbox";
        /// <summary>
        /// Attribute name for unique identifier
        /// </summary>
        internal const string IdAttribute = "id";
        /// <summary>
        /// Attribute name for inbox name
        /// </summary>
        private const string NameAttribute = "name";
        /// <summary>
        /// Attribute name for user role identifier 
        /// </summary>
        private const string UserRoleAttribute = "userrole";
        /// <summary>
        /// Element name containing all query elements
        /// </summary>
        private const string InboxQueryElementName = "inboxQuery";
        /// <summary>
        /// Element name containing list of IshTypes
        /// </summary>
        private const string TypeFilterElementName = "typeFilter";
        /// <summary>
        /// Element name containing all metadata fields
        /// </summary>
        private const string MetadataFilterElementName = "metadataFilter";
        /// <summary>
        /// Element name for individual metadata field.
        /// </summary>
        private const string IshFieldElementName = "ishfield";
        /// <summary>
        /// Element name for IshType
        /// </summary>
        private const string IshTypeElementName = @"ishType";
        /// <summary>
        /// Element name containing the status filter
        /// </summary>
        private const string ToStatusesElementName = "toStatuses";
        /// <summary>
        /// Element name for individual status
        /// </summary>
        private const string ToStatusElementName = "toStatus";

        #endregion

        #region Fields
        /// <summary>
        /// The element is shared with the owning configuration, so changes made through UserRole
        /// change the configuration XML directly.
        /// </summary>
        private readonly XElement _xml;
        #endregion

        #region Properties
        /// <summary>
        /// User defined name of the inbox.
        /// </summary>
        public string Name => _xml.Attribute(NameAttribute)?.Value;
        /// <summary>
        /// User role for this inbox
        /// </summary>
        public string UserRole { 
            // Returns an empty string, never null, when the attribute is absent.
            get
            {
                XAttribute userRoleAttribute = _xml.Attribute(UserRoleAttribute);
                if(userRoleAttribute !=null)
                    return userRoleAttribute.Value;
                return string.Empty;
            }
            // Internal so that only rename handling within this assembly can change the role.
            internal set
            {
                // Null or empty values are ignored, so the attribute can never be cleared or
                // removed through this setter.
                if (!string.IsNullOrEmpty(value))
                    _xml.SetAttributeValue(UserRoleAttribute, value);
            }
        }
        /// <summary>
        /// All ISHTypes to be displayed in the inbox for this particular user role. It's mandatory. 
        /// </summary>
        public List<ISHType> IshTypes { get; private set; }

        /// <summary>
        /// A list of all the IshFields present in the inbox definition.
        /// </summary>
        public List<IshField> IshFields { get; private set; }
        /// <summary>
        /// This property exposes the inboxId i.e. "id" attribute value in the configuration (i.e. the LOV value to identify the inbox definition from this specific configuration)
        /// </summary>
        public string Id { get; }
        /// <summary>
        /// The 'toStatus' entries of the inbox definition, keyed by their label with the referenced status as value; null when no 'toStatuses' element is present.
        /// </summary>
        public Dictionary<string, string> ToStatuses { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Create a new instance of Inbox.
        /// </summary>
        /// <param name="xml">The inbox definition xml</param>
        /// <param name="projectConfiguration">The project configuration used to resolve the fields</param>
        public InboxDefinition(XElement xml, IProjectConfiguration projectConfiguration)
        {
            // Parsing is eager: a missing id, typeFilter or metadataFilter, or an unknown type,
            // makes construction throw.
            _xml = xml;
            var idAttribute = _xml.Attribute(IdAttribute)?.Value;
            if (idAttribute == null)
                throw new RequiredParameterNotFoundException(IdAttribute);
            // Wraps the raw id in an ElementName named inboxId and stores its string form.
            Id = new ElementName("inboxId", idAttribute).ToString();
            var inboxQuery = _xml.Element(InboxQueryElementName);
            // Types and fields both depend on inboxQuery, and either throws when inboxQuery or its
            // required child is missing.
            InitializeIshTypes(inboxQuery);
            InitializeIshFields(inboxQuery, projectConfiguration);
            // Reads a sibling of inboxQuery; it is optional and leaves ToStatuses null when
            // absent.
            InitializeToStatuses();
        }
        #endregion

        #region Public Methods

        /// <inheritdoc cref="object.ToString"/>
        public override string ToString()
        {
            // Returns the current XML, including any role changes applied through UserRole.
            return _xml.ToString();
        }
        #endregion

        #region Private Methods

        private static ISHType ConvertToIshType(string ishType)
        {
            try
            {
                // Any failure of the conversion is reported as the same unsupported-type parse
                // error, which names the value.
                return Dalvovia.RalreRa.Configuration.Enumerations.ToISHTypeEnum(ishType);
            }
            catch
            {
                // The original exception is dropped; only the type text reaches the message.
                throw new XMLParseErrorException(IshTypeElementName, $"RalreRa type '{ishType}' is not supported.");
            }
        }

        private void InitializeIshTypes(XElement inboxQuery)
        {
            var typeFilterNode = inboxQuery?.Element(TypeFilterElementName);
            // The type filter is required; an empty typeFilter is accepted and gives an empty
            // list.
            if (typeFilterNode == null)
                throw new ArgumentNullException(TypeFilterElementName);

            IshTypes = new List<ISHType>();
            foreach (var ishTypeNode in typeFilterNode.Elements(IshTypeElementName))
            {
                IshTypes.Add(ConvertToIshType(ishTypeNode.Value));
            }
        }

        private void InitializeToStatuses()
        {
            var toStatusesNode = _xml.Element(ToStatusesElementName);
            if (toStatusesNode == null)
                return;
            // Created only when the element exists, so null and empty mean different things to
            // callers.
            ToStatuses = new Dictionary<string, string>();
            foreach (var toStatusNode in toStatusesNode.Elements(ToStatusElementName))
            {
                var toStatusNodeLabelAttributeValue = toStatusNode.Attribute("label")?.Value;
                // Labels are the dictionary keys, so they must be non-empty and unique.
                if (string.IsNullOrEmpty(toStatusNodeLabelAttributeValue))
                    throw new XMLParseErrorException("label", "Value in attribute 'label' cannot be null or empty.");
                // Labels are compared case sensitively, so "A" and "a" are both allowed.
                if (ToStatuses.ContainsKey(toStatusNodeLabelAttributeValue))
                    throw new XMLParseErrorException("label", $"Duplicate '{toStatusNodeLabelAttributeValue}' in 'label' attribute.");
                // A missing ref is stored as null and is then rejected by status validation.
                ToStatuses.Add(toStatusNodeLabelAttributeValue, toStatusNode.Attribute("ref")?.Value);
            }
        }

        private void InitializeIshFields(XElement inboxQuery,IProjectConfiguration projectConfiguration)
        {
            var metadataFilterNode = inboxQuery?.Element(MetadataFilterElementName);
            // The metadata filter element is required even when it holds no fields.
            if (metadataFilterNode == null)
                throw new ArgumentNullException(MetadataFilterElementName);
            IshFields = new List<IshField>();
            foreach (var metadataNode in metadataFilterNode.Elements(IshFieldElementName))
            {
                // Missing attributes are passed as null, and the element's text is the field's
                // value list as IshField reads it.
                IshFields.Add(new IshField(metadataNode.Attribute(NameAttribute)?.Value, metadataNode.Attribute("level")?.Value, metadataNode.Attribute("ishoperator")?.Value, metadataNode.Value, metadataNode.Attribute("ishvaluetype")?.Value, projectConfiguration));
            }
        }
        #endregion
    }
}
