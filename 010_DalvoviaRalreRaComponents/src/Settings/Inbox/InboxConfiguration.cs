using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.Utilities.Common.Exceptions;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Dalvovia.RalreRa.Components.Settings.Inbox
{
    /// <summary>
    /// Configuration for per-role inboxes, stored in FISHINBOXCONFIGURATION. It checks user roles,
    /// target statuses and list-typed field values against the current list values, and rewrites
    /// user roles and default field values when a list value is renamed.
    /// </summary>
    public class InboxConfiguration : XmlConfiguration
    {
        #region Constants
        ///<summary>The expected version of the configuration xml</summary>
        public const string ExpectedVersion = "2.0";
        #endregion

        #region Properties
        /// <summary>
        /// List of <see cref="InboxDefinition"/> for the current configuration
        /// </summary>
        public InboxDefinitions Inboxes { get; private set; }
        #endregion

        #region Constructors
        ///<summary>Constructor</summary>
        public InboxConfiguration(FieldValue fieldValue, IProjectConfiguration configuration) : base(ConfigurationType.IshInboxConfiguration, fieldValue, ExpectedVersion, configuration)
        {
            // Normalises inbox ids to upper case before Initialize reads them into the inbox
            // definitions.
            foreach (var node in Xml.Root?.Element("inboxDefinitions")?.Elements("inbox") ?? Enumerable.Empty<XElement>())
            {
                node.SetAttributeValue("id", node.Attribute("id")?.Value.ToUpperInvariant());
            }
            // Must run after the id rewrite above, since InboxDefinitions reads the same XML.
            Initialize();
        }
        #endregion

        #region External Configuration Implementation
        ///<inheritdoc />
        public override bool IsUsed(LovValue lovValue)
        {
            // The user role list is stored apart from the other lists, so its usage is checked
            // against the inbox userrole attribute instead of the field filters.
            var isUserRole = GetLOVDefinition(lovValue.LovId).Element == "DUSERROLE";
            foreach (var inbox in Inboxes)
            {
                // DUserRole lovvalue is actually present at different place ini the db and so there are two parts of code to validate. Other lov values are in the same indb.
                if(IsUsedInUserRole(lovValue, inbox, isUserRole))
                    return true;
                // Field filters are checked for any list, including the user role list.
                if (IsUsedInIshFields(lovValue, inbox))
                    return true;
                // Status references are matched by element name, not by display value.
                if (IsUsedInToStatuses(lovValue, inbox))
                    return true;
            }
            // No inbox references the value, so it may be removed.
            return false;
        }

        /// <inheritdoc />
        public override void AddValue(LovValue lovValue)
        {
        }

        /// <inheritdoc />
        public override void SetValue(LovValue lovValue)
        {
            // Renaming a user role also updates matching inbox userrole attributes; default-typed
            // field values are rewritten for any list.
            var isUserRole = GetLOVDefinition(lovValue.LovId).Element == "DUSERROLE";
            foreach (var inbox in Inboxes)
            {
                // DUserRole lovvalue is actually present at different place ini the db and so there are two parts of code to validate. Other lov values are in the same indb.
                SetUserRoleValue(lovValue, inbox, isUserRole);
                // Status references hold elements, which a rename does not change, so they are
                // left as they are.
                SetIshFieldValue(lovValue, inbox);
            }
        }

        /// <inheritdoc />
        public override void RemoveValue(LovValue lovValue)
        {
        }

        /// <inheritdoc />
        public override void Validate()
        {
            // Schema validation runs first; a configuration already validated skips the database
            // lookups below.
            base.Validate(); // Inherited validation from the base class
            if (Validated)
                return;

            // Caches list values by list id so that fields using the user role or status lists
            // reuse the values loaded here.
            Dictionary<long, LOVValues> lovValuesDictionary = new Dictionary<long, LOVValues>();
            LOVValueManagement lovValueManagement = new LOVValueManagement();
            // Both lists are loaded once, up front, because every inbox is checked against them.
            long userRoleLovId = GetLOVDefinition("DUSERROLE").Id;
            LOVValues userRoles = lovValueManagement.GetLOVValues(userRoleLovId);
            lovValuesDictionary.Add(userRoleLovId, userRoles);
            long statusesLovId = GetLOVDefinition("DSTATUS").Id;
            LOVValues statuses = lovValueManagement.GetLOVValues(statusesLovId);
            lovValuesDictionary.Add(statusesLovId, statuses);

            // Stops at the first inbox that fails any check, so only one error is reported at a
            // time.
            foreach (var inbox in Inboxes)
            {
                ValidateUserRole(userRoles, inbox);
                ValidateToStatuses(statuses, inbox);
                ValidateIshFields(inbox.IshFields, lovValueManagement, lovValuesDictionary);
            }
        }
        #endregion

        #region Protected methods
        ///<summary>Retrieve the XML schema for the InboxConfiguration</summary>
        protected override string GetSchema()
        {
            return Resources.Schema_IshInboxConfiguration;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// An absent root or inboxDefinitions element passes null to InboxDefinitions.
        /// </summary>
        private void Initialize()
        {
            Inboxes = new InboxDefinitions(Xml.Root?.Element("inboxDefinitions"), Configuration);
        }

        private static bool IsUsedInToStatuses(LovValue lovValue, InboxDefinition inboxDefinition)
        {
            // Null means the inbox has no toStatuses element, so it cannot use any status.
            if (inboxDefinition.ToStatuses == null)
                return false;
            return inboxDefinition.ToStatuses.Values.Any(toStatus => toStatus == lovValue.Element);
        }

        private static bool IsUsedInIshFields(LovValue lovValue, InboxDefinition inboxDefinition)
        {
            // Only fields bound to the same list as the value are checked.
            var ishFields = inboxDefinition.IshFields.Where(field => field.FieldDefinition.LovId == lovValue.LovId);
            foreach (var ishField in ishFields)
            {
                // Element-typed fields store list elements; all other value types store display
                // values.
                if (ishField.IshValueType == IshValueType.element)
                {
                    if (ishField.Values.Contains(lovValue.Element))
                        return true;
                }
                else
                {
                    if (ishField.Values.Contains(lovValue.Value))
                        return true;
                }
            }
            return false;
        }

        private static bool IsUsedInUserRole(LovValue lovValue, InboxDefinition inboxDefinition, bool isUserRoleLovElement)
        {
            // A user role is used only when the value belongs to the user role list and matches
            // the display value exactly.
            return isUserRoleLovElement && inboxDefinition.UserRole == lovValue.Value;
        }

        private void ValidateToStatuses(LOVValues statuses, InboxDefinition inboxDefinition)
        {
            if (inboxDefinition.ToStatuses == null)
                return;
            // Statuses are matched against the status list values by the ref attribute.
            var toStatuses = inboxDefinition.ToStatuses.Values.Where(toStatusValue => !statuses.ContainsKey(toStatusValue));
            foreach (var toStatus in toStatuses)
            {
                // Throws on the first invalid status; the loop never continues past it.
                throw new XMLParseErrorException(Type.ToString(), $"Attribute 'ref' in 'toStatus' element has invalid value '{toStatus}'.");
            }
        }

        private void ValidateIshFields(List<IshField> ishFields, LOVValueManagement lovValueManagement, Dictionary<long, LOVValues> lovValuesDictionary)
        {
            foreach (var ishField in ishFields)
            {
                // Only multi-value list fields are checked; other field types hold free values.
                if (ishField.FieldDefinition.Type != FieldType.LOV)
                    continue;

                // caching the lovvalues against the lovid in the lovValuesDictionary to prevent multiple queries for same lovvalues
                long lovId = ishField.FieldDefinition.LovId;
                if (!lovValuesDictionary.TryGetValue(lovId, out LOVValues lovValues))
                {
                    lovValues = lovValueManagement.GetLOVValues(lovId);
                    // Stored so a later field on the same list reuses these values without another
                    // query.
                    lovValuesDictionary.Add(lovId, lovValues);
                }
                bool isElement = ishField.IshValueType == IshValueType.element;
                // Element-typed fields are matched by element, the others by display value.
                var invalidFieldValues = ishField.Values.Where(fieldValue => !lovValues.ContainsKey(fieldValue, isElement));
                foreach (var invalidValue in invalidFieldValues)
                {
                    // Throws on the first invalid value of the first failing field.
                    throw new XMLParseErrorException(Type.ToString(), $"Value '{invalidValue}' for field {ishField.FieldDefinition.Element} is invalid.");
                }
            }
        }

        private void ValidateUserRole(LOVValues userRoles, InboxDefinition inboxDefinition)
        {
            // A linear scan over the user role values; an inbox whose role is empty or missing
            // matches no value and fails.
            foreach (LOVValue lovValue in userRoles)
            {
                // this will check the case sensitivenss, so this check will also fail incase of incorrect letter casing
                if (lovValue.Value == inboxDefinition.UserRole)
                    return;
            }
            throw new XMLParseErrorException(Type.ToString(), $"Attribute 'userrole' has invalid value '{inboxDefinition.UserRole}'.");
        }

        private void SetIshFieldValue(LovValue lovValue, InboxDefinition inboxDefinition)
        {
            var defaultValueNodes = inboxDefinition.IshFields.Where(field => field.FieldDefinition.LovId == lovValue.LovId && field.IshValueType == IshValueType.@default);
            foreach (var ishField in defaultValueNodes)
            {
                // Matched on OriginalValue, the value before the rename; element-typed and other
                // value types are left alone.
                if (ishField.Values.Contains(lovValue.OriginalValue))
                {
                    ishField.Values.Remove(lovValue.OriginalValue);
                    ishField.Values.Add(lovValue.Value);
                    // Clearing Validated forces the next Validate call to re-run the full checks
                    // against the changed values.
                    Validated = false;
                }
            }
        }

        private void SetUserRoleValue(LovValue lovValue, InboxDefinition inboxDefinition, bool isUserRoleLovElement)
        {
            // Using OriginalValue instead of Value to match value before update operation. 
            // This method is being called during update operation of LOV var. Please refer to LovValueManagement.
            if (isUserRoleLovElement && inboxDefinition.UserRole == lovValue.OriginalValue)
            {
                // The setter ignores empty values, so renaming to an empty value leaves the
                // attribute unchanged.
                inboxDefinition.UserRole = lovValue.Value;
                // Forces re-validation with the new role name on the next Validate call.
                Validated = false;
            }
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Create the configuration from the provided FieldValue
        /// </summary>
        /// <param name="fieldValue">The FieldValue to initialize from when no connection is available to pull the current options</param>
        /// <param name="configuration">The RalreRa configuration, if null the current configuration will be used</param>
        /// <returns>A new, initialized <see cref="InboxConfiguration"/></returns>
        public static InboxConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            // Construction already parses every inbox definition and can throw; Validate then
            // checks the parsed values against the database lists.
            InboxConfiguration configurationObject = new InboxConfiguration(fieldValue, configuration);
            configurationObject.Validate();
            return configurationObject;
        }

        /// <summary>
        /// Retrieve the configuration contained in the database
        /// </summary>
        /// <returns>The initialized <see cref="InboxConfiguration"/></returns>
        public static InboxConfiguration Get()
        {
            // Loads the card and the information set used to fill a missing field.
            ConfigurationCard configurationCard = ConfigurationCard.Get(out InformationSet information);

            // Returns early when the card already holds the field.
            if (configurationCard.FieldValues.ContainsKey("FISHINBOXCONFIGURATION"))
                return configurationCard.InboxConfiguration;

            FieldSet configurationPopulateFields = new FieldSet();
            configurationPopulateFields.Add(CardTypeElement.CTCONFIGURATION, "FISHINBOXCONFIGURATION");
            PopulatorService populator = new PopulatorService();
            populator.Fill(information, configurationPopulateFields);

            // The card property reflects the field after the fill.
            return configurationCard.InboxConfiguration;
        }
        #endregion
    }
}
