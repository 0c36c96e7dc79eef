/*
 * Contract for a metadata binding handler. Initialize hands it parameters and a log service.
 * ResolveIds, RetrieveTags, RetrieveTagStructure and Validate each take their own context and
 * return a matching result.
 */
using System;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IHandler : IDisposable
    {
        void Initialize(IHandlerConfiguration configuration);
        IResolveIdsResult ResolveIds(IResolveIdsContext context);
        IRetrieveTagsResult RetrieveTags(IRetrieveTagsContext context);
        IRetrieveTagStructureResult RetrieveTagStructure(IRetrieveTagStructureContext context);
        IValidateResult Validate(IValidateContext context);
    }
}
