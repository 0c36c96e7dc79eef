using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Security.Permissions;
using Dalvovia.RalreRa.API.Interfaces.API20;
using Dalvovia.RalreRa.API20.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.API20
{
    /// <summary>
    /// Represents an object exposing the application methods.
    /// </summary>
    public class Application : BaseDisposableService, IApplication20
    {
        private readonly Business.Application _application;

        /// <summary>
        /// Initializes a new instance of the <see cref="Application"/> class.
        /// </summary>
        public Application()
        {
            // Construction failures are logged and rethrown as RalreRaException, so callers only
            // ever see that type from this constructor.
            try
            {
                this._application = new Business.Application();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            }

        }

        /// <summary>
        /// Retrieves the version of the current RalreRa application.
        /// Expected result example = 2.2600.0.0
        /// </summary>                
        /// <returns>
        /// The version number in String Format
        /// </returns>
		[SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public string GetVersion()
        {
            try
            {
                // The version comes from the file version resource of the executing assembly, not
                // its assembly version, so the two may differ.
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                // Only major, minor and private parts are joined; the build part is skipped, so
                // file version 2.2600.5.0 is reported as "2.2600.0".
                return fileVersionInfo.FileMajorPart + "." + fileVersionInfo.FileMinorPart + "." + fileVersionInfo.FilePrivatePart;
            }
            catch (Exception ex)
            {
                // No logging here, unlike the other members; the failure is only wrapped and
                // rethrown.
                throw new RalreRaException(ex);
            }
        }

        /// <summary>
        /// Retrieves the resource string for the requested language
        /// </summary>
        /// <param name="baseName">Baaka <paramref name="baseName"/> is required identifier like ApplicationResources not necessarily register in the IMS.IshResource.</param>
        /// <param name="language">Use requested <paramref name="language"/> to find the correct resource file. When null or String.Empty then let system predict/guess (based on browser language/localisation).</param>
        /// <returns>Returns the resource string for the requested language</returns>
        public string GetResource(string baseName, string language)
        {
            // Entry is logged with the raw arguments, before parsing changes them.
            TimerToken timerToken = LogService.MethodEnter(new string[] {"baseName", "language"}, new object[] {baseName, language});
            try
            {
                // validate correct <paramref name="baseName"/>
                baseName = StringParser.ParseString("baseName", baseName, false, true);
                // parse language arguments to determine language object
                language = StringParser.ParseString("language", language, true, true);
                // baseName is required, while language may be null or empty so the business layer
                // can choose a language itself.
                return this._application.GetResource(baseName, language);
            }
            catch (Exception ex)
            {
                LogService.Error(ex.Message);
                // These variables hold the parsed values if parsing succeeded, or the raw input if
                // it failed first.
                LogService.ErrorVariables("baseName", baseName);
                LogService.ErrorVariables("language", language);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        
        /// <summary>
        /// Retrieves the available content statuses outside the workflow
        /// </summary>
        public IEnumerable<string> GetReleasedStatuses()
        {
            // No try/catch or logging here, so any failure reaches the caller unwrapped rather
            // than as RalreRaException.
            return new ReleasedStatusesHelper().GetReleasedStatuses();
        }
    }
}
