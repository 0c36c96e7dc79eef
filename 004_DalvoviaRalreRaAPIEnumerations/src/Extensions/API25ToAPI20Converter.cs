/*
 * Extension methods that map API2.5 folder types and status filters back to API2.0 values, member
 * by member. For the members both versions share, they reverse the API20-to-API25 conversions. A
 * value with no case raises ArgumentException naming the parameter.
 */
using System;
using A20Enums = Dalvovia.RalreRa.API.Enumerations.API20;
using A25Enums = Dalvovia.RalreRa.API.Enumerations.API25;

namespace Dalvovia.RalreRa.API.Enumerations.Extensions
{
    /// <summary>
    /// Extension methods to convert API2.5 to API2.0 enums
    /// </summary>
    public static class API25ToAPI20Converter
    {
        /// <summary>
        /// Convert API2.5 IshFolderType to API2.0 ISHFolderType 
        /// </summary>
        public static A20Enums.ISHFolderType ToAPI25(this A25Enums.IshFolderType ishFolderType)
        {
            // Each of the eight API25 folder types has a case, so no defined member is rejected;
            // for example, API25 ISHReference 7 becomes API20 ISHReference 2048.
            switch (ishFolderType)
            {
                case A25Enums.IshFolderType.ISHNone:
                    return A20Enums.ISHFolderType.ISHNone;
                case A25Enums.IshFolderType.ISHMasterDoc:
                    return A20Enums.ISHFolderType.ISHMasterDoc;
                case A25Enums.IshFolderType.ISHModule:
                    return A20Enums.ISHFolderType.ISHModule;
                case A25Enums.IshFolderType.ISHIllustration:
                    return A20Enums.ISHFolderType.ISHIllustration;
                case A25Enums.IshFolderType.ISHTemplate:
                    return A20Enums.ISHFolderType.ISHTemplate;
                case A25Enums.IshFolderType.ISHLibrary:
                    return A20Enums.ISHFolderType.ISHLibrary;
                case A25Enums.IshFolderType.ISHPublication:
                    return A20Enums.ISHFolderType.ISHPublication;
                case A25Enums.IshFolderType.ISHReference:
                    return A20Enums.ISHFolderType.ISHReference;
                // Reached only by a cast number outside the enum. For example, (IshFolderType)9
                // throws with "9" in the message from ToString.
                default:
                    throw new ArgumentException(string.Format("Unknown API25.ISHFolderType '{0}'", ishFolderType.ToString()), "ishFolderType");
            }
        }

        /// <summary>
        /// Convert API2.500 StatusFilter to API2.0 ISHStatusgroup
        /// </summary>
        public static A20Enums.ISHStatusgroup ToAPI20(this A25Enums.StatusFilter ishStatusFilter)
        {
            // All four StatusFilter members map back; for example, ISHReleasedOrDraftStates 1
            // becomes ISHStatusgroup 2. A status value sent through ToAPI25 and then ToAPI20
            // therefore returns its starting member.
            switch (ishStatusFilter)
            {
                case A25Enums.StatusFilter.ISHReleasedStates:
                    return A20Enums.ISHStatusgroup.ISHReleasedStates;
                case A25Enums.StatusFilter.ISHReleasedOrDraftStates:
                    return A20Enums.ISHStatusgroup.ISHReleasedOrDraftStates;
                case A25Enums.StatusFilter.ISHOutOfDateOrReleasedStates:
                    return A20Enums.ISHStatusgroup.ISHOutOfDateOrReleasedStates;
                case A25Enums.StatusFilter.ISHNoStatusFilter:
                    return A20Enums.ISHStatusgroup.ISHNoStatusFilter;
                // Reached only by a cast number outside 0 to 3.
                default:
                    throw new ArgumentException(string.Format("Unknown API25.StatusFilter '{0}'", ishStatusFilter.ToString()), "ishStatusFilter");
            }
        }
    }
}
