using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using NotSupportedException = Dalvovia.Utilities.Common.Exceptions.NotSupportedException;

namespace Dalvovia.RalreRa.Business.Plugins.Base
{
    /// <summary>
    /// Defines the behavior of a <see cref="ManagedObjectContext"/>.
    /// </summary>
    public abstract class BaseManagedObjectContext : PluginEngineMetadataContext
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="currentAction">see <see cref="CurrentAction"/></param>
        protected BaseManagedObjectContext(CurrentAction currentAction) : base(currentAction)
        {
        }
        #region Properties
        /// <summary>
        /// Version of the <see cref="ManagedObjectContext"/>.
        /// </summary>
        public string Version { get; protected set; }
        
        /// <summary>
        /// Map UniqueId (also the PublicationLogical.Id) the <see cref="ManagedObjectContext"/>.
        /// </summary>
        public string MapId { get; protected set; }

        /// <summary>
        /// DocumentLanguage of the <see cref="ManagedObjectContext"/>.
        /// </summary>
        public LOVValues DocumentLanguage { get; protected set; }
        #endregion

        #region Protected methods
        /// <summary>
        /// Fills a list of basic conditions based on the level and the available data 
        /// </summary>
        /// <returns>the basic conditions</returns>
        protected virtual Dictionary<string, List<string>> BuildBasicCondition()
        {
            // Each key maps to the list of values that a plugin setting may match, so a key is
            // present only when this context has data for it.
            Dictionary<string, List<string>> conditions = new Dictionary<string, List<string>>();
            // CurrentAction.Empty means no action applies, so no action condition is added and a
            // setting that filters on action will not match.
            if (!CurrentAction.Equals(CurrentAction.Empty))
            {
                conditions.Add(nameof(CurrentAction), new List<string> { CurrentAction.ToString() });
            }
            // IshType.ISHNone is skipped so that an unconverted type never appears as a condition
            // value.
            if (IshType != IshType.ISHNone)
            {
                conditions.Add("ISHType", new List<string> { IshType.ToString() });
            }
            // Blank map ids and versions are left out instead of being added as empty values; a
            // logical-level context never sets Version, so it has no VERSION key.
            if (!string.IsNullOrWhiteSpace(MapId))
            {
                conditions.Add("FMAPID", new List<string> { MapId });
            }
            if (!string.IsNullOrWhiteSpace(Version))
            {
                conditions.Add("VERSION", new List<string> { Version });
            }
            // Always add Document-Language, even when empty
            if (IshLevel == IshLevel.Language)
            {
                // At output level the key is always added, even with an empty list, because this
                // level always carries a language. Each language contributes two entries, its
                // value and its element, so a setting may name the language either way: two
                // languages give four values.
                var documentLanguages = new List<string>();
                foreach (LOVValue documentLanguage in DocumentLanguage)
                {
                    documentLanguages.Add(documentLanguage.Value);
                    documentLanguages.Add(documentLanguage.Element);
                }
                conditions.Add("DOC-LANGUAGE", documentLanguages);
            }
            // Use add since there is no use case yet where Usergroup is empty
            if (UserGroup != null)
            {
                // Dictionary.Add throws on a duplicate key, so no earlier step may add the user
                // group key.
                conditions.Add(UserGroupConditionKey, UserGroup);
            }
            return conditions;
        }

        /// <summary>
        /// Appends ConditionFilter conditions based on IshLevel.
        /// </summary>
        /// <param name="conditions">conditions filter</param>
        /// <param name="ishLevel">The current object IshLevel</param>
        /// <param name="conditionName">ConditionFilter conditionname impacting for example Component, BaseLine, ...</param>
        /// <param name="conditionValues">provides a alias for each logical or versioned level</param>
        protected void AppendIshLevelCondition(Dictionary<string, List<string>> conditions, IshLevel ishLevel, string conditionName, Dictionary<IshLevel, List<string>> conditionValues)
        {
            // Only the logical, version and output levels have an alias. Those levels must be
            // present in conditionValues, or the indexer throws KeyNotFoundException.
            switch (ishLevel)
            {
                case IshLevel.Logical:
                case IshLevel.Version:
                case IshLevel.Language:
                    conditions.Add(conditionName, conditionValues[ishLevel]);
                    break;
                case IshLevel.None:
                    // The message reports the context's own IshLevel property, not the ishLevel
                    // argument that was rejected.
                    throw new NotSupportedException($"Level '{IshLevel}' is not supported.");
                default:
                    // Values outside the enum fall through to here and raise a different exception
                    // type from the known but unsupported levels.
                    throw new RalreRaInvalidOperationException($"Level '{IshLevel}' is not supported.");
            }
        }
        /// <inheritdoc cref="PluginEngineMetadataContext.IsLevelAvailable" />
        protected override bool IsLevelAvailable(IshLevel level)
        {
            switch (level)
            {
                case IshLevel.Logical:
                case IshLevel.Version:
                case IshLevel.Language:
                    // This relies on Logical < Version < Output in the enum order, so a level is
                    // available when it is at or above the object's own level. For example, an
                    // Output context can read Logical, Version and Output, while a Logical context
                    // can read only Logical.
                    return level <= IshLevel;
                case IshLevel.None:
                default:
                    return false;
            }
        }
        #endregion
    }
}
