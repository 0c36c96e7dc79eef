using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.API25
{
    ///<summary>
    /// API for users and roles. A user is a person who acts on the system whereas a role is a set of privileges that can be assigned to a user.
    ///</summary>
    public class UserRole : APIClass, IUserRole25
    {
        #region CLASS DECLARE AND CONSTRUCT

        /// <summary>
        /// Business-layer object that does the actual lookups and writes; every API method below
        /// delegates to it after validating input. Assigned only in the constructor, so each
        /// instance wraps one business object for its whole life.
        /// </summary>
        private readonly Business.UserRole _userRole;

        /// <summary>
        /// default constructor
        /// </summary>
        public UserRole() : this(true) { }

        ///<summary>
        /// default constructor
        ///</summary>
        ///<param name="initializeCallContext">If true then SessionToken is created from configuration; If false then SessionToken is not copied from configuration</param>
        public UserRole(bool initializeCallContext) : base(initializeCallContext)
        {
            // A failure while building the business object is logged here and rethrown wrapped in
            // RalreRaException, so callers see the same exception type as from every API method.
            try
            {
                _userRole = new Business.UserRole();
            }
            catch (Exception e)
            {
                LogService.ErrorException(e);
                throw new RalreRaException(e);
            }
        }
        #endregion

        #region API

        #region public void GetMetadata(string userRoleId, string xmlRequestedMetadata, out string xmlObjectList)
        ///<summary><para>Retrieves the ISHUserRole metadata of one specified user-role.</para>
        ///<para>
        /// Example:
        /// <c>
        /// string userRoleId = "USERROLE_2";
        /// string xmlRequestedMetadata =
        /// &lt;FieldList enums="none">
        ///		&lt;Fields>
        ///			&lt;Field name="TITLE" />
        ///		&lt;/Fields>
        ///	&lt;/FieldList>
        /// </c>
        /// </para>
        /// </summary>
        ///<param name="userRoleId">The db unique id of the user-role you want to get the metadata of, ISHUserRole/METAVALUE[@MKEY="USERROLE_ID"]</param>
        ///<param name="xmlRequestedMetadata"><a href="..\Schemas\IshFieldsRequest.xsd">IshFieldsRequest</a> describing the metadata of the ISHUserRole table to fetch</param>
        ///<param name="xmlObjectList"><a href="..\Schemas\IshFieldsResult.xsd">IshFieldsResult</a> containing the single result</param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetMetadata(string userRoleId, string xmlRequestedMetadata, out string xmlObjectList)
        {
            // Thin wrapper kept for callers of the out-parameter form; all validation, logging and
            // error wrapping happen in the returning overload.
            xmlObjectList = GetMetadata(userRoleId, xmlRequestedMetadata);
        }
        ///<summary><para>Retrieves the ISHUserRole metadata of one specified user-role.</para>
        ///<para>
        /// Example:
        /// <c>
        /// string userRoleId = "USERROLE_2";
        /// string xmlRequestedMetadata =
        /// &lt;FieldList enums="none">
        ///		&lt;Fields>
        ///			&lt;Field name="TITLE" />
        ///		&lt;/Fields>
        ///	&lt;/FieldList>
        /// </c>
        /// </para>
        /// </summary>
        ///<param name="userRoleId">The db unique id of the user-role you want to get the metadata of, ISHUserRole/METAVALUE[@MKEY="USERROLE_ID"]</param>
        ///<param name="xmlRequestedMetadata"><a href="..\Schemas\IshFieldsRequest.xsd">IshFieldsRequest</a> describing the metadata of the ISHUserRole table to fetch</param>
        ///<returns><a href="..\Schemas\IshFieldsResult.xsd">IshFieldsResult</a> containing the single result</returns>
        public string GetMetadata(string userRoleId, string xmlRequestedMetadata)
        {
            // Only the id is logged on entry; the requested-metadata XML goes to trace level, so
            // large XML stays out of normal logs.
            TimerToken timerToken = LogService.MethodEnter(nameof(userRoleId), userRoleId);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            // Runs before the try block, so a failure here is neither logged with the parameters
            // nor wrapped by the catch below.
            InitializeMethod();
            try
            {
                // The return value is discarded, so the call acts only as a check that throws on
                // an id that is not a valid element name; the raw userRoleId is what is passed on
                // below.
                StringStandard.ConformElementName(nameof(userRoleId), userRoleId, false);
                // Validate takes the XML by ref and may replace it, so the parsed fields are built
                // from the validated text rather than the caller's original.
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);
                var ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                // Runs before the fetch, so a request naming a disallowed system field fails
                // without touching the database.
                _userRole.CheckSystemFields(ishRequestedFields);

                // The same requested-field list drives both the query and the XML serialisation,
                // so the output holds only the asked-for fields.
                var result = _userRole.GetMetadata(userRoleId, ishRequestedFields, false).ToString(ishRequestedFields);
                // The output is checked against the result schema before it is returned, so a
                // malformed result surfaces as an exception here rather than at the caller.
                Schema.Validate(SchemaId.ISHObjectsUserRole, "xmlObjectList", result);
                return result;
            }
            catch (Exception e)
            {
                LogService.ErrorException(e);
                LogService.ErrorVariables(nameof(userRoleId), userRoleId);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                // Every failure, including the validation errors above, reaches the caller as
                // RalreRaException; the original exception is logged first along with the
                // inputs.
                throw new RalreRaException(e);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        #endregion public void GetMetadata(string userRoleId, string xmlRequestedMetadata, out string xmlObjectList)

        #region public void RetrieveMetadata(List<string> userRoleIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        ///<summary><para>Retrieves ISHUserRole metadata of user-role's specified with ishunique ids. Metadata that should be queried, are specified in xmlMetadataFilter and xmlRequestedMetadata</para>
        /// <c>
        /// string userRoleId = "USERROLE_2";
        /// string filter = 
        /// &lt;Filter ml=“any”>
        ///    &lt;ValueCondition field=“ISH_USERROLE.TITLE" operator="Equal">
        ///       &lt;Value>Tridion&lt;/Value>
        ///    &lt;/ValueCondition>
        /// &lt;/Filter>
        /// string xmlRequestedMetadata =
        ///	&lt;FieldList enums="none">
        ///		&lt;Fields>
        ///			&lt;Field name="TITLE" />
        ///		&lt;/Fields>
        ///	&lt;/FieldList>
        /// </c>
        ///</summary>
        ///<param name="userRoleIds">A list of unique ids of user-roles, ISHUserRole/METAVALUE[@MKEY="USERROLE_ID"]</param>
        ///<param name="activityFilter"><see cref="ActivityFilter"/>Have options to retrieve checked-in objects, checked-out object and object for current session only.</param>
        ///<param name="xmlMetadataFilter"><a href="..\Schemas\Filter.xsd">Filter</a> describing the filter for the metadata of the ISHUserRole table to fetch.</param>
        ///<param name="xmlRequestedMetadata"><a href="..\Schemas\IshFieldsRequest.xsd">IshFieldsRequest</a> describing the metadata of the ISHUserRole table to fetch.</param>
        ///<param name="xmlObjectList">An XML document containing a list of 0 to n <a href="..\Schemas\IshFieldsResult.xsd#IshFields">IshFields</a> elements.</param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RetrieveMetadata(List<string> userRoleIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        {
            // Thin wrapper kept for callers of the out-parameter form; the returning overload does
            // all the work.
            xmlObjectList = RetrieveMetadata(userRoleIds, activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        ///<summary><para>Retrieves ISHUserRole metadata of user-role's specified with ishunique ids. Metadata that should be queried, are specified in xmlMetadataFilter and xmlRequestedMetadata</para>
        /// <c>
        /// string userRoleId = "USERROLE_2";
        /// string filter = 
        /// &lt;Filter ml=“any”>
        ///    &lt;ValueCondition field=“ISH_USERROLE.TITLE" operator="Equal">
        ///       &lt;Value>Tridion&lt;/Value>
        ///    &lt;/ValueCondition>
        /// &lt;/Filter>
        /// string xmlRequestedMetadata =
        ///	&lt;FieldList enums="none">
        ///		&lt;Fields>
        ///			&lt;Field name="TITLE" />
        ///		&lt;/Fields>
        ///	&lt;/FieldList>
        /// </c>
        ///</summary>
        ///<param name="userRoleIds">A list of unique ids of user-roles, ISHUserRole/METAVALUE[@MKEY="USERROLE_ID"]</param>
        ///<param name="activityFilter"><see cref="ActivityFilter"/>Have options to retrieve checked-in objects, checked-out object and object for current session only.</param>
        ///<param name="xmlMetadataFilter"><a href="..\Schemas\Filter.xsd">Filter</a> describing the filter for the metadata of the ISHUserRole table to fetch.</param>
        ///<param name="xmlRequestedMetadata"><a href="..\Schemas\IshFieldsRequest.xsd">IshFieldsRequest</a> describing the metadata of the ISHUserRole table to fetch.</param>
        ///<returns>An XML document containing a list of 0 to n <a href="..\Schemas\IshFieldsResult.xsd#IshFields">IshFields</a> elements.</returns>
        public string RetrieveMetadata(List<string> userRoleIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            // Ids and the activity filter are logged on entry; both XML inputs go to trace level
            // only.
            TimerToken timerToken = LogService.MethodEnter(new string[] { nameof(userRoleIds), nameof(activityFilter) }, new object[] { userRoleIds, activityFilter });
            LogService.TraceVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // The ids are parsed as a plain string list; entries are not conformed as element
                // names the way the single id in GetMetadata is.
                UniqueStringList conformedUserRoleIds = StringParser.ParseStringList(nameof(userRoleIds), userRoleIds, false, true);
                Schema.Validate(SchemaId.ISHGeneralFilterFields, nameof(xmlMetadataFilter), ref xmlMetadataFilter, true);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);

                var ishMetadataFilter = CreateIshFilterFields(xmlMetadataFilter);
                var ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                // Both the filter fields and the requested fields are checked, so a system field
                // cannot be used for filtering any more than it can be requested.
                _userRole.CheckSystemFields(ishMetadataFilter);
                _userRole.CheckSystemFields(ishRequestedFields);

                // ToCore throws on an ActivityFilter value it has no mapping for, and that error
                // is wrapped like any other failure.
                var result = _userRole.RetrieveMetadata(conformedUserRoleIds, activityFilter.ToCore(), ishMetadataFilter, ishRequestedFields, false).ToString(ishRequestedFields);
                Schema.Validate(SchemaId.ISHObjectsUserRole, "xmlObjectList", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                LogService.ErrorVariables(nameof(userRoleIds), userRoleIds);
                // activityFilter is a value type, so ToString cannot fail here even when the
                // mapping above threw on it.
                LogService.ErrorVariables(nameof(activityFilter), activityFilter.ToString());
                LogService.ErrorVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        #endregion public void RetrieveMetadata(List<string> userRoleIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)

        #region public void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        ///<summary><para>
        /// Retrieves metadata of user-role's selected by ISHUserRole metadata filter ( xmlMetadataFilter )</para>
        /// <c>
        /// string filter = 
        /// &lt;Filter ml=“any”>
        ///    &lt;ValueCondition field=“ISH_USERROLE.TITLE" operator="Equal">
        ///       &lt;Value>Tridion&lt;/Value>
        ///    &lt;/ValueCondition>
        /// &lt;/Filter>
        /// string xmlRequestedMetadata =
        ///	&lt;FieldList enums="none">
        ///		&lt;Fields>
        ///			&lt;Field name="TITLE" />
        ///		&lt;/Fields>
        ///	&lt;/FieldList>
        /// </c>
        ///</summary>
        ///<param name="activityFilter"><see cref="ActivityFilter"/>Have options to retrieve checked-in objects, checked-out object and object for current session only.</param>
        ///<param name="xmlMetadataFilter"><a href="..\Schemas\Filter.xsd">Filter</a> describing the filter for the metadata of the ISHUserRole table to fetch.</param>
        ///<param name="xmlRequestedMetadata"><a href="..\Schemas\IshFieldsRequest.xsd">IshFieldsRequest</a> describing the metadata of the ISHUserRole table to fetch.</param>
        ///<param name="xmlObjectList">An XML document containing a list of 0 to n <a href="..\Schemas\IshFieldsResult.xsd#IshFields">IshFields</a> elements.</param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        {
            // Thin wrapper kept for callers of the out-parameter form; the returning overload does
            // all the work.
            xmlObjectList = Find(activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        ///<summary><para>
        /// Retrieves metadata of user-role's selected by ISHUserRole metadata filter ( xmlMetadataFilter )</para>
        /// <c>
        /// string filter = 
        /// &lt;Filter ml=“any”>
        ///    &lt;ValueCondition field=“ISH_USERROLE.TITLE" operator="Equal">
        ///       &lt;Value>Tridion&lt;/Value>
        ///    &lt;/ValueCondition>
        /// &lt;/Filter>
        /// string xmlRequestedMetadata =
        ///	&lt;FieldList enums="none">
        ///		&lt;Fields>
        ///			&lt;Field name="TITLE" />
        ///		&lt;/Fields>
        ///	&lt;/FieldList>
        /// </c>
        ///</summary>
        ///<param name="activityFilter"><see cref="ActivityFilter"/>Have options to retrieve checked-in objects, checked-out object and object for current session only.</param>
        ///<param name="xmlMetadataFilter"><a href="..\Schemas\Filter.xsd">Filter</a> describing the filter for the metadata of the ISHUserRole table to fetch.</param>
        ///<param name="xmlRequestedMetadata"><a href="..\Schemas\IshFieldsRequest.xsd">IshFieldsRequest</a> describing the metadata of the ISHUserRole table to fetch.</param>
        ///<returns>An XML document containing a list of 0 to n <a href="..\Schemas\IshFieldsResult.xsd#IshFields">IshFields</a> elements.</returns>
        public string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            TimerToken timerToken = LogService.MethodEnter(nameof(activityFilter), activityFilter);
            LogService.TraceVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // Both XML inputs are validated before either is parsed, so a bad requested-field
                // list fails before any filter work is done.
                Schema.Validate(SchemaId.ISHGeneralFilterFields, nameof(xmlMetadataFilter), ref xmlMetadataFilter, true);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);

                var ishMetadataFilter = CreateIshFilterFields(xmlMetadataFilter);
                var ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                // Same system-field check as RetrieveMetadata, applied to the filter and to the
                // requested fields.
                _userRole.CheckSystemFields(ishMetadataFilter);
                _userRole.CheckSystemFields(ishRequestedFields);

                // With no id list, the metadata filter alone selects which roles are returned; the
                // result may hold zero roles.
                var result = _userRole.Find(activityFilter.ToCore(), ishMetadataFilter, ishRequestedFields, false).ToString(ishRequestedFields);
                Schema.Validate(SchemaId.ISHObjectsUserRole, "xmlObjectList", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(ex);
                LogService.ErrorVariables(nameof(activityFilter), activityFilter.ToString());
                LogService.ErrorVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        #endregion public void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)

        #region public string Create(string userRoleName, string xmlMetadata)
        ///<summary><para>
        /// Creates a new ISHUserRole.
        /// </para>
        /// <para>Example:
        /// <c>
        /// string userRoleName = "testUserRole";
        /// string xmlMetadata =
        /// &lt;ISHUserRole>
        ///		&lt;METADATA>
        ///			&lt;METAVALUE MKEY="USERROLE_VISIBILITY">0&lt;/METAVALUE>
        ///		&lt;/METADATA>
        /// &lt;/ISHUserRole>;
        /// </c>
        /// </para>
        /// </summary>
        ///<param name="userRoleName">New userRoleName</param>
        /// <param name="xmlMetadata"><a href="..\Schemas\IshFieldsInitial.xsd">IshFieldsInitialMax1</a> containing the metadata of the ISHUserRole to create.
        /// Valid field names are:
        /// - USERROLE_VISIBILITY
        /// - USERROLE_EXTENSIONXML with additional data
        /// All other field names are unsupported and must be omitted.
        /// </param>
        ///<returns>ISHUserRole id, for example "USERROLE_2"</returns>
        public string Create(string userRoleName, string xmlMetadata)
        {
            TimerToken timerToken = LogService.MethodEnter(nameof(userRoleName), userRoleName);
            LogService.TraceVariables(nameof(xmlMetadata), xmlMetadata);
            InitializeMethod();
            try
            {
                // Sanitize input
                string conformedUserRoleName = ValidateName(nameof(userRoleName), userRoleName, false);
                // Schema check; unlike Update, an empty metadata XML passes here.
                Schema.Validate(SchemaId.ISHGeneralFields, nameof(xmlMetadata), ref xmlMetadata, true);
                var ishFields = CreateIshFields(xmlMetadata);
                // The Create mode lets the business layer apply its create-time rules about which
                // system fields may be set.
                _userRole.CheckSystemFields(ishFields, crudMode.Create);

                // A missing-privilege failure from the business layer becomes
                // AdministratorRightRequiredException, so callers learn that creating a role needs
                // administrator rights; any other exception passes through unchanged into the
                // catch below.
                return ThrowOnException<NotEnoughPrivilegesException, string>(() => _userRole.Create(conformedUserRoleName, ishFields),
                       innerException => new AdministratorRightRequiredException(innerException));
            }
            catch (Exception e)
            {
                LogService.ErrorException(e);
                LogService.ErrorVariables(nameof(userRoleName), userRoleName);
                LogService.ErrorVariables(nameof(xmlMetadata), xmlMetadata);
                throw new RalreRaException(e);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        #endregion public string Create(string userRoleName, string xmlMetadata)


        #region public void Update(string userRoleId, string xmlMetadata)
        ///<summary><para>
        /// Update the metadata of an ISHUserRole element in the database.
        /// </para>
        /// <para>Example:
        /// <c>
        /// string userRoleId = "USERROLE_2";
        /// string metadata = 
        /// &lt;ISHUserRole>
        ///	  &lt;NAME>someNewName&lt;/NAME>
        /// &lt;/ISHUserRole>;
        /// </c>
        /// </para>
        /// </summary>
        ///<param name="userRoleId">The unique id of the userRole you want to update the metadata of, ISHUserRole/METAVALUE[@MKEY="USERROLE_ID"]</param>
        /// <param name="xmlMetadata"><a href="..\Schemas\IshFieldsInitial.xsd">IshFieldsInitialMax1</a> containing the updated metadata related to the userRole you wish to update.
        /// Valid field names are:
        /// - ISHUSERROLENAME
        /// - USERROLE_VISIBILITY
        /// - USERROLE_EXTENSIONXML
        /// All other field names are unsupported and must be omitted.
        /// </param>
        public void Update(string userRoleId, string xmlMetadata)
        {
            TimerToken timerToken = LogService.MethodEnter(nameof(userRoleId), userRoleId);
            LogService.TraceVariables(nameof(xmlMetadata), xmlMetadata);
            InitializeMethod();
            try
            {
                // Sanitize input
                var elementName = StringStandard.ConformElementName(nameof(userRoleId), userRoleId, false);
                // Empty metadata is rejected here; the schema check runs before CreateIshFields and
                // the field checks below.
                Schema.Validate(SchemaId.ISHGeneralFields, nameof(xmlMetadata), ref xmlMetadata, allowEmptyXml: false);
                var ishFields = CreateIshFields(xmlMetadata);
                _userRole.CheckSystemFields(ishFields, crudMode.Update);

                // The mode comes from the override at the bottom of this class, so role names
                // follow it.
                StringConformMode nameStringConformMode = GetNameStringConformMode();

                // Conform the name fields in the metadata
                StringStandard.Conform(nameof(xmlMetadata), ishFields, "NAME", Configuration.ISHLevel.None, nameStringConformMode);
                // Both the NAME field and the FISHUSERROLENAME field are conformed, so a rename
                // gets the same name rules whichever field name the caller used.
                StringStandard.Conform(nameof(xmlMetadata), ishFields, "FISHUSERROLENAME", Configuration.ISHLevel.None, nameStringConformMode);

                // Here a missing-privilege failure becomes a read-only-object exception for this
                // role, unlike Create, which reports missing administrator rights.
                ThrowOnException<NotEnoughPrivilegesException>(() => { _userRole.Update(elementName, ishFields); },
                       innerException => APIClass.CreateObjectIsReadOnlyException(innerException, "UserRole", userRoleId, "ISHUserRole"));
            }
            catch (Exception e)
            {
                LogService.ErrorException(e);
                LogService.ErrorVariables(nameof(userRoleId), userRoleId);
                LogService.ErrorVariables(nameof(xmlMetadata), xmlMetadata);
                throw new RalreRaException(e);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        #endregion public void Update(string userRoleId, string xmlMetadata)

        #region public void Delete(string userRoleId)
        ///<summary><para>
        /// Delete a complete ISHUserRole element in the database, specified by userRoleId (e.g. "USERROLE_2") as input parameter.
        /// </para>
        ///</summary>
        ///<param name="userRoleId">The unique id of the userRole you want to delete, ISHUserRole/METAVALUE[@MKEY="USERROLE_ID"]</param>
        public void Delete(string userRoleId)
        {
            TimerToken timerToken = LogService.MethodEnter(nameof(userRoleId), userRoleId);
            InitializeMethod();
            try
            {
                // Only validates the id; the raw userRoleId, not a conformed value, is passed to
                // Delete.
                StringStandard.ConformElementName(nameof(userRoleId), userRoleId, false);
                // As in Update, a missing-privilege failure is reported as the role being
                // read-only.
                ThrowOnException<NotEnoughPrivilegesException>(() => { _userRole.Delete(userRoleId); },
                       innerException => APIClass.CreateObjectIsReadOnlyException(innerException, "UserRole", userRoleId, "ISHUserRole"));
            }
            catch (Exception e)
            {
                LogService.ErrorException(e);
                LogService.ErrorVariables(nameof(userRoleId), userRoleId);
                throw new RalreRaException(e);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        #endregion public void Delete(string userRoleId)
        #endregion API

        /// <summary>Conform mode used for ISHUserRole names</summary>
        protected override StringConformMode GetNameStringConformMode()
        {
            // Used by Update, and by the base class wherever it conforms names.
            return StringConformMode.None;
        }
    }
}
