using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.BorderControl;

using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Business;


using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using API25Enumerations = Dalvovia.RalreRa.API.Enumerations.API25;
using Tokens = Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    /// This class acts as the sessions class offering certain methods to retrieve repository settings
    /// </summary>
    public class Settings : APIClass, ISettings25
    {
        /// <summary>
        /// Created once per instance in the constructor; every public method of this class goes
        /// through it.
        /// </summary>
        private readonly Dalvovia.RalreRa.Business.Settings _settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class.
        /// </summary>
        public Settings() : this(true) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Settings" /> class.
        /// </summary>
        /// <param name="initializeCallContext">if set to <c>true</c> the call context is initialized by itself, if false you will have to initialized.</param>
        public Settings(bool initializeCallContext) : base(initializeCallContext)
        {
            // A failure while creating the business object is logged and rethrown as
            // RalreRaException, so construction fails the same way as the method calls.
            try
            {
                _settings = new Dalvovia.RalreRa.Business.Settings();
            }
            catch (Exception e)
            {
                RalreRaException transformedException = new RalreRaException(e);
                LogService.ErrorException(null, e);
                throw transformedException;
            }
        }

        #region ISettings members
        /// <summary>
        /// Get the timezone string from the RalreRa server.
        /// </summary>
        /// <param name="xmlSettings">The XML string for the timezone.
        /// [RemarksTitle(EnumSchema.Settings)]
        /// </param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetTimeZone(out string xmlSettings)
        {
            xmlSettings = GetTimeZone();
        }

        /// <summary>
        /// Get the timezone string from the RalreRa server.
        /// </summary>
        /// <returns>The XML string for the timezone.
        /// [RemarksTitle(EnumSchema.Settings)]
        /// </returns>
        public string GetTimeZone()
        {
            // This method skips InitializeMethod, unlike the other settings calls.
            Tokens.TimerToken timer = LogService.MethodEnter(true);
            try
            {
                string xmlSettings = _settings.GetTimeZone().ToString();
                // The time zone XML is checked against the settings schema before it is returned,
                // so a reply that does not match causes an exception.
                Schema.Validate(SchemaId.ISHApplicationSettings, "xmlSettings", xmlSettings);
                return xmlSettings;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw new RalreRaException(exception);
            }
            finally
            {
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Method that allows administrators/backend service accounts to discover the possible target statuses from a starting from one.
        /// </summary>
        /// <param name="targetStatus">The target status.
        /// [RemarksTitle(EnumSchema.Settings)]
        /// </param>
        /// <param name="ishObjectType">IshType of object we are querying about. </param>
        /// <param name="userRoles">The list of user roles for which the status target value is queried.</param>
        /// <param name="fromStatus">The status from which the targets are calculated.</param>
        /// <param name="xmlLovValueList">The possible target statuses.
        /// [RemarksTitle(EnumSchema.Settings)]
        /// </param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetPossibleTargetStatuses(API25Enumerations.TargetStatus targetStatus, string ishObjectType, List<string> userRoles, string fromStatus, out string xmlLovValueList)
        {
            xmlLovValueList = GetPossibleTargetStatuses(targetStatus, ishObjectType, userRoles, fromStatus);
        }

        /// <summary>
        /// Method that allows administrators/backend service accounts to discover the possible target statuses from a starting from one.
        /// </summary>
        /// <param name="targetStatus">The target status.
        /// [RemarksTitle(EnumSchema.Settings)]
        /// </param>
        /// <param name="ishObjectType">IshType of object we are querying about. </param>
        /// <param name="userRoles">The list of user roles for which the status target value is queried.</param>
        /// <param name="fromStatus">The status from which the targets are calculated.</param>
        /// <returns>The possible target statuses.
        /// [RemarksTitle(EnumSchema.Settings)]
        /// </returns>
        public string GetPossibleTargetStatuses(API25Enumerations.TargetStatus targetStatus, string ishObjectType, List<string> userRoles, string fromStatus)
        {
            var timer = LogService.MethodEnter(new string[] { "targetStatus", "ishObjectType", "userRoles", "fromStatus" }, new object[] { targetStatus, ishObjectType, userRoles, fromStatus }, true);
            InitializeMethod();
            try
            {
                // The roles list and the from-status are parsed into their own types first; a
                // value rejected here surfaces through the catch below as RalreRaException.
                var ishUserRoles = StringParser.ParseStringList("userRoles", userRoles, true, true);
                var ishFromStatus = StringParser.ParseString("fromStatus", fromStatus, true, true);
                // Building IshType validates the object type string, so an unknown type fails
                // before the business call.
                IshType ishTypeEnum = new IshType("ishObjectType", ishObjectType, true);
                // The business result is rendered with ToString(true) and validated against the
                // possible-action-list schema rather than the settings schema named in the
                // documentation.
                string xmlLovValueList = _settings.GetPossibleTargetStatuses(targetStatus.ToCore(), ishTypeEnum, ishUserRoles, ishFromStatus).ToString(true);
                Schema.Validate(SchemaId.ISHLovValues, "xmlLovValueList", xmlLovValueList);
                return xmlLovValueList;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                LogService.ErrorVariables("targetStatus", targetStatus);
                LogService.ErrorVariables("ishObjectType", ishObjectType);
                LogService.ErrorVariables("userRoles", userRoles);
                LogService.ErrorVariables("fromStatus", fromStatus);
                throw new RalreRaException(exception);
            }
            finally
            {
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Method that allows administrators/backend service accounts to retrieve the translation statuses offered within this repository
        /// per IshType.
        /// </summary>
        /// <param name="ishType">IshType of object we are querying about. </param>
        /// <returns>The translation statuses.
        /// [RemarksTitle(EnumSchema.Settings)]
        /// </returns>
        public string GetTranslationStatuses(string ishType)
        { 
            var timer = LogService.MethodEnter(new string[] { "ishType" }, new object[] { ishType }, true);
            InitializeMethod();
            try
            {
                // Here the IshType is built with false, while GetPossibleTargetStatuses passes
                // true for the same kind of argument, so the two methods accept type values
                // differently.
                IshType ishTypeEnum = new IshType("ishType", ishType, false);
                string xmlTranslationStatuses = _settings.GetTranslationStatuses(ishTypeEnum).ToString();
                Schema.Validate(SchemaId.ISHTranslationStatuses, "xmlTranslationStatuses", xmlTranslationStatuses);
                return xmlTranslationStatuses;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                LogService.ErrorVariables("ishType", ishType);
                throw new RalreRaException(exception);
            }
            finally
            {
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Get all possible system meta data for a certain object which can be filtered on the fields within xmlRequestedMetadata.
        /// </summary>
        /// <param name="xmlRequestedMetadata">A list of objects with system meta data fields enclosed in the tags.
        /// [RemarksTitle(EnumSchema.Metadata)]
        /// </param>
        /// <param name="xmlObjectList">List of possible field values.
        /// [RemarksTitle(EnumSchema.ObjectList)]
        /// </param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetMetadata(string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = GetMetadata(xmlRequestedMetadata);
        }

        /// <summary>
        /// Get all possible system meta data for a certain object which can be filtered on the fields within xmlRequestedMetadata.
        /// </summary>
        /// <param name="xmlRequestedMetadata">A list of objects with system meta data fields enclosed in the tags.
        /// [RemarksTitle(EnumSchema.Metadata)]
        /// </param>
        /// <returns>List of possible field values.
        /// [RemarksTitle(EnumSchema.ObjectList)]
        /// </returns>
        public string GetMetadata(string xmlRequestedMetadata)
        {
            Tokens.TimerToken timer = LogService.MethodEnter(true);
            // The requested metadata is traced before InitializeMethod and validation, so even
            // input that fails validation is logged.
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // Validation can rewrite the XML through ref; the fields are built from that
                // rewritten text.
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                // Only system fields are checked here, before any metadata is read.
                _settings.CheckSystemFields(ishRequestedFields);
                // The output is shaped by the same requested fields, so only those fields appear
                // in the returned object list.
                string xmlObjectList = _settings.GetMetadata(ishRequestedFields).ToString(ishRequestedFields);
                Schema.Validate(SchemaId.ISHObjectsConfiguration, "xmlObjectList", ref xmlObjectList, false);
                return xmlObjectList;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(exception);
            }
            finally
            {
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// Sets the system metadata in the server, when the current metadata matches the required current metadata.
        /// </summary>
        /// <param name="xmlMetadata">The system metadata fields to set.
        /// [RemarksTitle(EnumSchema.Metadata)]
        /// </param>
        /// <param name="xmlRequiredCurrentMetadata">The system metadata fields the current values must match.
        /// [RemarksTitle(EnumSchema.Metadata)]
        /// </param>
        public void SetMetadata(string xmlMetadata, string xmlRequiredCurrentMetadata)
        {
            Tokens.TimerToken timer = LogService.MethodEnter(true);
            InitializeMethod();
            try
            {
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, false);
                // Both documents use the metadata schema, but the required-current metadata is
                // validated with true while the new metadata uses false.
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshFields ishFields = CreateIshFields(xmlMetadata);
                IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                // The fields to set are checked in update mode, while the required-current fields
                // are only checked as system fields; both checks run before the write, so nothing
                // is written when either fails.
                _settings.CheckSystemFields(ishFields, crudMode.Update);
                _settings.CheckSystemFields(ishRequiredCurrentFields);
                // A NotEnoughPrivilegesException from the write is turned into
                // AdministratorRightRequiredException, which the catch then wraps again in
                // RalreRaException.
                ThrowOnException<NotEnoughPrivilegesException>(
                    () => _settings.SetMetadata(ishFields, ishRequiredCurrentFields),
                    innerException => new AdministratorRightRequiredException(innerException));
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(exception);
            }
            finally
            {
                LogService.MethodExit(timer);
            }
        }

        /// <summary>
        /// This method was developed to retrieve from the ApplicationManagement the possible load-metadata for mappers.
        /// The xml output gives all custom fields and a list of possible values for lov fields
        /// </summary>
        /// <param name="ishTypes">The IshTypes to retrieve the field setup for.</param>
        /// <param name="xmlFieldSetup">The xml response containing the load-metadata settings for the fields.
        /// [RemarksTitle(EnumSchema.FieldSetup)]
        /// </param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RetrieveFieldSetupByIshType(List<string> ishTypes, out string xmlFieldSetup)
        {
            xmlFieldSetup = RetrieveFieldSetupByIshType(ishTypes);
        }

        /// <summary>
        /// This method was developed to retrieve from the ApplicationManagement the possible load-metadata for mappers.
        /// The xml output gives all custom fields and a list of possible values for lov fields
        /// </summary>
        /// <param name="ishTypes">The IshTypes to retrieve the field setup for.</param>
        /// <returns>The xml response containing the load-metadata settings for the fields.
        /// [RemarksTitle(EnumSchema.FieldSetup)]
        /// </returns>
        public string RetrieveFieldSetupByIshType(List<string> ishTypes)
        {
            var timer = LogService.MethodEnter(new string[] { "ishTypes" }, new Object[] { ishTypes }, true);
            InitializeMethod();
            try
            {
                // The type names are parsed into a UniqueList of IshType before the business call.
                UniqueList<IshType> ishTypesEnum = StringParser.ParseIshTypeList("ishTypes", ishTypes, true);
                string xmlFieldSetup = _settings.RetrieveFieldSetupByIshType(ishTypesEnum).ToString();
                // The field setup XML is checked against the field-setup schema before it is
                // returned; a mismatch reaches the caller as RalreRaException.
                Schema.Validate(SchemaId.ISHFieldSetup, "xmlFieldSetup", xmlFieldSetup);
                return xmlFieldSetup;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                LogService.ErrorVariables("ishTypes", ishTypes);
                throw new RalreRaException(exception);
            }
            finally
            {
                LogService.MethodExit(timer);
            }
        }
        #endregion ISetting
    }
}
