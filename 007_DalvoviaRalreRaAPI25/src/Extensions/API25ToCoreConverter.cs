using System;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.API25.Extensions
{
    /// <summary>
    /// Maps API25 enumerations to their internal equivalents case by case, so the two sides can
    /// differ in numeric values. Any value without a case throws rather than being cast across.
    /// </summary>
    internal static class API25ToCoreConverter
    {
        /// <summary>
        /// None is mapped explicitly, so it passes through rather than falling into the throw.
        /// </summary>
        public static Core.BaseFolder ToCore(this API.Enumerations.API25.BaseFolder baseFolder)
        {
            switch (baseFolder)
            {
                case API.Enumerations.API25.BaseFolder.None:
                    return Core.BaseFolder.None;
                case API.Enumerations.API25.BaseFolder.Data:
                    return Core.BaseFolder.Data;
                case API.Enumerations.API25.BaseFolder.Content:
                    return Core.BaseFolder.Content;
                case API.Enumerations.API25.BaseFolder.Relations:
                    return Core.BaseFolder.Relations;
                default:
                    throw new NotImplementedException("Unknown BaseFolder");
            }
        }
        /// <summary>
        /// Only the three listed filters are supported; any other value, including an undefined
        /// cast integer, throws NotImplementedException.
        /// </summary>
        public static Core.ActivityFilter ToCore(this API.Enumerations.API25.ActivityFilter activityFilter)
        {
            switch (activityFilter)
            {
                case API.Enumerations.API25.ActivityFilter.CheckedInToSession:
                    return Core.ActivityFilter.CheckedInToSession;
                case API.Enumerations.API25.ActivityFilter.CheckedInToCheckedOutByMe:
                    return Core.ActivityFilter.CheckedInToCheckedOutByMe;
                case API.Enumerations.API25.ActivityFilter.CheckedInToCheckedOut:
                    return Core.ActivityFilter.CheckedInToCheckedOut;
                default:
                    throw new NotImplementedException("Unknown ActivityFilter");
            }
        }
        public static Core.StatusFilter ToCore(this API.Enumerations.API25.StatusFilter statusFilter)
        {
            switch (statusFilter)
            {
                case API.Enumerations.API25.StatusFilter.None:
                    return Core.StatusFilter.None;
                case API.Enumerations.API25.StatusFilter.ReviewRequired:
                    return Core.StatusFilter.ReviewRequired;
                case API.Enumerations.API25.StatusFilter.ReviewIncomplete:
                    return Core.StatusFilter.ReviewIncomplete;
                case API.Enumerations.API25.StatusFilter.ReviewCompleted:
                    return Core.StatusFilter.ReviewCompleted;
                default:
                    throw new NotImplementedException("Unknown StatusFilter");
            }
        }
        public static Core.TargetStatus ToCore(this API.Enumerations.API25.TargetStatus targetStatus)
        {
            switch (targetStatus)
            {
                case API.Enumerations.API25.TargetStatus.SearchListAll:
                    return Core.TargetStatus.SearchListAll;
                case API.Enumerations.API25.TargetStatus.SearchListUpToDatePublication:
                    return Core.TargetStatus.SearchListUpToDatePublication;
                case API.Enumerations.API25.TargetStatus.SearchListUpToDateOutputFormat:
                    return Core.TargetStatus.SearchListUpToDateOutputFormat;
                default:
                    throw new NotImplementedException("Unknown TargetStatus");
            }
        }

        /// <summary>
        /// Only the five listed document types convert; any other API25 ISHType throws.
        /// </summary>
        public static Configuration.ISHType ToCore(this API.Enumerations.API25.ISHType ishType)
        {
            switch (ishType)
            {
                case API.Enumerations.API25.ISHType.ISHPublication:
                    return Configuration.ISHType.ISHPublication;
                case API.Enumerations.API25.ISHType.ISHMasterDoc:
                    return Configuration.ISHType.ISHMasterDoc;
                case API.Enumerations.API25.ISHType.ISHIllustration:
                    return Configuration.ISHType.ISHIllustration;
                case API.Enumerations.API25.ISHType.ISHTemplate:
                    return Configuration.ISHType.ISHTemplate;
                case API.Enumerations.API25.ISHType.ISHLibrary:
                    return Configuration.ISHType.ISHLibrary;
                default:
                    throw new NotImplementedException("Unknown ISHType");
            }
        }
        public static Configuration.ISHLevel ToCore(this API.Enumerations.API25.ISHLevel ishLevel)
        {
            switch (ishLevel)
            {
                case API.Enumerations.API25.ISHLevel.Default:
                    return Configuration.ISHLevel.Default;
                case API.Enumerations.API25.ISHLevel.Logical:
                    return Configuration.ISHLevel.Logical;
                case API.Enumerations.API25.ISHLevel.Version:
                    return Configuration.ISHLevel.Version;
                case API.Enumerations.API25.ISHLevel.Lng:
                    return Configuration.ISHLevel.Lng;
                default:
                    throw new NotImplementedException("Unknown ISHLevel");
            }
        }
        /// <summary>
        /// Unlike the converters above, unmapped values throw ApplicationException, and the message
        /// includes the offending value.
        /// </summary>
        public static Configuration.EventLevel ToCore(this API.Enumerations.API25.EventLevel eventLevel)
        {
            switch (eventLevel)
            {
                case API.Enumerations.API25.EventLevel.Application:
                    return Configuration.EventLevel.Application;
                case API.Enumerations.API25.EventLevel.Service:
                    return Configuration.EventLevel.Service;
                case API.Enumerations.API25.EventLevel.Command:
                    return Configuration.EventLevel.Command;
                case API.Enumerations.API25.EventLevel.Process:
                    return Configuration.EventLevel.Process;
                case API.Enumerations.API25.EventLevel.Payload:
                    return Configuration.EventLevel.Payload;
                case API.Enumerations.API25.EventLevel.Platform:
                    return Configuration.EventLevel.Platform;
                default:
                    throw new ApplicationException("Invalid EventMonitor.EventLevel: " + eventLevel.ToString());
            }
        }
        /// <summary>
        /// This is a flag mapping, not a switch: it starts with all four core flags set and clears
        /// each one the input lacks. For example, Failed|Succeeded gives core Failed|Succeeded, and
        /// an input with none of the four gives an empty filter rather than an exception. Input
        /// bits outside these four are ignored.
        /// </summary>
        public static Core.ProgressStatusFilter ToCore(this API.Enumerations.API25.ProgressStatusFilter statusFilter)
        {
            Core.ProgressStatusFilter result = Core.ProgressStatusFilter.Cancelled | Core.ProgressStatusFilter.Failed | Core.ProgressStatusFilter.Succeeded | Core.ProgressStatusFilter.Unknown;
            // Each test needs the whole flag present, not just an overlapping bit, so it stays
            // correct even if a flag value spans several bits.
            if ((statusFilter & API.Enumerations.API25.ProgressStatusFilter.Cancelled) != API.Enumerations.API25.ProgressStatusFilter.Cancelled)
                result &= ~Core.ProgressStatusFilter.Cancelled;
            if ((statusFilter & API.Enumerations.API25.ProgressStatusFilter.Failed) != API.Enumerations.API25.ProgressStatusFilter.Failed)
                result &= ~Core.ProgressStatusFilter.Failed;
            if ((statusFilter & API.Enumerations.API25.ProgressStatusFilter.Succeeded) != API.Enumerations.API25.ProgressStatusFilter.Succeeded)
                result &= ~Core.ProgressStatusFilter.Succeeded;
            if ((statusFilter & API.Enumerations.API25.ProgressStatusFilter.Unknown) != API.Enumerations.API25.ProgressStatusFilter.Unknown)
                result &= ~Core.ProgressStatusFilter.Unknown;
            return result;
        }
        /// <summary>
        /// Unknown here is a real status and is mapped to its core counterpart; only values without
        /// a case throw.
        /// </summary>
        public static Configuration.ProgressStatus ToCore(this API.Enumerations.API25.ProgressStatus status)
        {
            switch (status)
            {
                case API.Enumerations.API25.ProgressStatus.Cleared:
                    return Configuration.ProgressStatus.Cleared;
                case API.Enumerations.API25.ProgressStatus.Unknown:
                    return Configuration.ProgressStatus.Unknown;
                case API.Enumerations.API25.ProgressStatus.Succeeded:
                    return Configuration.ProgressStatus.Succeeded;
                case API.Enumerations.API25.ProgressStatus.Failed:
                    return Configuration.ProgressStatus.Failed;
                case API.Enumerations.API25.ProgressStatus.Cancelled:
                    return Configuration.ProgressStatus.Cancelled;
                default:
                    throw new ApplicationException("Invalid EventMonitor.ProgressStatus: " + status.ToString());
            }
        }
        public static Configuration.DetailStatus ToCore(this API.Enumerations.API25.DetailStatus status)
        {
            switch (status)
            {
                case API.Enumerations.API25.DetailStatus.Log:
                    return Configuration.DetailStatus.Log;
                case API.Enumerations.API25.DetailStatus.Exception:
                    return Configuration.DetailStatus.Exception;
                case API.Enumerations.API25.DetailStatus.MetaInfo:
                    return Configuration.DetailStatus.MetaInfo;
                default:
                    throw new ApplicationException("Invalid EventMonitor.DetailStatus: " + status.ToString());
            }
        }
        /// <summary>
        /// Only All and Me are mapped; any other value throws.
        /// </summary>
        public static Core.UserFilter ToCore(this API.Enumerations.API25.UserFilter userFilter)
        {
            switch (userFilter)
            {
                case API.Enumerations.API25.UserFilter.All:
                    return Core.UserFilter.All;
                case API.Enumerations.API25.UserFilter.Me:
                    return Core.UserFilter.Me;
                default:
                    throw new ApplicationException("Invalid EventMonitor.UserFilter: " + userFilter.ToString());
            }
        }
        /// <summary>
        /// The archive values and All are mapped one to one as single values, not broken into their
        /// parts.
        /// </summary>
        public static Configuration.EventDataType ToCore(this API.Enumerations.API25.EventDataType eventDataType)
        {
            switch (eventDataType)
            {
                case API.Enumerations.API25.EventDataType.Transaction:
                    return Configuration.EventDataType.Transaction;
                case API.Enumerations.API25.EventDataType.Conclusion:
                    return Configuration.EventDataType.Conclusion;
                case API.Enumerations.API25.EventDataType.Progress:
                    return Configuration.EventDataType.Progress;
                case API.Enumerations.API25.EventDataType.ProcessSnapshot:
                    return Configuration.EventDataType.ProcessSnapshot;
                case API.Enumerations.API25.EventDataType.ArchiveTransaction:
                    return Configuration.EventDataType.ArchiveTransaction;
                case API.Enumerations.API25.EventDataType.ArchiveConclusion:
                    return Configuration.EventDataType.ArchiveConclusion;
                case API.Enumerations.API25.EventDataType.ArchiveProgress:
                    return Configuration.EventDataType.ArchiveProgress;
                case API.Enumerations.API25.EventDataType.ArchiveProcessSnapshot:
                    return Configuration.EventDataType.ArchiveProcessSnapshot;
                case API.Enumerations.API25.EventDataType.ArchiveAll:
                    return Configuration.EventDataType.ArchiveAll;
                case API.Enumerations.API25.EventDataType.All:
                    return Configuration.EventDataType.All;
                default:
                    throw new ApplicationException("Invalid EventMonitor.EventDataType: " + eventDataType.ToString());
            }
        }
    }
}
