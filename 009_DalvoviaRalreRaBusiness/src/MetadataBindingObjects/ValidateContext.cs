using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects
{
    /// <summary>
    /// Business rules implementation of the <see cref="IValidateContext"/> interface.
    /// </summary>
    public class ValidateContext : IValidateContext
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
        /// Gets the list of tag ids.
        /// </summary>
        public IEnumerable<string> Ids { get; private set; }
        /// <summary>
        /// Gets the language.
        /// </summary>
        public string Language { get; private set; }

        #region Construction

        /// <summary>
        /// A private constructor requires Create, which wraps the raw fields.
        /// </summary>
        private ValidateContext()
        {
        }

        /// <summary>
        /// Convenience method to create a <see cref="ValidateContext"/> instance.
        /// </summary>
        public static ValidateContext Create(string targetFieldName, ISHLevel targetFieldLevel, IshFields ishFields, IEnumerable<string> ids, string language)
        {
            // Wraps the field set in a new FieldsFilter, so the handler reads other fields through
            // the filter's typed getters and never gets the field collection itself.
            return new ValidateContext
            {
                TargetFieldName = targetFieldName,
                TargetFieldLevel = Business.Plugins.PluginTypesConverter.ConvertIshLevel(targetFieldLevel),
                FieldsFilter = new FieldsFilter(ishFields),
                Ids = ids,
                Language = language
            };
        }

        #endregion
    }
}
