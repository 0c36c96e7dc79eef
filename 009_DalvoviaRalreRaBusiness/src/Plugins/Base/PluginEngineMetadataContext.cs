using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using System.Linq;
using NLog;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Plugins.Base
{
    /// <summary>
    /// UserContext of plugin engine which can access meta data.
    /// </summary>
    public abstract class PluginEngineMetadataContext : IPluginEngineWriteMetadataContext
    {
        #region class members

        /// <summary>
        /// User group field key.
        /// </summary>
        protected const string UserGroupConditionKey = "ISHUserGroup";
        private readonly EventQueue _eventQueue = new EventQueue();
        /// <summary>
        /// One factory instance, created with a null argument, builds the values for every setter
        /// in this context.
        /// </summary>
        private readonly FieldValueFactory _fieldValueFactory = new FieldValueFactory(null);
        /// <summary>
        /// These lists are keyed by level and filled by subclasses. Names are matched against them
        /// ignoring case.
        /// </summary>
        protected Dictionary<IshLevel, List<string>> SystemFieldsNoAccess = new Dictionary<IshLevel, List<string>>();
        protected Dictionary<IshLevel, List<string>> SystemFieldsReadOnly = new Dictionary<IshLevel, List<string>>();

        #endregion

        #region properties

        /// <summary>
        /// Fixed at construction; subclasses cannot change it afterwards.
        /// </summary>
        public CurrentAction CurrentAction { get; }

        /// <summary>
        /// Subclasses set this. It is the deepest level that reads may target.
        /// </summary>
        public IshLevel IshLevel { get; protected set; }

        public IshType IshType { get; protected set; }

        public string LogicalId { get; protected set; }

        public IEventQueue EventQueue => _eventQueue;

        /// <summary>
        /// These are read from Authorization.Current on every access, so they reflect the
        /// authorization at call time, not at construction.
        /// </summary>
        public string MultiValueSeparator => Authorization.Current.MultiValueSeparator;

        public string DateTimeFormat => Authorization.Current.DisplayDateTimeFormat;

        public string CurrentUserName => Authorization.Current.UserName;

        public string CurrentUserId => Authorization.Current.UserId;

        public long? HashId { get; protected set; }

        public List<string> UserGroup { get; protected set; }

        public long? IshLogicalRef { get; protected set; }

        public long? IshVersionRef { get; protected set; }

        public long? IshLngRef { get; protected set; }

        #endregion

        #region constructors

        /// <summary>
        /// Only the action is set here. Level, type, identifiers and the protected field lists are
        /// left for the subclass to fill.
        /// </summary>
        public PluginEngineMetadataContext(CurrentAction currentAction)
        {
            CurrentAction = currentAction;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Gets the product definition.
        /// </summary>
        /// <returns>The product definition.</returns>
        public ProductDefinition GetProductDefinition()
        {
            return GenerateProductDefinition();
        }

        public bool IsFieldValueChanged(string name, IshLevel level)
        {
            // Unknown or protected fields throw here through GetFieldValueByLevel rather than
            // reporting false.
            return GetFieldValueByLevel(name, level).IsUpdated();
        }

        /// <summary>
        /// Gets a value indicating whether the object value has changed or not.
        /// Inheriting plugin contexts need to override the actual implementation.
        /// </summary>
        /// <returns><see langword="true" /> if object has pending changes, <see langword="false" /> otherwise.</returns>
        public virtual bool IsObjectChanged()
        {
            // The base class always reports no pending changes. Subclasses that track changes must
            // override this.
            return false;
        }

        /// <summary>
        /// Indicates wether a field can be accessed or not.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>Whether the field can be accessed or not.</returns>
        public bool IsFieldAvailable(string name, IshLevel level)
        {
            // check level
            if (!IsLevelAvailable(level))
            {
                return false;
            }

            // check forbidden fields
            if (SystemFieldsNoAccess[level].Exists(x => x.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ActionProtectedFieldException(name, "Write", "");
            }

            // check if field exists
            return GetFieldValuesByLevel(level).ContainsKey(name);
        }

        /// <summary>
        /// Obtains the type of a field.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The field type.</returns>
        public FieldType GetFieldType(string name, IshLevel level)
        {
            FieldValue fieldValue = GetFieldValueByLevel(name, level);

            // LOV and card fields report as STRING and their multi forms as MULTISTRING, so a
            // caller cannot tell them apart from plain text by this result.
            switch (fieldValue)
            {
                case NumberFieldValue _:
                    return FieldType.Number;

                case DateFieldValue _:
                    return FieldType.DateTime;

                case StringFieldValue _:
                case LongStringFieldValue _:
                case LOVFieldValue _:
                case CardFieldValue _:
                    return FieldType.String;

                case MultiNumberFieldValue _:
                    return FieldType.MultiNumber;

                case MultiDateFieldValue _:
                    return FieldType.MultiDateTime;

                case MultiStringFieldValue _:
                case MultiLOVFieldValue _:
                case MultiCardFieldValue _:
                    return FieldType.MultiString;

                default:
                    // Any FieldValue subtype not listed above ends here, including long-string
                    // multi or any newer subtype.
                    throw new RalreRaInvalidOperationException($"Requested field '{name}' on level '{level}' has unsupported data type");
            }
        }

        /// <summary>
        /// Reads a field on the specified level as a number.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public decimal? GetNumberFieldValue(string name, IshLevel level)
        {
            NumberFieldValue number = GetFieldValueByLevel(name, level) as NumberFieldValue ?? throw new RalreRaInvalidOperationException($"Field '{name}' is not a numeric field.");
            return number.Value;
        }

        /// <summary>
        /// Reads field, on the specified level, as a <see cref="DateTime"/>.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public DateTime? GetDateTimeFieldValue(string name, IshLevel level)
        {
            DateFieldValue date = GetFieldValueByLevel(name, level) as DateFieldValue ?? throw new RalreRaInvalidOperationException($"Field '{name}' is not a date time field.");
            return date.Value;
        }

        /// <summary>
        /// Reads field, on the specified level, as a string.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public string GetStringFieldValue(string name, IshLevel level)
        {
            return GetStringFieldValue(name, level, IshValueType.value);
        }

        /// <summary>
        /// Reads field, on the specified level, as a string.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="valueType">The type of field repesentation to obtain.</param>
        /// <returns>The value of the field.</returns>
        public string GetStringFieldValue(string name, IshLevel level, IshValueType valueType)
        {
            FieldValue value = GetFieldValueByLevel(name, level);
            // The same four single-valued text types that GetFieldType maps to STRING are accepted
            // here. Multi-valued fields must use GetMultiStringFieldValue.
            if (!(value is StringFieldValue || value is LongStringFieldValue || value is LOVFieldValue || value is CardFieldValue))
            {
                throw new RalreRaInvalidOperationException($"Field '{name}' is not a string field.");
            }
            // Passing false selects the current value, not the original.
            return value.ToString(PluginTypesConverter.ConvertIshValueType(valueType), false);
        }

        /// <summary>
        /// Reads field, on the specified level, as a string in the current language.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public string GetFieldValueAsString(string name, IshLevel level)
        {
            // This casts the plugin enum straight to the configuration enum, so it relies on both
            // having the same numeric values. The overloads that take a value type use
            // PluginTypesConverter instead.
            return GetFieldValueByLevel(name, level).ToString((Configuration.IshValueType)IshValueType.value);
        }

        /// <summary>
        /// Reads field, on the specified level, as a string in the specified language.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="valueType">The type of field representation to obtain.</param>
        /// <returns>The value of the field.</returns>
        public string GetFieldValueAsString(string name, IshLevel level, IshValueType valueType)
        {
            return GetFieldValueByLevel(name, level).ToString(PluginTypesConverter.ConvertIshValueType(valueType), false);
        }

        /// <summary>
        /// Reads field, on the specified level, as a string in the current language.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public string GetOriginalFieldValueAsString(string name, IshLevel level)
        {
            // original: true reads the value as it was before any pending change in this context.
            return GetFieldValueByLevel(name, level).ToString((Configuration.IshValueType)IshValueType.value, original: true);
        }

        /// <summary>
        /// Reads field, on the specified level, as a string in the specified language.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="valueType">The type of field representation to obtain.</param>
        /// <returns>The value of the field.</returns>
        public string GetOriginalFieldValueAsString(string name, IshLevel level, IshValueType valueType)
        {
            return GetFieldValueByLevel(name, level).ToString(PluginTypesConverter.ConvertIshValueType(valueType), original: true);
        }

        /// <summary>
        /// Returns the language code associated with the specified value type: 'default', 'internal', 'display' or a custom representation language.
        /// </summary>
        /// <param name="valueType">The type of field representation to get a language code.</param>
        /// <returns>The language code associated with the specified value type.</returns>
        public string GetLanguage(IshValueType valueType)
        {
            Configuration.IshValueType configurationIshValueType = PluginTypesConverter.ConvertIshValueType(valueType);

            // The representation language comes from the current authorization after the plugin
            // value type is converted.
            return Authorization.Current.GetLanguage(configurationIshValueType);
        }

        /// <summary>
        /// Reads a field on the specified level as a number list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public List<decimal> GetMultiNumberFieldValue(string name, IshLevel level)
        {
            MultiNumberFieldValue numberList = GetFieldValueByLevel(name, level) as MultiNumberFieldValue ?? throw new RalreRaInvalidOperationException($"Field '{name}' is not a multi-numeric field.");
            // ToList returns a new list, so changes the caller makes to it do not alter the stored
            // field value.
            return numberList.Value.ToList();
        }
        /// <summary>
        /// Reads a field on the specified level as a date list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public List<DateTime> GetMultiDateTimeFieldValue(string name, IshLevel level)
        {
            MultiDateFieldValue dateFieldValue = GetFieldValueByLevel(name, level) as MultiDateFieldValue ?? throw new RalreRaInvalidOperationException($"Field '{name}' is not a multi date time field.");
            return dateFieldValue.Value.ToList();
        }
        /// <summary>
        /// Reads a field on the specified level as a string list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public List<string> GetMultiStringFieldValue(string name, IshLevel level)
        {
            return GetMultiStringFieldValue(name, level, IshValueType.value);
        }

        /// <summary>
        /// Reads a field on the specified level as a string list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="valueType">The type of field representation to obtain.</param>
        /// <returns>The value of the field.</returns>
        public List<string> GetMultiStringFieldValue(string name, IshLevel level, IshValueType valueType)
        {
            FieldValue value = GetFieldValueByLevel(name, level);
            // Only the three multi-valued text types are accepted, which matches the MULTISTRING
            // group in GetFieldType.
            if (!(value is MultiStringFieldValue || value is MultiLOVFieldValue || value is MultiCardFieldValue))
            {
                throw new RalreRaInvalidOperationException($"Field '{name}' is not a multi-string field.");
            }
            return value.ToStringList(PluginTypesConverter.ConvertIshValueType(valueType), false);
        }

        /// <summary>
        /// Reads the original value of a field on the specified level as a number.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public decimal? GetOriginalNumberFieldValue(string name, IshLevel level)
        {
            NumberFieldValue value = GetFieldValueByLevel(name, level) as NumberFieldValue ?? throw new RalreRaInvalidOperationException($"Field '{name}' is not a numeric field.");
            // A missing original throws rather than returning null, so a null result means the
            // original value itself was null.
            if (value.HasOriginalValue==false)
            {
                throw new RalreRaInvalidOperationException($"Field '{name}' doesn't have an original value.");
            }
            return value.OriginalValue;
        }

        /// <summary>
        /// Reads the original value of a field on the specified level as a <see cref="DateTime"/>.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public DateTime? GetOriginalDateTimeFieldValue(string name, IshLevel level)
        {
            DateFieldValue value = GetFieldValueByLevel(name, level) as DateFieldValue ?? throw new RalreRaInvalidOperationException($"Field '{name}' is not a date time field.");
            if (!value.HasOriginalValue)
                throw new RalreRaInvalidOperationException($"Field '{name}' doesn't have an original value.");
            return value.OriginalValue;
        }

        /// <summary>
        /// Reads the original value of a field on the specified level as a string.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public string GetOriginalStringFieldValue(string name, IshLevel level)
        {
            return GetOriginalStringFieldValue(name, level, IshValueType.value);
        }

        /// <summary>
        /// Reads the original value of a field on the specified level as a string.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="valueType">The type of field representation to obtain.</param>
        /// <returns>The value of the field.</returns>
        public string GetOriginalStringFieldValue(string name, IshLevel level, IshValueType valueType)
        {
            FieldValue value = GetFieldValueByLevel(name, level);
            if (!(value is StringFieldValue || value is LongStringFieldValue || value is LOVFieldValue || value is CardFieldValue))
            {
                throw new RalreRaInvalidOperationException($"Field '{name}' is not a string field.");
            }
            return value.ToString(PluginTypesConverter.ConvertIshValueType(valueType), original: true);
        }

        /// <summary>
        /// Reads a field on the specified level as a number list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public List<decimal> GetOriginalMultiNumberFieldValue(string name, IshLevel level)
        {
            MultiNumberFieldValue value = GetFieldValueByLevel(name, level) as MultiNumberFieldValue ?? throw new RalreRaInvalidOperationException($"Field '{name}' is not a multi-numeric field.");
            if (!value.HasOriginalValue)
                throw new RalreRaInvalidOperationException($"Field '{name}' doesn't have an original value.");
            // A new list is returned here as well, so the original value cannot be changed through
            // it.
            return value.OriginalValue.ToList();
        }

        /// <summary>
        /// Reads the original value of a field on the specified level as a date list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public List<DateTime> GetOriginalMultiDateTimeFieldValue(string name, IshLevel level)
        {
            MultiDateFieldValue value = GetFieldValueByLevel(name, level) as MultiDateFieldValue ?? throw new RalreRaInvalidOperationException($"Field '{name}' is not a multi date time field.");
            if (!value.HasOriginalValue)
                throw new RalreRaInvalidOperationException($"Field '{name}' doesn't have an original value.");
            return value.OriginalValue.ToList();
        }

        /// <summary>
        /// Reads the original value of a field on the specified level as a string list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <returns>The value of the field.</returns>
        public List<string> GetOriginalMultiStringFieldValue(string name, IshLevel level)
        {
            return GetOriginalMultiStringFieldValue(name, level, IshValueType.value);
        }

        /// <summary>
        /// Reads the original value of a field on the specified level as a string list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="valueType">The type of field representation to obtain.</param>
        /// <returns>The value of the field.</returns>
        public List<string> GetOriginalMultiStringFieldValue(string name, IshLevel level, IshValueType valueType)
        {
            FieldValue value = GetFieldValueByLevel(name, level);
            if (!(value is MultiStringFieldValue || value is MultiLOVFieldValue || value is MultiCardFieldValue))
            {
                throw new RalreRaInvalidOperationException($"Field '{name}' is not a multi-string field.");
            }
            return value.ToStringList(PluginTypesConverter.ConvertIshValueType(valueType), false, original: true);
        }

        /// <summary>
        /// Writes a field on the specified level as numeric.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="value">The value to write to the field.</param>
        public void SetNumberFieldValue(string name, IshLevel level, decimal? value)
        {
            // No field is read before this write, so the level, access and read-only checks here
            // depend entirely on the SetFieldValueByLevel implementation.
            FieldValue fieldValue = _fieldValueFactory.CreateFieldValue(name, value);
            SetFieldValueByLevel(name, level, fieldValue);
        }

        /// <summary>
        /// Writes a field on the specified level as <see cref="DateTime"/>.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="value">The value to write to the field.</param>
        public void SetDateTimeFieldValue(string name, IshLevel level, DateTime? value)
        {
            FieldValue fieldValue = _fieldValueFactory.CreateFieldValue(name, value);
            SetFieldValueByLevel(name, level, fieldValue);
        }

        /// <summary>
        /// Writes a field on the specified level as string.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="value">The value to write to the field.</param>
        public void SetStringFieldValue(string name, IshLevel level, string value)
        {
            FieldValue fieldValue;
            // The existing value is read only for its field definition. Reading it also applies
            // the level and no-access checks, and throws if the field does not exist at that
            // level, all before anything is written.
            FieldValue fl = GetFieldValueByLevel(name, level); // use a placeholder to grab the necessary information regarding the field
            // The declared field type, not the runtime type of the stored value, decides whether
            // the element flag is passed to the factory.
            switch (fl.FieldDefinition.Type)
            {
                case Configuration.FieldType.Text:
                case Configuration.FieldType.LOV:
                case Configuration.FieldType.CardReference:
                    // Text-like fields written through this overload are always treated as the
                    // value representation, never as an element.
                    fieldValue = _fieldValueFactory.CreateFieldValue(name, value, isElement: false);
                    break;
                default:
                    // All other field types get the factory's default handling, and their text is
                    // passed through unchanged.
                    fieldValue = _fieldValueFactory.CreateFieldValue(name, value);
                    break;
            }
            SetFieldValueByLevel(name, level, fieldValue);
        }

        /// <summary>
        /// Writes a field on the specified level as string.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="value">The value to write to the field.</param>
        /// <param name="valueType">The type of field representation to set.</param>
        public void SetStringFieldValue(string name, IshLevel level, string value, IshValueType valueType)
        {
            FieldValue fieldValue;
            FieldValue fl = GetFieldValueByLevel(name, level); // use a placeholder to grab the necessary information regarding the field
            switch (fl.FieldDefinition.Type)
            {
                case Configuration.FieldType.Text:
                case Configuration.FieldType.LOV:
                case Configuration.FieldType.CardReference:
                    // The element flag is true only for IshValueType.element. Any other value
                    // type, and any field type outside these three, is written as a value
                    // representation.
                    fieldValue = _fieldValueFactory.CreateFieldValue(name, value, valueType == IshValueType.element);
                    break;
                default:
                    fieldValue = _fieldValueFactory.CreateFieldValue(name, value);
                    break;
            }
            SetFieldValueByLevel(name, level, fieldValue);
        }
        /// <summary>
        /// Writes a field on the specified level as numeric list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="value">The value to write to the field.</param>
        public void SetMultiNumberFieldValue(string name, IshLevel level, List<decimal> value)
        {
            // A null list becomes an empty one, so passing null writes an empty multi-value rather
            // than handing null to the factory.
            if (value == null)
            {
                value = new List<decimal>();
            }
            FieldValue fieldValue = _fieldValueFactory.CreateFieldValue(name, value);
            SetFieldValueByLevel(name, level, fieldValue);
        }

        /// <summary>
        /// Writes a field on the specified level as date list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="value">The value to write to the field.</param>
        public void SetMultiDateTimeFieldValue(string name, IshLevel level, List<DateTime> value)
        {
            if (value == null)
            {
                value = new List<DateTime>();
            }
            FieldValue fieldValue = _fieldValueFactory.CreateFieldValue(name, value);
            SetFieldValueByLevel(name, level, fieldValue);
        }

        /// <summary>
        /// Writes a field on the specified level as string list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="value">The value to write to the field.</param>
        public void SetMultiStringFieldValue(string name, IshLevel level, List<string> value)
        {
            // Null is normalised before the field is read, so the field checks run the same way
            // for a null list and an empty one.
            if (value == null)
            {
                value = new List<string>();
            }
            FieldValue fieldValue;
            FieldValue fl = GetFieldValueByLevel(name, level); // use a placeholder to grab the necessary information regarding the field
            switch (fl.FieldDefinition.Type)
            {
                case Configuration.FieldType.Text:
                case Configuration.FieldType.LOV:
                case Configuration.FieldType.CardReference:
                    fieldValue = _fieldValueFactory.CreateFieldValue(name, value, isElement: false);
                    break;
                default:
                    fieldValue = _fieldValueFactory.CreateFieldValue(name, value);
                    break;
            }
            SetFieldValueByLevel(name, level, fieldValue);
        }

        /// <summary>
        /// Writes a field on the specified level as string list.
        /// </summary>
        /// <param name="name">The name of the metadata field.</param>
        /// <param name="level">The level containing the field.</param>
        /// <param name="value">The value to write to the field.</param>
        /// <param name="valueType">The type of field representation to set.</param>
        public void SetMultiStringFieldValue(string name, IshLevel level, List<string> value, IshValueType valueType)
        {
            if (value == null)
            {
                value = new List<string>();
            }
            FieldValue fieldValue;
            FieldValue fl = GetFieldValueByLevel(name, level); // use a placeholder to grab the necessary information regarding the field
            switch (fl.FieldDefinition.Type)
            {
                case Configuration.FieldType.Text:
                case Configuration.FieldType.LOV:
                case Configuration.FieldType.CardReference:
                    // As in the single-string overload, only element sets the element flag, and
                    // only for these three field types.
                    fieldValue = _fieldValueFactory.CreateFieldValue(name, value, valueType == IshValueType.element);
                    break;
                default:
                    fieldValue = _fieldValueFactory.CreateFieldValue(name, value);
                    break;
            }
            SetFieldValueByLevel(name, level, fieldValue);
        }

        public void SubmitAddedTasks()
        {
            // This forwards to the queue that plugins reach through the EventQueue property.
            _eventQueue?.SubmitAddedTasks();
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Every getter, and every setter that reads the field's definition first, goes through
        /// this method. They all share its three rules: the level must not be deeper than IshLevel,
        /// the name must not be in the no-access list, and the field must exist at that level.
        /// </summary>
        protected FieldValue GetFieldValueByLevel(string name, IshLevel level)
        {
            // Levels are compared by enum order, so a request for any level ordered after this
            // context's own IshLevel is refused before any lookup is made.
            if (level > IshLevel)
            {
                throw new RalreRaInvalidOperationException($"Requested level ('{level}') is deeper than the current level ('{IshLevel}')");
            }

            // TryGetValue lets a level with no no-access list through unchecked. The name match
            // ignores case, so "FTITLE" and "ftitle" are both blocked when either is listed.
            if (SystemFieldsNoAccess.TryGetValue(level, out List<string> list) && list.Exists(x => x.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ActionProtectedFieldException(name, nameof(GetFieldValueByLevel), "");
            }

            // An unknown name throws instead of returning null, so callers of this method never
            // receive a null FieldValue.
            if (!GetFieldValuesByLevel(level).TryGetValue(name, out FieldValue value))
            {
                throw new RalreRaInvalidOperationException($"Requested field '{name}' cannot be found on level '{level}'");
            }
            return value;
        }

        /// <summary>
        /// Validates whether or not the provided field is writeable for the specified level.
        /// </summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="level">The level for which to validate the field.</param>
        /// <exception cref="ActionProtectedFieldException">When the field is denied for editing.</exception>
        protected void ValidateFieldOnWrite(string fieldName, IshLevel level)
        {
            // Both dictionaries must hold an entry for the level being validated, because they are
            // indexed directly. No-access is checked before read-only, and both raise the same
            // exception with the action "Write".
            if (SystemFieldsNoAccess[level].Exists(x => x.Equals(fieldName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ActionProtectedFieldException(fieldName, "Write", "");
            }

            if (SystemFieldsReadOnly[level].Exists(x => x.Equals(fieldName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ActionProtectedFieldException(fieldName, "Write", "");
            }
        }

        /// <summary>
        /// Implementations receive a freshly built FieldValue, not the stored one. Calling
        /// ValidateFieldOnWrite is how they enforce the no-access and read-only lists.
        /// </summary>
        protected abstract void SetFieldValueByLevel(string name, IshLevel level, FieldValue fieldValue);

        protected abstract bool IsLevelAvailable(IshLevel level);

        /// <summary>
        /// The returned collection is what every read and existence check uses. Name lookups on it
        /// are whatever its own comparer provides.
        /// </summary>
        protected abstract FieldValues GetFieldValuesByLevel(IshLevel level);

        protected abstract ProductDefinition GenerateProductDefinition();

        #endregion

        internal EventQueue GetEventQueue()
        {
            // The same instance as the EventQueue property, exposed with its concrete type inside
            // the assembly.
            return _eventQueue;
        }
    }
}
