using System;

using Dalvovia.RalreRa.Configuration.Common;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Options
{
    /// <summary>
    /// Type containing options used for the application.
    /// This type is used by the Microsoft ASP.NET Core options framework to load configuration
    /// values into code options via the <see cref="ApplicationOptions.Section"/> section.
    /// Never use this type directly, always use the native interface provided to you
    /// via dependency injection.
    /// </summary>
    public sealed class ApplicationOptions
    {
        /// <summary>
        ///  Options section to use when extracting data from the underlying configuration.
        /// </summary>
        public const string Section = "Application";

        /// <summary>
        /// Bound from the Application section; the other properties keep their initialisers when
        /// their keys are absent.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The log level configure setting for the default <see cref="ILogService"/> through <see cref="ILogServicePool.GetService()"/>
        /// You can overwrite this setting via code at compilation/runtime. Handle this setting
        /// with care as disabling informational events will hide important diagnostics
        /// information that can be used to trouble shoot problems.
        /// </summary>
        public EventLevel EventAppLevel { get; set; } = EventLevel.Debug;

        /// <summary>
        /// Allows to delete LO (docobj) terminally, but disallow to delete the PO where the LO is a member of.
        /// Checkin (unpublish) from all references in all publications gets mandatory.
        /// </summary>
        public bool DocumentObjDeleteDenyExpandedLogicalObjectDelete { get; set; }

        /// <summary>
        /// Allows to delete PO (publicationoutput) terminally.
        /// DocumentObj won't get dereferenced from other publicationOutputs they might be member of.
        /// </summary>
        public bool PublicationOutputDeleteDenyExpandedLogicalObjectDelete { get; set; }
    }
}
