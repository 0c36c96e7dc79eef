/*
 * Wraps one NoneCard in a metadata context whose only level is None. Every field read and write
 * goes straight to that card, after the requested level is checked against None. The product
 * definition is built from the current action, the type, the user groups and a fixed "none" level
 * condition. Subclasses then add their own conditions, and they supply the system-field lists
 * through InitializeSystemFields, which this class never calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Plugins.Base
{
    /// <summary>
    /// None <see cref="ManagedObjectContext"/> with IshLevel <see cref="IshLevel.None"/> without any easy access field access.
    /// </summary>
    public abstract class NoneContext : PluginEngineMetadataContext
    {
        private readonly NoneCard _card;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="noneCard"></param>
        /// <param name="currentAction">see <see cref="CurrentAction"/></param>
        protected NoneContext(NoneCard noneCard, CurrentAction currentAction) : base(currentAction)
        {
            // A null card throws. LogicalId takes the card's Element rather than a numeric id.
            _card = noneCard ?? throw new RequiredParameterNotFoundException("noneCard", "");
            IshLevel = IshLevel.None;
            IshType = PluginTypesConverter.ConvertIshType(noneCard.IshType);
            LogicalId = noneCard.Element;
            // A CardId of zero or below leaves IshLogicalRef and HashId unset.
            if (noneCard.CardId > 0)
            {
                IshLogicalRef = noneCard.CardId;
                HashId = noneCard.CardId;
            }
            UserGroup = noneCard.UserGroup.ToStringList(Configuration.IshValueType.element, true);
        }

        /// <inheritdoc />
        public override bool IsObjectChanged()
        {
            // Only the Deleted and Update statuses count as changed; every other status returns
            // false.
            return _card.LevelCardStatus == LevelCardStatus.Deleted || _card.LevelCardStatus == LevelCardStatus.Update;
        }
        /// <inheritdoc cref="PluginEngineMetadataContext.IsLevelAvailable" />
        protected override bool IsLevelAvailable(IshLevel level)
        {
            // The constructor fixes IshLevel at None, so only None is reported as available.
            return level == IshLevel;
        }

        /// <inheritdoc />
        protected override void SetFieldValueByLevel(string name, IshLevel level, FieldValue fieldValue)
        {
            // The level check runs before the field rule. The name is used only for validation,
            // since SetFieldValue receives just fieldValue.
            ValidateLevel(level);
            ValidateFieldOnWrite(name, level);
            _card.SetFieldValue(fieldValue);
        }

        /// <inheritdoc />
        protected override FieldValues GetFieldValuesByLevel(IshLevel level)
        {
            // Any level other than None throws. The card keeps one field collection with no
            // per-level split.
            ValidateLevel(level);
            return _card.FieldValues;
        }

        /// <inheritdoc />
        protected override ProductDefinition GenerateProductDefinition()
        {
            var conditions = new Dictionary<string, List<string>>();
            if (!CurrentAction.Equals(CurrentAction.Empty))
            {
                conditions.Add(nameof(CurrentAction), new List<string> { CurrentAction.ToString() });
            }
            // ISHType is always added, even when the type is ISHNone, unlike
            // BaseManagedObjectContext.BuildBasicCondition.
            conditions.Add("ISHType", new List<string> { IshType.ToString() });
            if (UserGroup != null)
            {
                conditions.Add(UserGroupConditionKey, UserGroup);
            }
            // The level condition is always present here, unlike in the base context's basic
            // conditions.
            conditions.Add("ISHLevel", GetIshLevelCondition());
            // Subclass conditions are added last. Adding a key already present, such as ISHType,
            // makes Dictionary.Add throw.
            AddProductDefinitionConditions(conditions);
            return new ProductDefinition(conditions);
        }

        private static List<string> GetIshLevelCondition()
        {
            // IshLevel.None.ToString() gives "None", which is lowercased to "none". The invariant
            // culture keeps the casing the same on every machine.
            return new List<string> { IshLevel.None.ToString().ToLower(CultureInfo.InvariantCulture) };
        }

        private void ValidateLevel(IshLevel level)
        {
            // For example, a request for Version on this context fails with "Requested level
            // ('Version') is not equal to the current level ('None')".
            if (level != IshLevel)
            {
                throw new RalreRaInvalidOperationException($"Requested level ('{level}') is not equal to the current level ('{IshLevel}')");
            }
        }
        
        /// <summary>
        /// Fills the list of <see cref="ManagedObjectContext.SystemFieldsReadOnly"/> and <see cref="ManagedObjectContext.SystemFieldsNoAccess"/>.
        /// </summary>
        protected abstract void InitializeSystemFields();

        /// <summary>
        /// Allows implementing classes to add <see cref="ManagedObjectContext.GenerateProductDefinition"/> conditions.
        /// </summary>
        /// <param name="conditions">Current conditions</param>
        protected abstract void AddProductDefinitionConditions(Dictionary<string, List<string>> conditions);
    }
}
