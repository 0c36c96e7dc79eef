using System;
using System.Collections.Generic;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>Any kind of internal exception allow to enumerate common members</summary>
    public interface IInternalException
    {
        ExceptionConstants.ResourceIds InternalResourceId { get; }
        int ErrorNumber { get; }
        string Message { get; }

        /// <summary>Special case, trap an original exception and nest internally</summary>
        Exception Exception { get; }

        /// <summary>
        /// Holds any mix of derived related info types, so readers must check the runtime type of
        /// each entry.
        /// </summary>
        List<BaseRelatedInfo> RelatedInfo { get; }
    }
}
