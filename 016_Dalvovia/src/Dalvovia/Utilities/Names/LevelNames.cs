/*
 * Holds the lowercase level name strings as constants, one per level. Comparisons by exact text
 * must match both the spelling and the case.
 */
using System;

namespace Dalvovia.Utilities.Names
{
    /// <summary>
    /// LevelName constants
    /// </summary>
    /// <remarks>
    /// Related to Dalvovia.ISHRemote.Interfaces.ISHType
    /// </remarks>
    public static class LevelNames
    {
        public const string Annotation = "annotation";
        /// <summary>
        /// AnnotationReply and BackgroundTask do not repeat their member names: their values are
        /// reply and task.
        /// </summary>
        public const string AnnotationReply = "reply";
        public const string BackgroundTask = "task";
        public const string BackgroundTaskHistory = "history";
        public const string Baseline = "baseline";
        public const string Compute = "compute";
        public const string Content = "content";
        public const string Data = "data";
        public const string Detail = "detail";
        public const string EventProgress = "eventprogress";
        public const string EventProgressDetail = "eventprogressdetail";
        /// <summary>
        /// Language is the short lng, while FullLanguage spells out language; these are different
        /// values, so use the one the receiving side expects.
        /// </summary>
        public const string Language = "lng";
        public const string FullLanguage = "language";
        public const string Logical = "logical";
        public const string None = "none";
        public const string Object = "object";
        public const string Progress = "progress";
        public const string Project = "project";
        public const string ProjectAssignee = "projectassignee";
        public const string Revision = "revision";
        public const string Version = "version";
    }
}
