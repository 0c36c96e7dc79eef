/*
 * Declares the API25 user-group operations: metadata by group id, bulk reads and finds under an
 * ActivityFilter, and create, update and delete. The reads come as out-parameter and returning
 * pairs. Create takes a group name and returns a string that the other calls take as userGroupId.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 UserGroup service that the factory hands out.
    /// </summary>
    public interface IUserGroup25 : IBaseAPI25
    {
        void GetMetadata(string userGroupId, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(string userGroupId, string xmlRequestedMetadata);
        void RetrieveMetadata(List<string> userGroupIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadata(List<string> userGroupIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        /// <summary>
        /// The name given here is separate from the returned id. Update and Delete key on the id
        /// only.
        /// </summary>
        string Create(string userGroupName, string xmlMetadata);
        void Update(string userGroupId, string xmlMetadata);
        void Delete(string userGroupId);
    }
}
