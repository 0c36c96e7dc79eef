/*
 * Declares upkeep and lookup of output formats addressed by string ids: permission checks, create,
 * update and delete, and metadata reads filtered by ActivityFilter.
 */
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Business interface for OutputFormat operations
    /// </summary>
    [InheritedExport( typeof( IOutputFormat ))]
    public interface IOutputFormat : IBusinessClass {
        bool AllowCreate( bool throwException = true );
        /// <summary>
        /// AllowUpdate needs the format object, which GetIshObjectOutputFormat returns for an id;
        /// throwException defaults to true.
        /// </summary>
        bool AllowUpdate( IshObjectOutputFormat ishObjectOutputFormat, bool throwException = true );
        /// <summary>
        /// Create returns the new format's string id, the key that Update, Delete and the lookups
        /// take.
        /// </summary>
        string Create( string outputFormatName, string edtOutput, IshFields ishFields );
        void Update( string outputFormatId, string edtOutput, IshFields ishFields );
        void Delete( string outputFormatId );
        string GetOutputFormatName( string outputFormatId );
        IshObjectOutputFormat GetIshObjectOutputFormat( string outputFormatId );
        /// <summary>
        /// The output EDT string comes back through an out parameter beside the returned objects.
        /// </summary>
        IshObjects GetMetadata(string outputFormatId, IshRequestedFields ishFields, out string outputEDT, bool includeActions = false);
        IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        IshObjects RetrieveMetadata(UniqueStringList outputFormatIds, ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
    }
}
