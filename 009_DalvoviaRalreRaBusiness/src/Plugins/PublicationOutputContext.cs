using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Plugins.Base;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Plugins
{
    using PublicationOutput = Dalvovia.RalreRa.Components.PublicationObjects.PublicationOutput;
    /// <summary>
    /// <see cref="PublicationOutputContext"/> is a helper class to share functionality between publication output plugins.
    /// It shares the generation of a product definition.
    /// </summary>
    public class PublicationOutputContext : BasePublicationOutputContext, IBlobAvailable
    {
        /// <summary>
        /// Constructor for the <see cref="PublicationLogical"/>.
        /// Needed for the <see cref="PluginAction.PublicationLogicalGenerate"/> action
        /// </summary>
        public PublicationOutputContext(PublicationLogical publicationLogical, CurrentAction currentAction)
            : base(publicationLogical, currentAction)
        { }

        /// <summary>
        /// Constructor for the <see cref="PublicationVersion"/> and <see cref="PublicationOutput"/>.
        /// Needed for the <see cref="PluginAction.PublicationVersionGenerate"/>, <see cref="PluginAction.PublicationVersionProduce"/> and <see cref="PluginAction.PublicationOutputProduce"/> action
        /// </summary>
        public PublicationOutputContext(PublicationObject publicationObject, CurrentAction currentAction)
            : base(publicationObject, currentAction)
        { }

        /// <summary>
        /// Constructor for the <see cref="PublicationOutput"/>.
        /// Needed for the <see cref="PluginAction.PublicationOutputAvailable"/> and <see cref="PluginAction.PublicationOutputDelete"/> action
        /// </summary>
        public PublicationOutputContext(PublicationOutputObject publicationOutputObject, CurrentAction currentAction)
            : base(publicationOutputObject, currentAction)
        {
            // BlobContext is assigned only in this constructor; the other two constructors leave
            // it null.
            BlobContext = new BlobContext(this);
            BlobContext.EdtDefinition = PluginTypesConverter.ConvertEdtDefinition(OutputFormat.EDT);
        }


        /// <summary>
        /// Provides the possibility to get properties (for example: filename and moduleId) of the blob
        /// </summary>
        public BlobContext BlobContext { get; }


        /// <summary>
        /// Returns a flag to indicate if a blob is available in this context or not.
        /// </summary>
        public bool IsBlobAvailable()
        {
            return false;
        }

        protected override void SetFieldValueByLevel(string name, IshLevel level, FieldValue fieldValue)
        {
            // Levels compare by enum order, and a greater value is deeper (see the message). A
            // Version context can write Logical and Version fields but not Lng ones.
            if (level > IshLevel)
            {
                throw new RalreRaInvalidOperationException($"Requested level ('{level}') is deeper than the current level ('{IshLevel}')");
            }
            // Runs only after the depth check, so an over-deep level fails before the field is
            // validated.
            ValidateFieldOnWrite(name, level);
            // Only Logical, Version and Lng map to a publication object. The module-related levels
            // throw NotSupportedException; any other value throws
            // RalreRaInvalidOperationException.
            switch (level)
            {
                case IshLevel.Logical:
                    PublicationLogical.SetFieldValue(fieldValue);
                    break;
                case IshLevel.Version:
                    PublicationVersion.SetFieldValue(fieldValue);
                    break;
                case IshLevel.Language:
                    PublicationOutput.SetFieldValue(fieldValue);
                    break;
                    throw new NotSupportedException($"Level '{level}' is not supported.");
                default:
                    throw new RalreRaInvalidOperationException($"Level '{level}' is not supported.");
            }
        }

        protected override ProductDefinition GenerateProductDefinition()
        {
            Dictionary<string, List<string>> baseProductDefinition = BuildBasicCondition();

            // The output format condition applies only at language-output level, and only when an
            // EDT definition was resolved.
            if (IshLevel == IshLevel.Language && BlobContext.EdtDefinition != null)
            {
                // Dictionary.Add throws if the basic condition set already holds an "EDT" key.
                baseProductDefinition.Add("EDT", new List<string> { BlobContext.EdtDefinition.Element });
            }

            // Each level lists itself and every shallower level. For example, an Lng context gets
            // ISHLevel = logical, version, lng.
            AppendIshLevelCondition(baseProductDefinition, IshLevel, "ISHLevel", new Dictionary<IshLevel, List<string>>
                                                                                   {
                                                                                       { IshLevel.Logical, new List<string> { "logical" } },
                                                                                       { IshLevel.Version, new List<string> { "logical", "version" } },
                                                                                       { IshLevel.Language, new List<string> { "logical", "version", "lng" } }
                                                                                   });

            return new ProductDefinition(baseProductDefinition);
        }

        /// <summary>
        /// Checks run from the deepest object outward, and the first created or modified object
        /// returns true. Output and version may be null depending on the constructor used. The
        /// logical object is read without a null check.
        /// </summary>
        public override bool IsObjectChanged()
        {
            if (PublicationOutput != null)
            {
                if (PublicationOutput.LevelCardStatus == LevelCardStatus.Update ||
                    PublicationOutput.LevelCardStatus == LevelCardStatus.Create)
                {
                    return true;
                }
            }
            if (PublicationVersion != null)
            {
                if (PublicationVersion.LevelCardStatus == LevelCardStatus.Update ||
                    PublicationVersion.LevelCardStatus == LevelCardStatus.Create)
                {
                    return true;
                }
            }
            return PublicationLogical.LevelCardStatus == LevelCardStatus.Update || PublicationLogical.LevelCardStatus == LevelCardStatus.Create;
        }
    }
}
