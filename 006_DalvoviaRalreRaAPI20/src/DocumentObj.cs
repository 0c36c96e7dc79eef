using System;
using System.Collections.Generic;
using System.Security.Permissions;
using Dalvovia.RalreRa.API.Enumerations.API20;
using Dalvovia.RalreRa.API.Interfaces.API20;
using Dalvovia.RalreRa.API20.Base;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.API20
{
    /// <summary>
    /// Represents an object exposing the content object methods.
    /// </summary>
    public class DocumentObj : APIClass, IDocumentObj20
    {
        private DocumentObject _documentObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentObj"/> class.
        /// </summary>
        public DocumentObj()
        {
            try
            {
                // The document object is created once per instance and reused by every method call
                // on it.
                _documentObject = new DocumentObject();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            }
        }

        /// <summary>
        /// Get the possible target statuses available for the activity of the current user
        /// </summary>
        /// <param name="logicalId">Logical id of the document</param>
        /// <param name="version">altervative, when wanting to specify precisely which local version. Input Parameter.</param>
        /// <param name="language">Ref to this.GetLanguages(ref dtb) or null when you don't care for translation aspect. Input Parameter.</param>
        /// <param name="resolution">Ref to this.GetResolutions(ref dtb) or null when you don't care for translation aspect. Input Parameter.</param>
        /// <param name="statusValueOption"><see cref="StatusValueOption"/>, Value (as shown in GUI, these are the normal folder structures), Element (BigBang random folder structure with most stability). Inputp Parameter.</param>
        /// <param name="statusList">A String array containing a list of ValueOption/ElementOption pipe ielement where id the internal, value is the name as exposed in the GUI</param>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void GetPossibleTargetStatuses(string logicalId, ref string version, string language, string resolution, StatusValueOption statusValueOption, out string[] statusList)
        {
            TimerToken timerToken = LogService.MethodEnter(new string[] {"logicalId", "version", "language", "resolution", "statusValueOption"}, new object[] {logicalId, version, language, resolution, statusValueOption});
            // Called before the try block, so a failure here is neither logged with the variables
            // nor wrapped.
            RefreshCache();
            try
            {
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                // Version is required but its format is not validated, and max-version and
                // max-label forms are allowed, so the business layer resolves them to a real
                // version.
                IshVersion ishVersion = VersionParser.ParseVersion("version", version, allowEmpty: false, allowNew: false, allowLatest: true, allowLatestAfterFilter: true);
                IshLovValue ishLanguageLov = LOVValueParser.ParseLanguage("language", language, allowEmpty: true);
                IshLovValue ishResolutionLov = LOVValueParser.ParseResolution("resolution", resolution, true);
                // ishVersion is passed by ref so a resolved version can flow back to the caller.
                IshLovs statusDescriptorValues = _documentObject.GetPossibleTargetStatuses(logicalId, ref ishVersion, ishLanguageLov, ishResolutionLov);
                statusList = ConvertToStringArray(statusDescriptorValues, statusValueOption);
                // Writes back the resolved version, so the caller's ref argument may differ from
                // what was passed in.
                version = ishVersion.ToString();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                // On failure version still holds the caller's input, because the write-back only
                // runs after success.
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("statusValueOption", statusValueOption);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Get the possible target statuses available for the activity of the current user
        /// </summary>
        /// <param name="lngRef">lngref (LogicalId) of the document</param>
        /// <param name="statusValueOption"><see cref="StatusValueOption"/>, Value (as shown in GUI, these are the normal folder structures), Element (BigBang random folder structure with most stability).</param>
        /// <param name="statusList">A String array containing a list of ValueOption/ElementOption pipe ielement where id the internal, value is the name as expossed in the GUI</param>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void GetPossibleTargetStatuses(long lngRef, StatusValueOption statusValueOption, out string[] statusList)
        {
            TimerToken timerToken = LogService.MethodEnter(new string[] {"lngRef", "statusValueOption"}, new object[] {lngRef, statusValueOption});
            RefreshCache();
            try
            {
                // Validates the card id before the business lookup, so an invalid id fails here
                // and is wrapped like any other failure.
                NumericStandard.ConformCardId("lngRef", lngRef);
                IshLovs statusDescriptorValues = _documentObject.GetPossibleTargetStatuses(lngRef);
                statusList = ConvertToStringArray(statusDescriptorValues, statusValueOption);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("statusValueOption", statusValueOption);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Get the possible target statusses available for the specific ishobject and user roles
        /// </summary>
        /// <param name="ishObjectType">IshObjectType element</param>
        /// <param name="userRoles">userroles collection</param>
        /// <param name="statusValueOption"><see cref="StatusValueOption"/>, Value (as shown in GUI, these are the normal folder structures), Element (BigBang random folder structure with most stability).</param>
        /// <param name="statusList">A String array containing a list of ValueOption/ElementOption pipe ielement where id the internal, value is the name as expossed in the GUI</param>
        /// <exception cref="RalreRaException"> Gets thrown in case something went wrong underneeath</exception>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void GetInitialStatuses(string ishObjectType, List<string> userRoles, StatusValueOption statusValueOption, out string[] statusList)
        {
            TimerToken timerToken = LogService.MethodEnter(new string[] {"ishObjectType", "userRoles", "statusValueOption"}, new object[] {ishObjectType, userRoles, statusValueOption});
            RefreshCache();
            try
            {
                // The object type is validated on construction, so a bad name throws before the
                // roles are parsed.
                IshType ishType = new IshType("ishObjectType", ishObjectType, false);
                // Parsing into a UniqueStringList implies duplicate roles are not kept twice.
                UniqueStringList stringList = StringParser.ParseStringList("userRoles", userRoles, true, true);
                // No source status asks for statuses from any source state of the content object
                // workflow, which gives the statuses allowed when an object is first created.
                var statusDescriptorValues = new Settings().GetPossibleTargetStatuses(TargetStatus.ContentObject, ishType, stringList, null);
                statusList = ConvertToStringArray(statusDescriptorValues, statusValueOption);
            }
            catch (Exception ex)
            {
                // Only the message is logged here, not the stack, and userRoles is not logged.
                LogService.Error(ex.Message);
                LogService.ErrorVariables("ishObjectType", ishObjectType);
                LogService.ErrorVariables("statusValueOption", statusValueOption);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Flattens every value of every LOV into one array in enumeration order; an empty
        /// collection gives an empty array.
        /// </summary>
        private string[] ConvertToStringArray(IshLovs ishLovs, StatusValueOption statusValueOption)
        {
            List<string> statusList = new List<string>();
            foreach (IshLov statusIshLov in ishLovs)
            {
                foreach (IshLovValue ishLovValue in statusIshLov.Values)
                {
                    // Element returns each status's element name, and any other option returns its
                    // display value.
                    statusList.Add(statusValueOption == StatusValueOption.Element ? ishLovValue.Element : ishLovValue.Value);
                }
            }
            return statusList.ToArray();
        }
    }
}
