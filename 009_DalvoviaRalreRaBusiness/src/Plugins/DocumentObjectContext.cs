/*
 * Provides the plugin context for a document object: it writes field values to the logical,
 * version or language level and builds the condition set used to select plugins. It can be built
 * from a logical, version or full component object, but only the full-object constructor creates a
 * blob context, so blob availability and the EDT condition depend on which constructor was used.
 * GenerateProductDefinition combines the base conditions, an optional EDT element and the
 * cumulative level names. IsObjectChanged reports whether any loaded level has been created or
 * updated.
 */
namespace Dalvovia.RalreRa.Business.Plugins
{
    using Dalvovia.RalreRa.Components.ComponentObjects.Base;
    using Dalvovia.RalreRa.Core;
    using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
    using Dalvovia.RalreRa.Plugins.Host;
    using Dalvovia.RalreRa.Plugins.SDK;
    using Dalvovia.Utilities.Common.Exceptions;
    using Dalvovia.Utilities.ConditionFilter;
    using BusinessBase = Dalvovia.RalreRa.Business.Plugins.Base;

    public class DocumentObjectContext : BusinessBase.BaseDocumentObjectContext, BusinessBase.IBlobAvailable
    {
        public DocumentObjectContext(ComponentLogical componentLogical, CurrentAction currentAction) : base(componentLogical, currentAction) { }
        public DocumentObjectContext(ComponentVersionObject componentVersionObject, CurrentAction currentAction) : base(componentVersionObject, currentAction) { }
        public DocumentObjectContext(ComponentObject componentObject, CurrentAction currentAction) : base(componentObject, currentAction)
        {
            // The blob context receives this context as its owner; the other two constructors
            // leave BlobContext null, so IsBlobAvailable returns false for them.
            BlobContext = new BlobContext(this);
        }

        #region Blob specific code

        public IPluginEngineBlobContext BlobContext { get; }

        public bool IsBlobAvailable()
        {
            // Both the blob context and its EDT definition must exist, so a blob context without
            // an EDT definition counts as unavailable.
            return (BlobContext != null && BlobContext.EdtDefinition != null);
        }

        #endregion

        protected override void SetFieldValueByLevel(string name, IshLevel level, FieldValue fieldValue)
        {
            // Levels are compared by their enum values, so a write to any level whose value
            // exceeds the context's own level throws before validation or any write happens.
            if (level > IshLevel)
                throw new RalreRaInvalidOperationException($"Requested level ('{level}') is deeper than the current level ('{IshLevel}')");
            // Validation runs only after the depth check passes, so it only ever sees levels this
            // context holds.
            ValidateFieldOnWrite(name, level);
            switch (level)
            {
                case IshLevel.Logical:
                    ComponentLogical.SetFieldValue(fieldValue);
                    break;
                case IshLevel.Version:
                    ComponentVersion.SetFieldValue(fieldValue);
                    break;
                case IshLevel.Language:
                    ComponentLanguage.SetFieldValue(fieldValue);
                    break;
                // Known levels that this context does not write raise NotSupportedException, while
                // unrecognised values raise RalreRaInvalidOperationException.
                    throw new NotSupportedException($"Level '{level}' is not supported.");
                default:
                    throw new RalreRaInvalidOperationException($"Level '{level}' is not supported.");
            }
        }

        protected override ProductDefinition GenerateProductDefinition()
        {
            var fields = BuildBasicCondition();
            if (BlobContext != null && BlobContext.EdtDefinition != null)
            {
                // The EDT condition carries a single value, the element of the EDT definition, and
                // is omitted entirely when no definition is present.
                fields.Add("EDT", new System.Collections.Generic.List<string> { BlobContext.EdtDefinition.Element });
            }

            // Each level maps to itself plus every level above it; for example, a Version context
            // yields ISHLevel values "logical" and "version".
            AppendIshLevelCondition(fields, IshLevel, "ISHLevel", new System.Collections.Generic.Dictionary<IshLevel, System.Collections.Generic.List<string>>
               {
                   {IshLevel.Logical, new System.Collections.Generic.List<string> {"logical"}},
                   {IshLevel.Version,  new System.Collections.Generic.List<string> {"logical", "version"}},
                   {IshLevel.Language, new System.Collections.Generic.List<string> {"logical", "version", "lng"}}
               });

            return new ProductDefinition(fields);
        }

        /// <summary>
        /// Determines whether the plugin pipeline has changed the object, by checking 
        /// if any of the language, version or logical levels has LevelCardStatus "Update" or "Insert"
        /// </summary>
        public override bool IsObjectChanged()
        {
            // ComponentLanguage and ComponentVersion can be null for contexts built at a shallower
            // level, so they are checked before use.
            if (ComponentLanguage != null)
            {
                if (ComponentLanguage.LevelCardStatus == LevelCardStatus.Create || ComponentLanguage.LevelCardStatus == LevelCardStatus.Update)
                {
                    return true;
                }
            }
            if (ComponentVersion != null)
            {
                if (ComponentVersion.LevelCardStatus == LevelCardStatus.Create || ComponentVersion.LevelCardStatus == LevelCardStatus.Update)
                {
                    return true;
                }
            }
            // ComponentLogical is read without a null check; levels are tested from language up to
            // logical, and the first Create or Update status returns true.
            if (ComponentLogical.LevelCardStatus == LevelCardStatus.Create || ComponentLogical.LevelCardStatus == LevelCardStatus.Update)
            {
                return true;
            }
            return false;
        }
    }
}
