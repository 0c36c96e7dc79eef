/*
 * Extension methods that turn API2.0 folder-type and status-group values into their API2.5
 * counterparts. Each member is matched by meaning, one case at a time, and never by number,
 * because the two enums number their members differently. Any input with no case raises
 * ArgumentException naming the parameter.
 */
using System;
using A20Enums = Dalvovia.RalreRa.API.Enumerations.API20;
using A25Enums = Dalvovia.RalreRa.API.Enumerations.API25;

namespace Dalvovia.RalreRa.API.Enumerations.Extensions
{
    /// <summary>
    /// Extension methods to convert API2.0 to API2.5 enums
    /// </summary>
    public static class API20ToAPI25Converter
    {
        /// <summary>
        /// Convert API2.0 ISHFolderType to API2.5 IshFolderType
        /// </summary>
        public static A25Enums.IshFolderType ToAPI25(this A20Enums.ISHFolderType ishFolderType)
        {
            // A cast would give the wrong member because the numbers differ between the versions:
            // API20 ISHModule is 4 but API25 ISHModule is 1, and API20 ISHPublication is 512 while
            // API25 ISHPublication is 6.
            switch (ishFolderType)
            {
                case A20Enums.ISHFolderType.ISHNone:
                    return A25Enums.IshFolderType.ISHNone;
                case A20Enums.ISHFolderType.ISHMasterDoc:
                    return A25Enums.IshFolderType.ISHMasterDoc;
                case A20Enums.ISHFolderType.ISHModule:
                    return A25Enums.IshFolderType.ISHModule;                    
                case A20Enums.ISHFolderType.ISHIllustration:
                    return A25Enums.IshFolderType.ISHIllustration;
                case A20Enums.ISHFolderType.ISHTemplate:
                    return A25Enums.IshFolderType.ISHTemplate;
                case A20Enums.ISHFolderType.ISHLibrary:
                    return A25Enums.IshFolderType.ISHLibrary;
                case A20Enums.ISHFolderType.ISHPublication:
                    return A25Enums.IshFolderType.ISHPublication;
                case A20Enums.ISHFolderType.ISHReference:
                    return A25Enums.IshFolderType.ISHReference;
                // Reached by ISHQuery, which has no case here. Also reached by any number that is
                // no single member, such as a combined 2|4 = 6; the message then shows the bare
                // number.
                default:
                    throw new ArgumentException(string.Format("Unknown API20.ISHFolderType '{0}'", ishFolderType.ToString()), "ishFolderType");
            }
        }

        /// <summary>
        /// Convert API2.0 ISHStatusgroup to API2.5 StatusFilter
        /// </summary>
        public static A25Enums.StatusFilter ToAPI25(this A20Enums.ISHStatusgroup ishStatusGroup)
        {
            // Status groups are numbered 1, 2, 4 and 8 here but 0 to 3 in API25, so
            // ISHNoStatusFilter maps from 8 to 3 and ISHReleasedStates from 1 to 0.
            switch (ishStatusGroup)
            {
                case A20Enums.ISHStatusgroup.ISHReleasedStates:
                    return A25Enums.StatusFilter.ISHReleasedStates;
                case A20Enums.ISHStatusgroup.ISHReleasedOrDraftStates:
                    return A25Enums.StatusFilter.ISHReleasedOrDraftStates;
                case A20Enums.ISHStatusgroup.ISHOutOfDateOrReleasedStates:
                    return A25Enums.StatusFilter.ISHOutOfDateOrReleasedStates;
                case A20Enums.ISHStatusgroup.ISHNoStatusFilter:
                    return A25Enums.StatusFilter.ISHNoStatusFilter;
                default:
                    throw new ArgumentException(string.Format("Unknown API20.eISHStatusgroup '{0}'", ishStatusGroup.ToString()), "ishStatusGroup");
            }
        }
    }
}
