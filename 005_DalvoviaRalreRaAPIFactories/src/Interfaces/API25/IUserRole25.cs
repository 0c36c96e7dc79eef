/*
 * Declares the API25 user-role operations, with the same shape as the user-group ones: metadata by
 * role id, bulk reads and finds under an ActivityFilter, and create, update and delete. The reads
 * come as out-parameter and returning pairs. Create returns the string id that Update and Delete
 * take.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 UserRole service that the factory hands out.
    /// </summary>
    public interface IUserRole25 : IBaseAPI25
    {
        void GetMetadata(string userRoleId, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(string userRoleId, string xmlRequestedMetadata);
        void RetrieveMetadata(List<string> userRoleIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadata(List<string> userRoleIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        /// <summary>
        /// The role name here is separate from the returned id that the other calls take as
        /// userRoleId.
        /// </summary>
        string Create(string userRoleName, string xmlMetadata);
        void Update(string userRoleId, string xmlMetadata);
        void Delete(string userRoleId);
    }
}
