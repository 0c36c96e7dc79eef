/*
 * Builds the metadata context for a publication at one of three levels, chosen by which
 * constructor runs: a logical object gives Logical, a logical-plus-version object gives Version,
 * and a publication output object gives Language. Each constructor copies ids, type, map id,
 * version, document languages, language combination, output format and user groups into shared
 * properties. The overridden BuildBasicCondition reads those properties to assemble
 * condition-filter keys. GetFieldValuesByLevel maps a level to the card that owns it. Every
 * constructor ends by calling InitializeSystemFields, which registers read-only and no-access
 * field names for all three levels.
 */
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Helpers;
using NotSupportedException = Dalvovia.Utilities.Common.Exceptions.NotSupportedException;

namespace Dalvovia.RalreRa.Business.Plugins.Base
{
    using PublicationOutput = Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutput;
    /// <summary>
    /// BasePublicationOutputContext holds all the information to build a condition filter based on the PublicationLogical/Version/PublicationOutputObject
    /// </summary>
    public abstract class BasePublicationOutputContext : BaseManagedObjectContext
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="publicationLogical"></param>
        /// <param name="currentAction">see <see cref="BaseManagedObjectContext.CurrentAction"/></param>
        protected BasePublicationOutputContext(PublicationLogical publicationLogical, CurrentAction currentAction) : base(currentAction)
        {
            // A null logical object throws before any property is set. At this Logical level
            // PublicationVersion and PublicationOutput stay null. The base IsLevelAvailable
            // reports only levels up to IshLevel, which matches the single object filled here.
            PublicationLogical = publicationLogical ?? throw new RequiredParameterNotFoundException("componentLogical", "");
            IshLevel = IshLevel.Logical;
            // A CardId of zero or below leaves IshLogicalRef and HashId unset by this constructor.
            // Otherwise both take the same id, so at this level HashId names the logical card.
            if (PublicationLogical.CardId > 0)
            {
                IshLogicalRef = PublicationLogical.CardId;
                HashId = PublicationLogical.CardId;
            }
            // Neither Version nor DocumentLanguage is set here, so the base BuildBasicCondition
            // leaves out VERSION and DOC-LANGUAGE. MapId still yields FMAPID when it is not blank.
            LogicalId = publicationLogical.Id;
            // If the converter returns IshType.ISHNone, the base BuildBasicCondition drops the
            // ISHType condition.
            IshType = PluginTypesConverter.ConvertIshType(PublicationLogical.IshType);
            MapId = publicationLogical.Id;
            // The resulting list is added by BuildBasicCondition under UserGroupConditionKey
            // whenever it is not null.
            UserGroup = PublicationLogical.UserGroup.ToStringList(Configuration.IshValueType.element, true);
            // This runs last, after IshLevel is set. The lists it registers cover all three levels
            // whichever constructor ran.
            InitializeSystemFields();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="publicationObject"></param>
        /// <param name="currentAction">see <see cref="BaseManagedObjectContext.CurrentAction"/></param>
        protected BasePublicationOutputContext(PublicationObject publicationObject, CurrentAction currentAction) : base(currentAction)
        {
            if (publicationObject == null)
            {
                throw new RequiredParameterNotFoundException("componentVersionObject", "");
            }
            // Logical and Version are taken without a null check, and their CardId properties are
            // read just below.
            PublicationLogical = publicationObject.Logical;
            PublicationVersion = publicationObject.Version;
            IshLevel = IshLevel.Version;
            if (PublicationLogical.CardId > 0)
            {
                IshLogicalRef = PublicationLogical.CardId;
            }
            // HashId follows the deepest level present, here the version card. It is never taken
            // from the logical card, so a version CardId of 0 leaves HashId unset even when the
            // logical id is positive.
            if (PublicationVersion.CardId > 0)
            {
                IshVersionRef = PublicationVersion.CardId;
                HashId = PublicationVersion.CardId;
            }
            LogicalId = publicationObject.LogicalId;
            IshType = PluginTypesConverter.ConvertIshType(publicationObject.IshType);
            MapId = publicationObject.LogicalId;
            // This string becomes the VERSION condition in the base BuildBasicCondition. For a
            // numeric version 3 the condition value is "3".
            Version = publicationObject.VersionNumber.ToString();
            UserGroup = publicationObject.UserGroup.ToStringList(Configuration.IshValueType.element, true);
            InitializeSystemFields();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="publicationOutputObject"></param>
        /// <param name="currentAction">see <see cref="BaseManagedObjectContext.CurrentAction"/></param>
        protected BasePublicationOutputContext(PublicationOutputObject publicationOutputObject, CurrentAction currentAction) : base(currentAction)
        {
            if (publicationOutputObject == null)
            {
                throw new RequiredParameterNotFoundException("componentObject", "");
            }
            PublicationLogical = publicationOutputObject.Logical;
            PublicationVersion = publicationOutputObject.Version;
            PublicationOutput = publicationOutputObject.PublicationOutput;
            // At Language level the base IsLevelAvailable reports Logical, Version and Language,
            // so GetFieldValuesByLevel can reach all three cards filled above.
            IshLevel = IshLevel.Language;
            if (PublicationLogical.CardId > 0)
            {
                IshLogicalRef = PublicationLogical.CardId;
            }
            if (PublicationVersion.CardId > 0)
            {
                IshVersionRef = PublicationVersion.CardId;
            }
            // Each ref is filled independently, only when its own CardId is positive. HashId and
            // IshLngRef both take the output card id.
            if (PublicationOutput.CardId > 0)
            {
                HashId = PublicationOutput.CardId;
                IshLngRef = PublicationOutput.CardId;
            }
            LogicalId = publicationOutputObject.LogicalId;
            IshType = PluginTypesConverter.ConvertIshType(publicationOutputObject.IshType);
            MapId = publicationOutputObject.LogicalId;
            Version = publicationOutputObject.VersionNumber.ToString();
            // The cast expects DOC-LANGUAGE on the output card to hold a MultiLOVFieldValue. The
            // base BuildBasicCondition adds each LOV's Value and then its Element to the
            // DOC-LANGUAGE condition, so two languages give four entries.
            DocumentLanguage = ((MultiLOVFieldValue)(publicationOutputObject.PublicationOutput.FieldValues["DOC-LANGUAGE"])).Value;
            LanguageCombination = publicationOutputObject.LanguageCombination;
            UserGroup = publicationOutputObject.UserGroup.ToStringList(Configuration.IshValueType.element, true);
            // OutputFormat.Value is dereferenced without a check. The element reference is then
            // resolved with Get and its out result is discarded. BuildBasicCondition tolerates a
            // null OutputFormat.
            string outputFormatRef = publicationOutputObject.OutputFormat.Value.Element;
            OutputFormat = new OutputFormat().Get(outputFormatRef, out _);
            InitializeSystemFields();
        }

        #region Convenience Properties
        /// <summary>
        /// PublicationLogical of the <see cref="PublicationLogical"/>.
        /// </summary>
        protected PublicationLogical PublicationLogical { get; }

        /// <summary>
        /// PublicationVersion of the <see cref="PublicationVersion"/>.
        /// </summary>
        protected PublicationVersion PublicationVersion { get; }

        /// <summary>
        /// PublicationOutput of the <see cref="PublicationOutput"/>.
        /// </summary>
        protected PublicationOutput PublicationOutput { get; }

        /// <summary>
        /// LanguageCombination of the <see cref="PublicationOutput"/>.
        /// </summary>
        protected string LanguageCombination { get; }

        /// <summary>
        /// OutputFormat of the <see cref="PublicationOutput"/>.
        /// </summary>
        protected Components.OutputFormat OutputFormat { get; }
        #endregion

        /// <summary>
        /// Gets the Fieldvalues from PublicationLogical and/or PublicationVersion and PublicationOutput 
        /// </summary>
        /// <param name="level">defines from witch level the fieldvalues will be retrieved</param>
        /// <returns>Fieldvalues</returns>
        protected override FieldValues GetFieldValuesByLevel(IshLevel level)
        {
           // Each level returns the field values of the card that owns it. Asking for a level
           // above IshLevel reaches a property this constructor left null.
           switch (level)
            {
                case IshLevel.Logical:
                    return PublicationLogical.FieldValues;
                case IshLevel.Version:
                    return PublicationVersion.FieldValues;
                case IshLevel.Language:
                    return PublicationOutput.FieldValues;
                case IshLevel.None:
                    // None has its own exception type. Any other undefined value falls through to
                    // the invalid-operation exception.
                    throw new NotSupportedException(string.Format("Level '{0}' is not supported.", IshLevel));
                default:
                    throw new RalreRaInvalidOperationException(string.Format("Level '{0}' is not supported.", level));
            }
        }

        protected override Dictionary<string, List<string>> BuildBasicCondition()
        {
            // The base conditions are built first and the output-level keys are appended.
            // Dictionary.Add throws on a duplicate key, and the base never produces
            // FISHOUTPUTFORMATREF or FISHPUBLNGCOMBINATION, so the two sets do not collide.
            Dictionary<string, List<string>> conditions = base.BuildBasicCondition();
            if (IshLevel == IshLevel.Language)
            {
                // Always add OutputFormat condition when available
                if (OutputFormat != null)
                {
                    // The list carries both the card value and the element of the format, as
                    // DOC-LANGUAGE does with its LOV values.
                    conditions.Add("FISHOUTPUTFORMATREF", new List<string> { OutputFormat.CardValue.Value, OutputFormat.Element });
                    ProductDefinitionHelper.AddOutputFormatConditions(conditions, OutputFormat);
                }
                // A null, empty or whitespace-only combination adds no condition.
                if (!String.IsNullOrWhiteSpace(LanguageCombination))
                {
                    conditions.Add("FISHPUBLNGCOMBINATION", new List<string> { LanguageCombination });
                }
            }
            return conditions;
        }
        /// <summary>Initialize CannotModifySystemFields</summary>
        private void InitializeSystemFields()
        {
            // Each level gets its own list, so names shared by several levels, such as NAME or
            // CREATED-ON, are added to each list separately.
            var systemFieldsLogical = new List<string>();
            var systemFieldsVersion = new List<string>();
            var systemFieldsOutput = new List<string>();
            systemFieldsVersion.Add("FISHMODIFIEDON");
            systemFieldsVersion.Add("FISHISRELEASED");
            systemFieldsOutput.Add("FISHPUBLISHER");
            systemFieldsOutput.Add("FISHPUBSTARTDATE");
            systemFieldsOutput.Add("FISHPUBENDDATE");
            systemFieldsOutput.Add("FISHPUBLNGCOMBINATION");
            systemFieldsOutput.Add("FISHOUTPUTFORMATREF");
            // SystemFields are not visible in all use-cases including:
            systemFieldsLogical.Add("NAME");
            systemFieldsVersion.Add("NAME");
            systemFieldsOutput.Add("NAME");
            systemFieldsLogical.Add("FANCESTOR");
            systemFieldsVersion.Add("FANCESTOR");
            systemFieldsOutput.Add("FANCESTOR");
            systemFieldsVersion.Add("VERSION");
            systemFieldsVersion.Add("FISHBRANCHNR");
            systemFieldsOutput.Add("FMAPID");
            systemFieldsOutput.Add("FISHSTATUSTYPE");
            systemFieldsOutput.Add("DOC-LANGUAGE");
            systemFieldsOutput.Add("FISHREVCOUNTER");
            systemFieldsOutput.Add("FISHREVISIONLOG");
            systemFieldsLogical.Add("CREATED-ON");
            systemFieldsVersion.Add("CREATED-ON");
            systemFieldsOutput.Add("CREATED-ON");
            systemFieldsLogical.Add("MODIFIED-ON");
            systemFieldsVersion.Add("MODIFIED-ON");
            systemFieldsOutput.Add("MODIFIED-ON");
            systemFieldsLogical.Add("READ-ACCESS");
            systemFieldsVersion.Add("READ-ACCESS");
            systemFieldsOutput.Add("READ-ACCESS");
            systemFieldsLogical.Add("FUSERGROUP");
            systemFieldsVersion.Add("FUSERGROUP");
            systemFieldsOutput.Add("FUSERGROUP");
            // One entry is registered per level that the constructors can set: Logical, Version
            // and Language.
            SystemFieldsReadOnly.Add(IshLevel.Logical, systemFieldsLogical);
            SystemFieldsReadOnly.Add(IshLevel.Version, systemFieldsVersion);
            SystemFieldsReadOnly.Add(IshLevel.Language, systemFieldsOutput);
            
            // SystemFields that entirely forbid reading by not returning these fields:
            var systemFieldsNoAccessCommon = new List<string>();
            var systemFieldsNoAccessLogical = new List<string>();
            var systemFieldsNoAccessVersion = new List<string>();
            var systemFieldsNoAccessOutput = new List<string>();
            // Each list below is filled independently; for example, CARD-TYPE is added to three of
            // the four lists and FISHPUBREPORT only to the output list.
            systemFieldsNoAccessOutput.Add("FISHPUBREPORT");
            systemFieldsNoAccessCommon.Add("FISHCONTEXTS");
            systemFieldsNoAccessCommon.Add("CARD-TYPE");
            systemFieldsNoAccessLogical.Add("CARD-TYPE");
            systemFieldsNoAccessOutput.Add("CARD-TYPE");
            systemFieldsNoAccessCommon.Add("DOC-VERSION-MULTI-LNG");
            systemFieldsNoAccessLogical.Add("LNG-VERSION");
            systemFieldsNoAccessOutput.Add("ED");
            systemFieldsNoAccessOutput.Add("FISHREVISIONS");
            SystemFieldsNoAccess.Add(IshLevel.Logical, systemFieldsNoAccessCommon);
            SystemFieldsNoAccess.Add(IshLevel.Version, systemFieldsNoAccessLogical);
            SystemFieldsNoAccess.Add(IshLevel.Language, systemFieldsNoAccessOutput);
        }
    }
}
