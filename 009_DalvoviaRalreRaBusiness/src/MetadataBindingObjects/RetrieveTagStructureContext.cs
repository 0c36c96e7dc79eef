using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects
{
    /// <summary>
    /// Business rules implementation of the <see cref="IRetrieveTagStructureContext"/> interface.
    /// </summary>
    public class RetrieveTagStructureContext : IRetrieveTagStructureContext
    {
        /// <summary>
        /// Gets the field name.
        /// </summary>
        public string TargetFieldName { get; private set; }

        /// <summary>
        /// Gets the field level.
        /// </summary>
        public IshLevel TargetFieldLevel { get; private set; }

        /// <summary>
        /// Gets the fields filter.
        /// </summary>
        public IFieldsFilter FieldsFilter { get; private set; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        public string Language { get; private set; }

        #region Construction

        /// <summary>
        /// Only Create builds instances, so the properties stay fixed afterwards.
        /// </summary>
        private RetrieveTagStructureContext()
        {
        }

        /// <summary>
        /// Convenience method to create a <see cref="RetrieveTagStructureContext"/> instance.
        /// </summary>
        public static RetrieveTagStructureContext Create(string fieldName, ISHLevel fieldLevel, IFieldsFilter fieldsFilter, string language)
        {
            // Converts the configuration level to the SDK level the handler sees; there is no
            // input filter or limit here, unlike RetrieveTagsContext.
            return new RetrieveTagStructureContext
            {
                TargetFieldName = fieldName,
                TargetFieldLevel = Business.Plugins.PluginTypesConverter.ConvertIshLevel(fieldLevel),
                FieldsFilter = fieldsFilter,
                Language = language
            };
        }

        #endregion
    }
}
