/*
 * Declares the API20 document operations that answer with status lists: each writes its result to
 * an out string array, filtered by a StatusValueOption.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API20;
using Dalvovia.RalreRa.API.Interfaces.API20.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API20
{
    /// <summary>
    /// The operations of the API20 DocumentObj service that the factory hands out.
    /// </summary>
    public interface IDocumentObj20 : IBaseAPI20
    {
        /// <summary>
        /// version is passed by ref, so the call can write a value back into the caller's variable;
        /// the next overload addresses the object by a long reference instead, and
        /// GetInitialStatuses works from an object type and user roles.
        /// </summary>
        void GetPossibleTargetStatuses(string logicalId, ref string version, string language, string resolution, StatusValueOption statusValueOption, out string[] statusList);
        void GetPossibleTargetStatuses(long lngRef, StatusValueOption statusValueOption, out string[] statusList);
        void GetInitialStatuses(string ishObjectType, List<string> userRoles, StatusValueOption statusValueOption, out string[] statusList);
    }
}
