using System.Collections.Generic;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects {
    /// <summary>
    /// Business rules implementation of the <see cref="ITargetField"/> interface.
    /// </summary>
    public class TargetField : ITargetField {
        /// <summary>
        /// Constructor for the <see cref="TargetField"/> class.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldLevel"></param>
        /// <param name="ids"></param>
        public TargetField(string fieldName, IshLevel fieldLevel, IEnumerable<string> ids) {
            // Ids are stored as the given enumerable, not copied into a list.
            FieldName = fieldName;
            FieldLevel = fieldLevel;
            Ids = ids;
        }

        /// <inheritdoc />
        public string FieldName { get; }

        /// <inheritdoc />
        public IshLevel FieldLevel { get; }

        /// <inheritdoc />
        public IEnumerable<string> Ids { get; }
    }
}
