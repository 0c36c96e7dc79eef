/*
 * Declares the API25 user operations: metadata reads by long ref, by string id, for the calling
 * user, or by filter; create, update and delete; a password change and a role check; and
 * preference sets. Reads come as out-parameter and returning pairs. Create returns the id that
 * Update and Delete take.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 User service that the factory hands out.
    /// </summary>
    public interface IUser25 : IBaseAPI25
    {
        /// <summary>
        /// GetMetadata is overloaded on the key type, long userRef or string userId. Passing a
        /// number as a string picks the id form.
        /// </summary>
        void GetMetadata(long userRef, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(long userRef, string xmlRequestedMetadata);
        void GetMetadata(string userId, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(string userId, string xmlRequestedMetadata);
        /// <summary>
        /// Takes no user key, so the result is the metadata of the calling user.
        /// </summary>
        void GetMyMetadata(string xmlRequestedMetadata, out string xmlObjectList);
        string GetMyMetadata(string xmlRequestedMetadata);
        void RetrieveMetadata(List<string> userIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadata(List<string> userIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        /// <summary>
        /// The bulk read also exists for lists of long refs. Both key types accept an
        /// ActivityFilter and a metadata filter.
        /// </summary>
        void RetrieveMetadata(List<long> userRefs, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadata(List<long> userRefs, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        string Create(string userName, string xmlMetadata);
        void Update(string userId, string xmlMetadata);
        void Delete(string userId);
        /// <summary>
        /// Takes no user key, only the old and new password.
        /// </summary>
        void ChangePassword(string oldPassword, string newPassword);
        /// <summary>
        /// Takes only a role id and returns a bool.
        /// </summary>
        bool IsInRole(string userRoleId);
        void SetPreferences(string userId, string xmlPreferences);
        /// <summary>
        /// setNames defaults to null when left out, and the filters of FindPreferences default to
        /// null in the same way.
        /// </summary>
        string RetrievePreferences(string userId, List<string> setNames = null);
        string FindPreferences(string userId, string setNameFilter = null, string itemNameFilter = null);
        /// <summary>
        /// itemName is optional and defaults to null, so a call can pass just the user and the set
        /// name.
        /// </summary>
        void DeletePreference(string userId, string setName, string itemName = null);
    }
}
