using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Business;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using ActivityFilter = Dalvovia.RalreRa.API.Enumerations.API25.ActivityFilter;
using ISHLevel = Dalvovia.RalreRa.Configuration.ISHLevel;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    /// EDT describes a document type, identified by among others its file extension and mime type.
    /// </summary>
    public class EDT : APIClass, IEDT25
    {
        #region Constructor
        /// <summary>
        /// One business object is created per API instance and reused by every call on it, so all
        /// calls on one instance share its state.
        /// </summary>
        private readonly Dalvovia.RalreRa.Business.EDT _edt;

        /// <summary>
        /// Constructor
        /// </summary>
        public EDT() : this(true) { }

        /// <summary>
        /// <para>Constructor in which the caller defines the thread-bound callContext initialization, use true in normal cases, use false if caller takes over responsibility by pre-populating the Thread with IshSession</para>
        /// </summary>
        public EDT(Boolean initializeCallContext) : base(initializeCallContext)
        {
            // A failure while building the business object is logged and rethrown as
            // RalreRaException, the same wrapping every public method applies.
            try
            {
                _edt = new Dalvovia.RalreRa.Business.EDT();
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                throw new RalreRaException(exc);
            }
        }

        #endregion Constructor

        ///<summary>
        ///Create a new EDT
        ///</summary>
        ///<param name="edtName">Name of the EDT</param>
        ///<param name="xmlMetadata">XML metadata in 'ish-objectlist-insert.xsd' format</param>
        ///<returns>A string containing the EDT Id</returns>
        public string Create(string edtName, string xmlMetadata)
        {
            // Only edtName goes into the entry log; the possibly large XML is traced separately so
            // it appears only at trace level.
            TimerToken tt = LogService.MethodEnter(new string[] { "edtName" }, new object[] {edtName}, createTimer: true);
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            // InitializeMethod runs before the try, so an exception from it is neither logged by
            // the catch below nor wrapped, and MethodExit is not reached for it.
            InitializeMethod();
            try
            {
                String outEDTId = String.Empty;
                String name = ValidateName("edtName", edtName, false);
                // The XML is passed by ref so validation can replace the string, and
                // CreateIshFields then parses the validated text rather than the raw input.
                Schema.Validate(Dalvovia.RalreRa.BorderControl.SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
                IshFields ishFields = CreateIshFields(xmlMetadata);
                // System fields are checked in Create mode, which can differ from the Update mode
                // check used in Update.
                _edt.CheckSystemFields(ishFields, crudMode.Create);
                // outEDTId is assigned inside the lambda, so it needs a value before the closure
                // captures it.
                outEDTId = string.Empty;
                // Only NotEnoughPrivilegesException is translated, here into
                // AdministratorRightRequiredException; any other exception reaches the catch
                // unchanged.
                ThrowOnException<NotEnoughPrivilegesException>(() =>
                {
                    outEDTId = _edt.Create(name, ishFields);
                }, innerException => { return new AdministratorRightRequiredException(innerException); });
                return outEDTId;
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("edtName", edtName);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                // Every failure, including the translated privilege error, leaves this method
                // wrapped in RalreRaException.
                throw new RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// Updates the specified EDT.
        /// </summary>
        /// <param name="edtId">The EDT name that needs to be updated.</param>
        /// <param name="xmlMetadata">XML metadata in 'ish-objectlist-insert.xsd' format</param>
        /// <param name="xmlRequiredCurrentMetadata">XML snippet that represents the set of fields that the client requires to have the latest available value</param>
        public void Update(string edtId, string xmlMetadata, string xmlRequiredCurrentMetadata)
        {
            TimerToken tt = LogService.MethodEnter(new string[] { "edtId" }, new object[] { edtId }, createTimer: true);
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
            InitializeMethod();
            try
            {
                // The id is conformed as an EDT element name before use; the raw edtId is kept for
                // error messages and the read-only exception.
                string name = StringStandard.ConformElementName("EDT", edtId, false);
                Schema.Validate(Dalvovia.RalreRa.BorderControl.SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
                // The trailing true is passed only for the optional XML inputs; xmlMetadata on the
                // line above is validated without it.
                Schema.Validate(BorderControl.SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshFields ishFields = CreateIshFields(xmlMetadata);
                // Required-current fields are built from their own validated XML and checked
                // separately from the fields being written.
                IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _edt.CheckSystemFields(ishFields, crudMode.Update);
                _edt.CheckSystemFields(ishRequiredCurrentFields);
                // NAME and FISHEDTNAME are conformed with the same mode at Lng level, after the
                // system field checks, so the stored names follow the rules in
                // GetNameStringConformMode.
                StringConformMode nameStringConformMode = GetNameStringConformMode();
                StringStandard.Conform("xmlMetadata", ishFields, "NAME", Dalvovia.RalreRa.Configuration.ISHLevel.Language, nameStringConformMode);
                StringStandard.Conform("xmlMetadata", ishFields, "FISHEDTNAME", Dalvovia.RalreRa.Configuration.ISHLevel.Language, nameStringConformMode);
                // A privilege failure on update is reported as the EDT being read-only, using the
                // raw edtId and the ISHEDT type.
                ThrowOnException<NotEnoughPrivilegesException>(() =>
                {
                    _edt.Update(name, ishFields, ishRequiredCurrentFields);
                }, innerException => { return CreateObjectIsReadOnlyException(innerException, "EDT", edtId, "ISHEDT"); });
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("edtId", edtId);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// Deletes the specified EDT.
        /// </summary>
        /// <param name="edtId">The EDT name that needs to be deleted.</param>
        public void Delete(string edtId)
        {
            TimerToken tt = LogService.MethodEnter(new string[] { "edtId" }, new object[] { edtId }, createTimer: true);
            InitializeMethod();
            try
            {
                // The name is conformed inside the lambda, so an exception from conforming also
                // passes through the privilege translation.
                ThrowOnException<NotEnoughPrivilegesException>(() =>
                {
                    // As in Update, a missing privilege is reported as a read-only object rather
                    // than an administrator-rights error.
                    _edt.Delete(StringStandard.ConformElementName("EDT", edtId, false));
                }, innerException => { return CreateObjectIsReadOnlyException(innerException, "EDT", edtId, "ISHEDT"); });
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("edtId", edtId);
                throw new RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// Gets a list of all EDTs in the database, the metadata values that are exposed are: EDT-FILE-EXTENSION, EDT-MIME-TYPE, NAME, FISHEDTNAME, EDT-CANDIDATE.
        /// </summary>
        /// <param name="outXmlObjectList">XML list of EDTs in ISHLib format</param>
        [Obsolete("Use Find instead")]
        public void GetList(out String outXmlObjectList)
        {
            // There are no parameters to log, so only the entry itself is recorded.
            TimerToken tt = LogService.MethodEnter(true);
            InitializeMethod();
            try
            {
                // The five fields listed in the summary are requested at Lng level; this list is
                // fixed and cannot be chosen by the caller.
                IshRequestedFields requestedFields = new IshRequestedFields();
                requestedFields.Add(new IshRequestedField("EDT-FILE-EXTENSION", ISHLevel.Language));
                requestedFields.Add(new IshRequestedField("EDT-MIME-TYPE", ISHLevel.Language));
                requestedFields.Add(new IshRequestedField("NAME", ISHLevel.Language));
                requestedFields.Add(new IshRequestedField("FISHEDTNAME", ISHLevel.Language));
                requestedFields.Add(new IshRequestedField("EDT-CANDIDATE", ISHLevel.Language));
                // The same field set drives both the query and ToString, so the output contains
                // exactly these five fields.
                // ActivityFilter.None with an empty filter set returns every EDT.
                outXmlObjectList = this._edt.Find(Dalvovia.RalreRa.Core.ActivityFilter.None, new IshFilterFields(), requestedFields).ToString(requestedFields);
                // The output is checked against the metadataset schema before the caller can use
                // it; a mismatch ends in RalreRaException.
                Schema.Validate(BorderControl.SchemaId.ISHObjectsEDT, "outXmlObjectList", outXmlObjectList);
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                throw new Dalvovia.RalreRa.API25.RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// Retrieves the requested metadata for the specified EDT.
        /// </summary>
        /// <param name="edtId">The EDT name that needs to be retrieved.</param>
        /// <param name="xmlRequestedMetadata">XML fields specification in 'ish-field-names-requested.xsd' format, use empty to request all available fields</param>
        /// <param name="xmlObjectList">XML list of EDTs in ISHLib format</param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetMetadata(String edtId, String xmlRequestedMetadata, out String xmlObjectList)
        {
            // Logging, validation and error wrapping all happen in the value-returning overload.
            xmlObjectList = GetMetadata(edtId, xmlRequestedMetadata);
        }
        
        /// <summary>
        /// Retrieves the requested metadata for the specified EDT.
        /// </summary>
        /// <param name="edtId">The EDT name that needs to be retrieved.</param>
        /// <param name="xmlRequestedMetadata">XML fields specification in 'ish-field-names-requested.xsd' format, use empty to request all available fields</param>
        /// <returns>XML list of EDTs in ISHLib format</returns>
        public String GetMetadata(String edtId, String xmlRequestedMetadata)
        {
            TimerToken tt = LogService.MethodEnter(new string[] { "edtId" }, new object[] { edtId }, createTimer: true);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // The conformed name is used for the lookup, while the original edtId is kept for
                // the error log.
                string name = StringStandard.ConformElementName("EDT", edtId, false);
                Schema.Validate(BorderControl.SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields requestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                // Requested fields are checked against the system field rules before any data is
                // read.
                _edt.CheckSystemFields(requestedFields);
                string xmlObjectList = _edt.GetMetadata(name, requestedFields).ToString(requestedFields);
                // The result is validated by ref, so the string that is returned is the one
                // produced by validation.
                Schema.Validate(BorderControl.SchemaId.ISHObjectsEDT, "xmlObjectList", ref xmlObjectList, false);
                return xmlObjectList;
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("edtId", edtId);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// Search for all EDTs that match the specified filters. 
        /// </summary>
        /// <param name="activityFilter">Filter on the activity of the EDTs</param>
        /// <param name="xmlMetadataFilter">XML fields specification in 'IshFilterFields' format, use empty to filter on nothing</param>
        /// <param name="xmlRequestedMetadata">XML fields specification in 'ish-field-names-requested.xsd' format, use empty to request all available fields</param>
        /// <param name="xmlObjectList">XML list of matching EDTs that contains the requestedMetadata</param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void Find(ActivityFilter activityFilter, String xmlMetadataFilter, String xmlRequestedMetadata, out String xmlObjectList)
        {
            // The logging and wrapping described above are done by the value-returning overload.
            xmlObjectList = Find(activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        
        /// <summary>
        /// Search for all EDTs that match the specified filters. 
        /// </summary>
        /// <param name="activityFilter">Filter on the activity of the EDTs</param>
        /// <param name="xmlMetadataFilter">XML fields specification in 'IshFilterFields' format, use empty to filter on nothing</param>
        /// <param name="xmlRequestedMetadata">XML fields specification in 'ish-field-names-requested.xsd' format, use empty to request all available fields</param>
        /// <returns>XML list of matching EDTs that contains the requestedMetadata</returns>
        public String Find(ActivityFilter activityFilter, String xmlMetadataFilter, String xmlRequestedMetadata)
        {
            TimerToken tt = LogService.MethodEnter(new string[] { "activityFilter" }, new object[] { activityFilter }, createTimer: true);
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // Both XML inputs are validated before they are parsed into filter and requested
                // field sets.
                Schema.Validate(BorderControl.SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                Schema.Validate(BorderControl.SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshFilterFields filterFields = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields requestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                _edt.CheckSystemFields(filterFields);
                _edt.CheckSystemFields(requestedFields);
                // ToCore maps the API25 ActivityFilter, aliased in the usings, onto the core enum
                // that the business layer expects.
                string xmlObjectList = _edt.Find(activityFilter.ToCore(), filterFields, requestedFields).ToString(requestedFields);
                Schema.Validate(BorderControl.SchemaId.ISHObjectsEDT, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                // The enum is logged as text, while the entry log above receives it as an object.
                LogService.ErrorVariables("activityFilter", activityFilter.ToString());
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// Retrieves metadata for the specified EDTs.
        /// </summary>
        /// <param name="edtIds">List of EDT IDs</param>
        /// <param name="activityFilter">Filter on the activity of the EDTs</param>
        /// <param name="xmlMetadataFilter">XML fields specification in 'IshFilterFields' format, use empty to filter on nothing</param>
        /// <param name="xmlRequestedMetadata">XML fields specification in 'ish-field-names-requested.xsd' format</param>
        /// <param name="xmlObjectList">XML list of matching objects that contains the requestedMetadata</param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveMetadata(List<String> edtIds, ActivityFilter activityFilter, String xmlMetadataFilter, String xmlRequestedMetadata, out String xmlObjectList)
        {
            // All work, logging and error handling are done by the value-returning overload.
            xmlObjectList = RetrieveMetadata(edtIds, activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        
        /// <summary>
        /// Retrieves metadata for the specified EDTs.
        /// </summary>
        /// <param name="edtIds">List of EDT IDs</param>
        /// <param name="activityFilter">Filter on the activity of the EDTs</param>
        /// <param name="xmlMetadataFilter">XML fields specification in 'IshFilterFields' format, use empty to filter on nothing</param>
        /// <param name="xmlRequestedMetadata">XML fields specification in 'ish-field-names-requested.xsd' format</param>
        /// <returns>XML list of matching objects that contains the requestedMetadata</returns>
        public String RetrieveMetadata(List<String> edtIds, ActivityFilter activityFilter, String xmlMetadataFilter, String xmlRequestedMetadata)
        {
            // The id list and the activity filter are logged together on entry; the XML inputs are
            // traced separately.
            TimerToken tt = LogService.MethodEnter(new string[] { "edtIds", "activityFilter" }, new object[] { edtIds, activityFilter }, createTimer: true);
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // The ids are parsed into a list and each one is conformed as an element name,
                // giving a UniqueStringList that the business call takes in place of the raw List.
                UniqueStringList edtUniqueStringList = StringStandard.ConformElementName("edtIds", StringParser.ParseStringList("edtIds", edtIds, false, true));
                Schema.Validate(BorderControl.SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                Schema.Validate(BorderControl.SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshFilterFields filterFields = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields requestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                _edt.CheckSystemFields(filterFields);
                _edt.CheckSystemFields(requestedFields);
                // Id selection, activity filter and metadata filter are all passed together in a
                // single business call.
                string xmlObjectList = _edt.RetrieveMetadata(edtUniqueStringList, activityFilter.ToCore(), filterFields, requestedFields).ToString(requestedFields);
                Schema.Validate(BorderControl.SchemaId.ISHObjectsEDT, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                // The original, unconformed id list is logged, so the log shows exactly what the
                // caller sent.
                LogService.ErrorVariables("edtIds", edtIds);
                LogService.ErrorVariables("activityFilter", activityFilter.ToString());
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new Dalvovia.RalreRa.API25.RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        #region Internal support code
        /// <summary>
        /// This overrides the base mode and is used by Update to conform the NAME and FISHEDTNAME
        /// values.
        /// </summary>
        protected override StringConformMode GetNameStringConformMode()
        {
            // No extra rule applies; a conformed name is only trimmed and checked for empty.
            return StringConformMode.None;
        }

    #endregion
    }
}
