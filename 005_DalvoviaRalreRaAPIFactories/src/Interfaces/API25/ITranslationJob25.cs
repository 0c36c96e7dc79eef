/*
 * Declares the API25 translation-job operations. These cover the jobs themselves, their items,
 * their external jobs and their status moves, all keyed by a translationJobId string.
 * CreateTranslationJob returns that id. Most reads come as out-parameter and returning pairs. Most
 * calls that change items or external jobs take xmlRequiredCurrentMetadata with the job id.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 TranslationJob service that the factory hands out.
    /// </summary>
    public interface ITranslationJob25 : IBaseAPI25
    {
        void GetMetadata(string translationJobId, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(string translationJobId, string xmlRequestedMetadata);
        /// <summary>
        /// The one call that returns a job whole: metadata, containers and workflows in three
        /// separate out strings, with no returning twin.
        /// </summary>
        void GetTranslationJob(string translationJobId, string xmlRequestedMetadata, out string xmlObjectList, out string xmlTranslationJobContainerList, out string xmlTranslationJobWorkflowList);
        void RetrieveMetadata(List<string> translationJobIds, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadata(List<string> translationJobIds, string xmlMetadataFilter, string xmlRequestedMetadata);
        void Find(string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string Find(string xmlMetadataFilter, string xmlRequestedMetadata);
        /// <summary>
        /// Create takes write and read access lists along with the metadata, container and workflow
        /// XML, and returns the new job's id.
        /// </summary>
        string CreateTranslationJob(List<string> writeAccess, List<string> readAccess, string xmlMetadata, string xmlTranslationJobContainerList, string xmlTranslationJobWorkflowList);
        /// <summary>
        /// Update takes the same parts as Create plus xmlRequiredCurrentMetadata and the job id, so
        /// the access lists and the container and workflow XML travel with every update.
        /// </summary>
        void UpdateTranslationJob(string translationJobId, List<string> writeAccess, List<string> readAccess, string xmlMetadata, string xmlRequiredCurrentMetadata, string xmlTranslationJobContainerList, string xmlTranslationJobWorkflowList);
        void Delete(string translationJobId);
        void SetMetadata(string translationJobId, string xmlMetadata, string xmlRequiredCurrentMetadata);
        void RetrieveTranslationJobItems(string translationJobId, string xmlRequestedTranslationJobItemData, out string xmlTranslationJobItemList);
        string RetrieveTranslationJobItems(string translationJobId, string xmlRequestedTranslationJobItemData);
        /// <summary>
        /// Creating and updating items take an item list XML. Deleting them takes only the job id
        /// and the required current metadata, with no list to pick items.
        /// </summary>
        void CreateTranslationJobItems(string translationJobId, string xmlRequiredCurrentMetadata, string xmlTranslationJobItemList);
        void UpdateTranslationJobItems(string translationJobId, string xmlRequiredCurrentMetadata, string xmlTranslationJobItemList);
        void DeleteTranslationJobItems(string translationJobId, string xmlRequiredCurrentMetadata);
        /// <summary>
        /// External translation jobs are read, created and deleted per job id. There is no update
        /// call, and delete takes no list.
        /// </summary>
        void RetrieveExternalTranslationJobs(string translationJobId, out string xmlTranslationJobExternalJobList);
        string RetrieveExternalTranslationJobs(string translationJobId);
        void CreateExternalTranslationJobs(string translationJobId, string xmlRequiredCurrentMetadata, string xmlExternalTranslationJobList);
        void DeleteExternalTranslationJobs(string translationJobId, string xmlRequiredCurrentMetadata);
        void GetPossibleTargetStatuses(string translationJobId, out string xmlLovValueList);
        string GetPossibleTargetStatuses(string translationJobId);
        /// <summary>
        /// Takes item ids and status filter strings and hands back a list of longs, either as an
        /// out value or as the return value.
        /// </summary>
        void FilterItemsUsingTopicsUsedByOtherItems(List<long> itemIds, List<string> itemStatusFilter, out List<long> filteredItemIds);
        List<long> FilterItemsUsingTopicsUsedByOtherItems(List<long> itemIds, List<string> itemStatusFilter);
    }
}
