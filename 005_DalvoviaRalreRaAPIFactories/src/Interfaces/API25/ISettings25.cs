/*
 * Declares the API25 settings operations: the time zone, reading and writing settings metadata,
 * possible status moves, field setup per object type, and translation statuses. The reads come as
 * out-parameter and returning pairs. GetTranslationStatuses has only a returning form.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 Settings service that the factory hands out.
    /// </summary>
    public interface ISettings25 : IBaseAPI25
    {
        void GetTimeZone(out string xmlSettings);
        string GetTimeZone();
        void GetMetadata(string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(string xmlRequestedMetadata);
        void SetMetadata(string xmlMetadata, string xmlRequiredCurrentMetadata);
        /// <summary>
        /// The possible target statuses depend on the TargetStatus, the object type, the given user
        /// roles and fromStatus.
        /// </summary>
        void GetPossibleTargetStatuses(TargetStatus targetStatus, string ishObjectType, List<string> userRoles, string fromStatus, out string xmlLovValueList);
        string GetPossibleTargetStatuses(TargetStatus targetStatus, string ishObjectType, List<string> userRoles, string fromStatus);
        void RetrieveFieldSetupByIshType(List<string> ishTypes, out string xmlFieldSetup);
        string RetrieveFieldSetupByIshType(List<string> ishTypes);
        string GetTranslationStatuses(string ishType);
    }
}
