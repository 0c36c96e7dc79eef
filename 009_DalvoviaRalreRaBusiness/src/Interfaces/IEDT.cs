/*
 * Contract for finding EDT objects by activity filter, metadata filter and requested fields.
 */
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Business.Interfaces
{
    public interface IEDT : IBusinessClass
    {
        IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata);
    }
}
