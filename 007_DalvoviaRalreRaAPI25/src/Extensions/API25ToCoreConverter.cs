/*
 * Converts API25 enumeration values into the matching core and configuration enumeration values
 * through extension methods, all named ToCore, so the compiler picks the overload from the
 * argument's enum type. All but one are switches that map each named case to one target value and
 * throw for anything else, so an integer cast to an enum outside its named members fails loudly
 * instead of passing through. The progress status filter is the exception: it copies flags bit by
 * bit. The methods keep no state, share nothing and can be called in any order.
 */
using System;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.API25.Extensions
{
    /// <summary>
    /// Internal, so these conversions are reachable only inside this assembly, where callers write
    /// value.ToCore() on an API25 enum before passing it to the business layer.
    /// </summary>
    internal static class API25ToCoreConverter
    {
        /// <summary>
        /// Each API25 base folder maps to the core folder of the same name.
        /// </summary>
        public static Core.BaseFolder ToCore(this API.Enumerations.API25.BaseFolder baseFolder)
        {
            switch (baseFolder)
            {
                case API.Enumerations.API25.BaseFolder.Data:
                    return Core.BaseFolder.Data;
                case API.Enumerations.API25.BaseFolder.System:
                    return Core.BaseFolder.System;
                case API.Enumerations.API25.BaseFolder.Favorites:
                    return Core.BaseFolder.Favorites;
                case API.Enumerations.API25.BaseFolder.EditorTemplate:
                    return Core.BaseFolder.EditorTemplate;
                default:
                    // Only the four named folders reach a return; a value cast from an unlisted
                    // integer lands here and throws instead of being mapped to some default
                    // folder.
                    throw new NotImplementedException("Unknown BaseFolder");
            }
        }
        /// <summary>
        /// None is a real member and maps to core None; it is not a fallback, and only values
        /// without a case reach the throw.
        /// </summary>
        public static Core.ActivityFilter ToCore(this API.Enumerations.API25.ActivityFilter activityFilter)
        {
            switch (activityFilter)
            {
                case API.Enumerations.API25.ActivityFilter.None:
                    return Core.ActivityFilter.None;
                case API.Enumerations.API25.ActivityFilter.Active:
                    return Core.ActivityFilter.Active;
                case API.Enumerations.API25.ActivityFilter.Inactive:
                    return Core.ActivityFilter.Inactive;
                default:
                    throw new NotImplementedException("Unknown ActivityFilter");
            }
        }
        /// <summary>
        /// Member names differ between the two enums, so this switch is the only link between them
        /// and must be kept in step when either enum gains a member.
        /// </summary>
        public static Core.StatusFilter ToCore(this API.Enumerations.API25.StatusFilter statusFilter)
        {
            switch (statusFilter)
            {
                case API.Enumerations.API25.StatusFilter.ISHReleasedStates:
                    return Core.StatusFilter.LatestReleasedVersions;
                case API.Enumerations.API25.StatusFilter.ISHReleasedOrDraftStates:
                    return Core.StatusFilter.DraftOrLatestReleasedVersions;
                // OutOfDateOrReleased widens to all released versions, while ISHReleasedStates
                // above narrows to the latest released version only.
                case API.Enumerations.API25.StatusFilter.ISHOutOfDateOrReleasedStates:
                    return Core.StatusFilter.AllReleasedVersions;
                case API.Enumerations.API25.StatusFilter.ISHNoStatusFilter:
                    return Core.StatusFilter.NoStatusFilter;
                default:
                    throw new NotImplementedException("Unknown StatusFilter");
            }
        }
        /// <summary>
        /// Three targets are mapped; any other value throws NotImplementedException.
        /// </summary>
        public static Core.TargetStatus ToCore(this API.Enumerations.API25.TargetStatus targetStatus)
        {
            switch (targetStatus)
            {
                case API.Enumerations.API25.TargetStatus.ContentObject:
                    return Core.TargetStatus.ContentObject;
                case API.Enumerations.API25.TargetStatus.Publication:
                    return Core.TargetStatus.Publication;
                case API.Enumerations.API25.TargetStatus.TranslationJob:
                    return Core.TargetStatus.TranslationJob;
                default:
                    throw new NotImplementedException("Unknown TargetStatus");
            }
        }

        /// <summary>
        /// The result type comes from the Configuration namespace, not Core; the five named
        /// document types map by name and any other value throws.
        /// </summary>
        public static Configuration.ISHType ToCore(this API.Enumerations.API25.ISHType ishType)
        {
            switch (ishType)
            {
                case API.Enumerations.API25.ISHType.ISHMasterDoc:
                    return Configuration.ISHType.ISHMasterDoc;
                case API.Enumerations.API25.ISHType.ISHModule:
                    return Configuration.ISHType.ISHModule;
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
        /// <summary>
        /// None is a valid level here and passes through as configuration None rather than being
        /// treated as missing.
        /// </summary>
        public static Configuration.ISHLevel ToCore(this API.Enumerations.API25.ISHLevel ishLevel)
        {
            switch (ishLevel)
            {
                case API.Enumerations.API25.ISHLevel.None:
                    return Configuration.ISHLevel.None;
                case API.Enumerations.API25.ISHLevel.Logical:
                    return Configuration.ISHLevel.Logical;
                case API.Enumerations.API25.ISHLevel.Version:
                    return Configuration.ISHLevel.Version;
                case API.Enumerations.API25.ISHLevel.Language:
                    return Configuration.ISHLevel.Language;
                default:
                    throw new NotImplementedException("Unknown ISHLevel");
            }
        }
        /// <summary>
        /// From here on, the conversions for event-monitor types throw ApplicationException and
        /// append the input's ToString text to the message, so the rejected value can be read in
        /// the log.
        /// </summary>
        public static Configuration.EventLevel ToCore(this API.Enumerations.API25.EventLevel eventLevel)
        {
            switch (eventLevel)
            {
                case API.Enumerations.API25.EventLevel.Exception:
                    return Configuration.EventLevel.Exception;
                case API.Enumerations.API25.EventLevel.Warning:
                    return Configuration.EventLevel.Warning;
                case API.Enumerations.API25.EventLevel.Configuration:
                    return Configuration.EventLevel.Configuration;
                case API.Enumerations.API25.EventLevel.Information:
                    return Configuration.EventLevel.Information;
                case API.Enumerations.API25.EventLevel.Verbose:
                    return Configuration.EventLevel.Verbose;
                case API.Enumerations.API25.EventLevel.Debug:
                    return Configuration.EventLevel.Debug;
                default:
                    // For example, a value cast from an integer with no name gives a message that
                    // ends in that number.
                    throw new ApplicationException("Invalid EventMonitor.EventLevel: " + eventLevel.ToString());
            }
        }
        /// <summary>
        /// This is a flag mapping, not a switch: it starts with all four core flags set and clears
        /// each one the input lacks. For example, Failed|Success gives core Failed|Success, and
        /// an input with none of the four gives an empty filter rather than an exception. Input
        /// bits outside these four are ignored.
        /// </summary>
        public static Core.ProgressStatusFilter ToCore(this API.Enumerations.API25.ProgressStatusFilter statusFilter)
        {
            // Starting from all four set means the result only ever holds these four core flags,
            // whatever other bits the input carries.
            Core.ProgressStatusFilter result = Core.ProgressStatusFilter.Busy | Core.ProgressStatusFilter.Success | Core.ProgressStatusFilter.Warning | Core.ProgressStatusFilter.Failed;
            // Each test masks the input and compares with the whole flag, so the core flag is
            // cleared when that bit is absent; for example, input Busy alone clears Failed,
            // Success and Warning and returns core Busy.
            if ((statusFilter & API.Enumerations.API25.ProgressStatusFilter.Busy) != API.Enumerations.API25.ProgressStatusFilter.Busy)
                result &= ~Core.ProgressStatusFilter.Busy;
            // The four tests are independent, so their order does not change the result.
            if ((statusFilter & API.Enumerations.API25.ProgressStatusFilter.Failed) != API.Enumerations.API25.ProgressStatusFilter.Failed)
                result &= ~Core.ProgressStatusFilter.Failed;
            if ((statusFilter & API.Enumerations.API25.ProgressStatusFilter.Success) != API.Enumerations.API25.ProgressStatusFilter.Success)
                result &= ~Core.ProgressStatusFilter.Success;
            if ((statusFilter & API.Enumerations.API25.ProgressStatusFilter.Warning) != API.Enumerations.API25.ProgressStatusFilter.Warning)
                result &= ~Core.ProgressStatusFilter.Warning;
            // An input of zero clears all four and returns zero, which callers receive as an empty
            // filter.
            return result;
        }
        /// <summary>
        /// Calculate is a real status and is mapped to its core counterpart; only values without
        /// a case throw.
        /// </summary>
        public static Configuration.ProgressStatus ToCore(this API.Enumerations.API25.ProgressStatus status)
        {
            // Maps the five statuses by name; an unmapped value throws ApplicationException with
            // the value in its message.
            switch (status)
            {
                case API.Enumerations.API25.ProgressStatus.Busy:
                    return Configuration.ProgressStatus.Busy;
                case API.Enumerations.API25.ProgressStatus.Success:
                    return Configuration.ProgressStatus.Success;
                case API.Enumerations.API25.ProgressStatus.Warning:
                    return Configuration.ProgressStatus.Warning;
                case API.Enumerations.API25.ProgressStatus.Failed:
                    return Configuration.ProgressStatus.Failed;
                case API.Enumerations.API25.ProgressStatus.Calculate:
                    return Configuration.ProgressStatus.Calculate;
                default:
                    throw new ApplicationException("Invalid EventMonitor.ProgressStatus: " + status.ToString());
            }
        }
        /// <summary>
        /// Only Success, Warning and Failed are mapped; any other value throws ApplicationException
        /// naming the value.
        /// </summary>
        public static Configuration.DetailStatus ToCore(this API.Enumerations.API25.DetailStatus status)
        {
            switch (status)
            {
                case API.Enumerations.API25.DetailStatus.Success:
                    return Configuration.DetailStatus.Success;
                case API.Enumerations.API25.DetailStatus.Warning:
                    return Configuration.DetailStatus.Warning;
                case API.Enumerations.API25.DetailStatus.Failed:
                    return Configuration.DetailStatus.Failed;
                default:
                    throw new ApplicationException("Invalid EventMonitor.DetailStatus: " + status.ToString());
            }
        }
        /// <summary>
        /// Only All and Current are mapped; any other value throws.
        /// </summary>
        public static Core.UserFilter ToCore(this API.Enumerations.API25.UserFilter userFilter)
        {
            // The message names EventMonitor, like the other conversions from EventLevel onward.
            switch (userFilter)
            {
                case API.Enumerations.API25.UserFilter.All:
                    return Core.UserFilter.All;
                case API.Enumerations.API25.UserFilter.Current:
                    return Core.UserFilter.Current;
                default:
                    throw new ApplicationException("Invalid EventMonitor.UserFilter: " + userFilter.ToString());
            }
        }
        /// <summary>
        /// Every data type is mapped one to one to the core data type of the same name.
        /// </summary>
        public static Configuration.EventDataType ToCore(this API.Enumerations.API25.EventDataType eventDataType)
        {
            // The ten named cases are each checked here; a value cast from an integer outside them
            // throws.
            switch (eventDataType)
            {
                case API.Enumerations.API25.EventDataType.None:
                    return Configuration.EventDataType.None;
                case API.Enumerations.API25.EventDataType.String:
                    return Configuration.EventDataType.String;
                case API.Enumerations.API25.EventDataType.List:
                    return Configuration.EventDataType.List;
                case API.Enumerations.API25.EventDataType.Xml:
                    return Configuration.EventDataType.Xml;
                case API.Enumerations.API25.EventDataType.SendEventData:
                    return Configuration.EventDataType.SendEventData;
                case API.Enumerations.API25.EventDataType.LogObject:
                    return Configuration.EventDataType.LogObject;
                case API.Enumerations.API25.EventDataType.StatusReport:
                    return Configuration.EventDataType.StatusReport;
                case API.Enumerations.API25.EventDataType.CommandOutput:
                    return Configuration.EventDataType.CommandOutput;
                case API.Enumerations.API25.EventDataType.DITAOTLogFile:
                    return Configuration.EventDataType.DITAOTLogFile;
                case API.Enumerations.API25.EventDataType.Other:
                    return Configuration.EventDataType.Other;
                default:
                    // Unlike the first four conversions, this failure surfaces as
                    // ApplicationException, so callers that catch NotImplementedException for
                    // unknown enum values will not catch this one.
                    throw new ApplicationException("Invalid EventMonitor.EventDataType: " + eventDataType.ToString());
            }
        }
    }
}
