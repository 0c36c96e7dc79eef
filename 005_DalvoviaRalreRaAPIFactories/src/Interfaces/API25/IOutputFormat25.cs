/*
 * Declares the API25 output-format operations: reading one format by id, reading or finding many
 * under an ActivityFilter, mapping between a format's name and id, and create, update and delete.
 * Each read reports the format's EDT as an out parameter next to its XML, even in the forms that
 * return a string. Create returns the id that Update and Delete then take.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 OutputFormat service that the factory hands out.
    /// </summary>
    public interface IOutputFormat25 : IBaseAPI25
    {
        /// <summary>
        /// The three Get overloads differ only in how the XML comes back and whether requested
        /// metadata is given. The form that takes xmlRequestedMetadata has no returning twin.
        /// </summary>
        void Get(string outputFormatId, out string xmlObjectList, out string outputEDT);
        string Get(string outputFormatId, out string outputEDT);
        void Get(string outputFormatId, string xmlRequestedMetadata, out string xmlObjectList, out string outputEDT);
        void GetMetadata(string outputFormatId, string xmlRequestedMetadata, out string xmlObjectList, out string outputEDT);
        string GetMetadata(string outputFormatId, string xmlRequestedMetadata, out string outputEDT);
        void RetrieveMetadata(List<string> outputFormatIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadata(List<string> outputFormatIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        /// <summary>
        /// GetOutputFormatId and GetOutputFormatName convert in opposite directions, so either key
        /// can be turned into the other before a call that needs it.
        /// </summary>
        string GetOutputFormatId(string outputFormatName);
        string GetOutputFormatName(string outputFormatId);
        string Create(string outputFormatName, string outputEDT, string xmlMetadata);
        /// <summary>
        /// Update takes the EDT apart from the metadata XML, as Create does.
        /// </summary>
        void Update(string outputFormatId, string outputEDT, string xmlMetadata);
        void Delete(string outputFormatId);
    }
}
