/*
 * Builds the plugin metadata context for a project, which lives on a single level. The constructor
 * converts the project's level and type, rejects anything but Project and ISHProject, keeps the
 * project, records its card reference and registers its read-only and hidden fields under that
 * level. Field reads and writes reach the overrides here, which reject any level other than the
 * context's own and pass through to the project. GenerateProductDefinition builds the property
 * dictionary that describes this context, and IsObjectChanged reports whether the project card is
 * being created or updated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Dalvovia.RalreRa.Business.Plugins.Base;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ProjectObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Plugins
{
    using Project = Dalvovia.RalreRa.Components.ProjectObjects.Project;
    /// <summary>
    /// Plugin data reflecting Project
    /// </summary>
    public class ProjectContext : PluginEngineMetadataContext
    {
        /// <summary>
        /// Set only after the level and type checks pass, and used for field access and change
        /// status.
        /// </summary>
        private readonly Project _project;

        #region Construction

        /// <summary>
        /// Initialize context with Project
        /// </summary>
        /// <param name="project"></param>
        /// <param name="currentAction"></param>
        public ProjectContext(Project project, CurrentAction currentAction)
            : base(currentAction)
        {
            // The null check comes before any member is read.
            if (project == null)
            {
                throw new RequiredParameterNotFoundException(nameof(project), string.Empty);
            }

            // These properties are set before the checks below; either conversion can already
            // throw for a value it does not map.
            UserGroup = project.UserGroup.ToStringList(Configuration.IshValueType.value, true, false);
            IshLevel = PluginTypesConverter.ConvertIshLevel(project.IshLevel);
            IshType = PluginTypesConverter.ConvertIshType(project.IshType);
            LogicalId = project.Element;

            // A project whose level converts to something other than Project, for example Logical,
            // passes the conversion but is rejected here.
            if (IshLevel != IshLevel.Project)
            {
                throw new RalreRaInvalidOperationException(string.Format("Level '{0}' is not supported.", IshLevel));
            }

            // Only ISHProject passes; any other convertible type is rejected.
            if (IshType != IshType.ISHProject)
            {
                throw new RalreRaInvalidOperationException(string.Format("Type '{0}' is not supported.", IshType));
            }

            _project = project;

            // A project has one card, so only the logical ref and HashId are set, and only when
            // CardId is above zero.
            if (_project.CardId > 0)
            {
                IshLogicalRef = _project.CardId;
                HashId = _project.CardId;
            }

            InitializeSystemFields();
        }

        #endregion Construction

        #region Public Methods

        /// <summary>
        /// Gets system field names read only
        /// </summary>
        /// <returns></returns>
        private List<string> GetReadOnlyFields()
        {
            // Returns a new list on each call, so later changes to the registered list do not
            // change this set of names.
            return new List<string>
            {
                "FISHAPPROVEDASSIGNEESCOUNT",
                "FISHASSIGNEES",
                "CREATED-ON",
                "MODIFIED-ON",
                "NAME",
                "READ-ACCESS",
                "FISHSIGNOFFDATE",
                "FISHTOTALASSIGNEESCOUNT",
                "FUSERGROUP"
            };
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Initialize system fields
        /// </summary>
        private void InitializeSystemFields()
        {
            // Registered under the context's level, which the constructor has already made
            // Project.
            SystemFieldsReadOnly.Add(IshLevel, GetReadOnlyFields());
            SystemFieldsNoAccess.Add(IshLevel, new List<string>
            {
                "CARD-TYPE"
            });
        }

        /// <summary>
        /// Checks if field can be get or set
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="level"></param>
        private void ValidateField(string fieldName, IshLevel level)
        {
            // The level is checked first, then the field name goes to the base write check with
            // the same level.
            ValidateLevel(level);
            ValidateFieldOnWrite(fieldName, level);
        }

        /// <summary>
        /// Gets ish level condition (project is only valid for Project)
        /// </summary>
        /// <returns></returns>
        private List<string> GetIshLevelCondition()
        {
            // Always gives "project": the enum name "Project" is lower-cased with the invariant
            // culture, independent of the IshLevel property.
            return new List<string>
            {
                IshLevel.Project.ToString().ToLower(CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Checks if level is current level
        /// </summary>
        /// <param name="level"></param>
        private void ValidateLevel(IshLevel level)
        {
            // Any level other than the context's own throws.
            if (level != IshLevel)
            {
                throw new RalreRaInvalidOperationException(string.Format("Requested level ('{0}') is not equal to the current level ('{1}')", level, IshLevel));
            }
        }

        #endregion Private Methods
        #region Overrides of PluginEngineMetadataContext

        public override bool IsObjectChanged()
        {
            // Only the Update and Create card statuses count as changed; every other status
            // returns false.
            return _project.LevelCardStatus == LevelCardStatus.Update || _project.LevelCardStatus == LevelCardStatus.Create;
        }

        /// <summary>
        /// Is level available for this type
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        protected override bool IsLevelAvailable(IshLevel level)
        {
            // Only the context's own level, Project, is available.
            return (level == IshLevel);
        }

        /// <summary>
        /// Sets field value
        /// </summary>
        /// <param name="name"></param>
        /// <param name="level"></param>
        /// <param name="fieldValue"></param>
        protected override void SetFieldValueByLevel(string name, IshLevel level, FieldValue fieldValue)
        {
            // The name and level are used only for validation; the value is written to the project
            // through the field value alone.
            ValidateField(name, level);
            _project.SetFieldValue(fieldValue);
        }

        /// <summary>
        /// Gets field value
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        protected override FieldValues GetFieldValuesByLevel(IshLevel level)
        {
            // Reads are level-checked like writes but skip the write check, so read-only fields
            // can still be read.
            ValidateLevel(level);
            return _project.FieldValues;
        }

        protected override ProductDefinition GenerateProductDefinition()
        {
            // Keys are added in a fixed order: CurrentAction, ISHType, the user group key and
            // ISHLevel.
            var productProperties = new Dictionary<string, List<string>>();

            // An empty current action leaves the CurrentAction key out.
            if (!CurrentAction.Equals(CurrentAction.Empty))
            {
                productProperties.Add("CurrentAction", new List<string> { CurrentAction.ToString() });
            }

            productProperties.Add("ISHType", new List<string> { IshType.ToString() });

            // A null user group leaves its key out.
            if (UserGroup != null)
            {
                productProperties.Add(UserGroupConditionKey, UserGroup);
            }

            // The level condition is the lower-case "project" list from GetIshLevelCondition.
            productProperties.Add("ISHLevel", GetIshLevelCondition());

            return new ProductDefinition(productProperties);
        }
        #endregion
    }
}
