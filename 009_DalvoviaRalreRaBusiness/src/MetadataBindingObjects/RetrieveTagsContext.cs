using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects
{
    /// <summary>
    /// Business rules implementation of the <see cref="IRetrieveTagsContext"/> interface.
    /// </summary>
    public class RetrieveTagsContext : IRetrieveTagsContext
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
        /// Gets the input filter.
        /// </summary>
        public string InputFilter { get; private set; }

        /// <summary>
        /// Gets the fields filter.
        /// </summary>
        public IFieldsFilter FieldsFilter { get; private set; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        public string Language { get; private set; }

        /// <summary>
        /// Gets the maximum number of tags to return.
        /// </summary>
        public long MaxTagsToReturn { get; private set; }

        #region Construction

        /// <summary>
        /// A private constructor keeps instances immutable after Create.
        /// </summary>
        private RetrieveTagsContext()
        {
        }

        /// <summary>
        /// Convenience method to create a <see cref="RetrieveTagsContext"/> instance.
        /// </summary>
        public static RetrieveTagsContext Create(string fieldName, ISHLevel fieldLevel, string inputFilter, IFieldsFilter fieldsFilter, string language, long maxTagsToReturn)
        {
            // The level arrives as the configuration ISHLevel and is converted to the plugin SDK
            // IshLevel exposed to handlers.
            return new RetrieveTagsContext
            {
                TargetFieldName = fieldName,
                TargetFieldLevel = Business.Plugins.PluginTypesConverter.ConvertIshLevel(fieldLevel),
                InputFilter = inputFilter,
                FieldsFilter = fieldsFilter,
                Language = language,
                MaxTagsToReturn = maxTagsToReturn
            };
        }

        #endregion
    }
}
