/*
 * Builds the plugin metadata context for a document object at logical, version or language level,
 * and the level is chosen by which constructor is called. Each constructor keeps the component
 * parts it receives and copies their ids, type, user group and card references into base
 * properties. It then calls InitializeSystemFields to register read-only and hidden field names
 * for all three levels. Later, GetFieldValuesByLevel returns the stored part's field values for a
 * requested level, and BuildBasicCondition adds language-only keys to the base filter conditions.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Plugins.Base
{
    /// <summary>
    /// Plugin data reflecting document objects
    /// </summary>
    public abstract class BaseDocumentObjectContext : BaseManagedObjectContext
    {
        /// <summary>
        /// Initialize context with component logical
        /// </summary>
        /// <param name="componentLogical"></param>
        /// <param name="currentAction"></param>
        protected BaseDocumentObjectContext(ComponentLogical componentLogical, CurrentAction currentAction)
            : base(currentAction)
        {
            // The null check comes before any member is read; the exception carries the parameter
            // name and an empty message.
            if (componentLogical == null)
            {
                throw new RequiredParameterNotFoundException(nameof(componentLogical), string.Empty);
            }

            // For a logical-level context only ComponentLogical is set, so ComponentVersion,
            // ComponentLanguage, Version, DocumentLanguage, SourceLanguage and Resolution are
            // never assigned by this constructor.
            ComponentLogical = componentLogical;
            LogicalId = componentLogical.Id;
            // ConvertIshType throws RalreRaInvalidOperationException for any ISHType it does not
            // list, which aborts construction.
            IshType = PluginTypesConverter.ConvertIshType(componentLogical.IshType);
            MapId = componentLogical.Id;
            UserGroup = componentLogical.UserGroup.ToStringList(Configuration.IshValueType.value, true, false);

            IshLevel = IshLevel.Logical;

            // A CardId of zero or less leaves IshLogicalRef and HashId unassigned here.
            if (ComponentLogical.CardId > 0)
            {
                IshLogicalRef = ComponentLogical.CardId;
                HashId = ComponentLogical.CardId;
            }

            // InitializeSystemFields runs once per instance, at the end of each constructor.
            InitializeSystemFields();
        }

        /// <summary>
        /// Initialize context with component version object
        /// </summary>
        /// <param name="componentVersionObject"></param>
        /// <param name="currentAction"></param>
        protected BaseDocumentObjectContext(ComponentVersionObject componentVersionObject, CurrentAction currentAction)
            : base(currentAction)
        {
            if (componentVersionObject == null)
            {
                throw new RequiredParameterNotFoundException(nameof(componentVersionObject), string.Empty);
            }

            // A version-level context holds the logical and version parts; ComponentLanguage stays
            // null.
            ComponentLogical = componentVersionObject.Logical;
            ComponentVersion = componentVersionObject.Version;

            LogicalId = componentVersionObject.LogicalId;
            IshType = PluginTypesConverter.ConvertIshType(componentVersionObject.IshType);
            MapId = componentVersionObject.LogicalId;
            // Version comes from VersionNumber here, while the language-level constructor reads
            // ComponentVersion.Version instead.
            Version = componentVersionObject.VersionNumber.ToString();
            UserGroup = componentVersionObject.UserGroup.ToStringList(Configuration.IshValueType.value, true, false);

            IshLevel = IshLevel.Version;

            // HashId follows the deepest level present: with logical card 10 and version card 20,
            // IshLogicalRef is 10, IshVersionRef is 20 and HashId is 20.
            if (ComponentLogical.CardId > 0)
            {
                IshLogicalRef = ComponentLogical.CardId;
            }

            if (ComponentVersion.CardId > 0)
            {
                IshVersionRef = ComponentVersion.CardId;
                HashId = ComponentVersion.CardId;
            }

            InitializeSystemFields();
        }

        /// <summary>
        /// Initialize context with component object
        /// </summary>
        /// <param name="componentObject"></param>
        /// <param name="currentAction"></param>
        protected BaseDocumentObjectContext(ComponentObject componentObject, CurrentAction currentAction)
            : base(currentAction)
        {
            if (componentObject == null)
            {
                throw new RequiredParameterNotFoundException(nameof(componentObject), string.Empty);
            }

            // A language-level context holds all three parts, taken from the component object.
            ComponentLogical = componentObject.Logical;
            ComponentVersion = componentObject.Version;
            ComponentLanguage = componentObject.Language;

            IshLevel = IshLevel.Language;

            if (ComponentLogical.CardId > 0)
            {
                IshLogicalRef = ComponentLogical.CardId;
            }

            if (ComponentVersion.CardId > 0)
            {
                IshVersionRef = ComponentVersion.CardId;
            }

            // With cards 10, 20 and 30 for logical, version and language, HashId becomes 30; if
            // the language CardId is 0, HashId is not assigned even though the other refs are.
            if (ComponentLanguage.CardId > 0)
            {
                IshLngRef = ComponentLanguage.CardId;
                HashId = ComponentLanguage.CardId;
            }

            // The id, type and map id come from the logical part, as in the other two
            // constructors.
            LogicalId = ComponentLogical.Id;
            IshType = PluginTypesConverter.ConvertIshType(ComponentLogical.IshType);
            MapId = ComponentLogical.Id;
            Version = ComponentVersion.Version.ToString();
            // DocumentLanguage and SourceLanguage read .Value from their field values without a
            // null check, unlike Resolution below.
            DocumentLanguage = ComponentLanguage.DocumentLanguageFieldValue.Value;
            SourceLanguage = ComponentLanguage.SourceLanguageFieldValue.Value;

            // When the language part has no resolution field value, Resolution stays null and
            // BuildBasicCondition leaves out FRESOLUTION.
            if (ComponentLanguage.ResolutionFieldValue != null)
            {
                Resolution = componentObject.Language.ResolutionFieldValue.Value;
            }

            // The user group here comes from the language part, not from the logical or version
            // part.
            UserGroup = ComponentLanguage.UserGroup.ToStringList(Configuration.IshValueType.value, true, false);

            InitializeSystemFields();
        }

        #region Properties

        /// <summary>
        /// Gets source language based on current object
        /// </summary>
        public LOVValue SourceLanguage { get; private set; }

        /// <summary>
        /// Gets resolution based on current object
        /// </summary>
        public LOVValue Resolution { get; private set; }

        /// <summary>
        /// Gets component logical
        /// </summary>
        protected ComponentLogical ComponentLogical { get; }

        /// <summary>
        /// Gets component version
        /// </summary>
        protected ComponentVersion ComponentVersion { get; }

        /// <summary>
        /// Gets component language
        /// </summary>
        protected ComponentLanguage ComponentLanguage { get; }

        /// <summary>
        /// Populates the filterCriteria with values from the context
        /// </summary>
        /// <returns></returns>
        protected override Dictionary<string, List<string>> BuildBasicCondition()
        {
            // The base conditions come first; the language extras are added to the same
            // dictionary.
            Dictionary<string, List<string>> dict = base.BuildBasicCondition();
            // Only language-level contexts add these keys; the other constructors never set
            // SourceLanguage or Resolution.
            if (IshLevel == IshLevel.Language)
            {
                if (SourceLanguage != null)
                {
                    // Each key maps to two entries, the LOV value followed by its element;
                    // Dictionary.Add throws if the base dictionary already contains the key.
                    dict.Add("FSOURCELANGUAGE", new List<string> { SourceLanguage.Value, SourceLanguage.Element });
                }

                if (Resolution != null)
                {
                    dict.Add("FRESOLUTION", new List<string> { Resolution.Value, Resolution.Element });
                }
            }

            return dict;
        }
        #endregion

        #region Overrides of PluginEngineMetadataContext

        /// <summary>
        /// Gets field values
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        protected override FieldValues GetFieldValuesByLevel(IshLevel level)
        {
            // The result depends on the requested level, not on the context's own IshLevel, so a
            // language-level context can return field values for all three levels.
            switch (level)
            {
                case IshLevel.Logical:
                    return ComponentLogical.FieldValues;
                case IshLevel.Version:
                    return ComponentVersion.FieldValues;
                case IshLevel.Language:
                    return ComponentLanguage.FieldValues;
                default:
                    // Levels other than Logical, Version and Language, such as Project or
                    // Application, throw.
                    throw new RalreRaInvalidOperationException(string.Format("Level '{0}' is not supported.", level));
            }
        }
        /// <summary>
        /// Fills the base SystemFieldsReadOnly and SystemFieldsNoAccess with one name list each for
        /// Logical, Version and Language; the lists are the same whatever the context's level.
        /// </summary>
        private void InitializeSystemFields()
        {
            List<string> logicalReadOnly = new List<string>();
            List<string> versionReadOnly = new List<string>();
            List<string> languageReadOnly = new List<string>();

            // Names that are read-only at a single level are added first, then the names shared by
            // several levels.
            logicalReadOnly.Add("FINHERITEDLANGUAGES");

            versionReadOnly.Add("FISHRELEASELABEL");
            versionReadOnly.Add("FREUSEDINVERSION");

            languageReadOnly.Add("FRESOLUTION");
            languageReadOnly.Add("FSOURCELANGUAGE");
            languageReadOnly.Add("FISHLASTMODIFIEDON");
            languageReadOnly.Add("FISHLASTMODIFIEDBY");
            languageReadOnly.Add("FISHPLUGINS");
            languageReadOnly.Add("FSYSTEMLOCK");
            languageReadOnly.Add("FTRANSLSTARTDATE");

            //NAME is read only in all tables
            logicalReadOnly.Add("NAME");
            versionReadOnly.Add("NAME");
            languageReadOnly.Add("NAME");

            //ANCESTOR is read only in all tables
            logicalReadOnly.Add("FANCESTOR");
            versionReadOnly.Add("FANCESTOR");
            languageReadOnly.Add("FANCESTOR");

            // VERSION and FISHBRANCHNR are read-only only at version level.
            versionReadOnly.Add("VERSION");
            versionReadOnly.Add("FISHBRANCHNR");

            // These status, revision and check-out fields are read-only only at language level.
            languageReadOnly.Add("FMAPID");
            languageReadOnly.Add("FISHSTATUSTYPE");
            languageReadOnly.Add("FISHREVCOUNTER");
            languageReadOnly.Add("FISHREVISIONLOG");
            languageReadOnly.Add("FHISTORYLOGGING");
            languageReadOnly.Add("CHECKED-OUT");
            languageReadOnly.Add("FISHCHECKEDOUTBY");

            //CREATED-ON is read only in all tables
            logicalReadOnly.Add("CREATED-ON");
            versionReadOnly.Add("CREATED-ON");
            languageReadOnly.Add("CREATED-ON");

            //MODIFIED-ON is read only in all tables
            logicalReadOnly.Add("MODIFIED-ON");
            versionReadOnly.Add("MODIFIED-ON");
            languageReadOnly.Add("MODIFIED-ON");

            //READ-ACCESS is read only in all tables
            logicalReadOnly.Add("READ-ACCESS");
            versionReadOnly.Add("READ-ACCESS");
            languageReadOnly.Add("READ-ACCESS");

            //FUSERGROUP is read only in all tables
            logicalReadOnly.Add("FUSERGROUP");
            versionReadOnly.Add("FUSERGROUP");
            languageReadOnly.Add("FUSERGROUP");

            // All three level keys are registered even for a logical-level context; adding the
            // same key twice would throw, which is why this runs only once per instance.
            SystemFieldsReadOnly.Add(IshLevel.Logical, logicalReadOnly);
            SystemFieldsReadOnly.Add(IshLevel.Version, versionReadOnly);
            SystemFieldsReadOnly.Add(IshLevel.Language, languageReadOnly);

            List<string> logicalNoAccess = new List<string>();
            List<string> versionNoAccess = new List<string>();
            List<string> languageNoAccess = new List<string>();

            // CARD-TYPE is hidden at every level; each of the other names is hidden at one level
            // only.
            logicalNoAccess.Add("FISHCONTEXTS");
            logicalNoAccess.Add("CARD-TYPE");
            versionNoAccess.Add("CARD-TYPE");
            languageNoAccess.Add("CARD-TYPE");
            logicalNoAccess.Add("DOC-VERSION-MULTI-LNG");
            versionNoAccess.Add("LNG-VERSION");
            languageNoAccess.Add("ED");
            languageNoAccess.Add("FISHREVISIONS");

            SystemFieldsNoAccess.Add(IshLevel.Logical, logicalNoAccess);
            SystemFieldsNoAccess.Add(IshLevel.Version, versionNoAccess);
            SystemFieldsNoAccess.Add(IshLevel.Language, languageNoAccess);
        }
        #endregion
    }
}
