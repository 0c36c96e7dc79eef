/*
 * Declares API20 publication output operations: status lookups that fill an out string array, and
 * report getters and setters addressed either by logical id, version, output format and language
 * combination or by a single long reference.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API20;
using Dalvovia.RalreRa.API.Interfaces.API20.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API20
{
    /// <summary>
    /// The operations of the API20 PublicationOutput service that the factory hands out.
    /// </summary>
    public interface IPublicationOutput20 : IBaseAPI20
    {
        void GetPossibleTargetStatuses(long lngRef, StatusValueOption statusValueOption, out string[] statusList);
        void GetInitialStatuses(List<string> userRoles, StatusValueOption statusValueOption, out string[] statusList);
        /// <summary>
        /// xmlReport is passed by ref and a string is also returned, so the caller's report
        /// variable can change besides the return value.
        /// </summary>
        string GetReport(string logicalId, string version, string outputFormat, string languageCombination, ref string xmlReport);
        string GetReportByIshLngRef(long lngRef, ref string xmlReport);
        string SetReport(string logicalId, string version, string outputFormat, string languageCombination, string xmlRequiredCurrentMetadata, string xmlReport);
        string SetReportByIshLngRef(long lngRef, string xmlRequiredCurrentMetadata, string xmlReport);
    }
}
