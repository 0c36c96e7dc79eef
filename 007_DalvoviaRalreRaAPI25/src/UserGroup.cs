/*
 * Exposes user group operations (get, retrieve, find, create, update, delete) that take and return
 * XML strings, and hands the actual work to a business-layer user group object held for the life
 * of the instance. Most public methods follow one sequence: log entry and start a timer, call
 * InitializeMethod, conform the identifiers, validate the input XML against its schema, build
 * field objects, check system fields, call the business object, and for reads validate the output
 * XML before returning it. Failures are logged with their inputs and rethrown wrapped in
 * RalreRaException, and the timer is closed in finally. The obsolete out-parameter overloads only
 * forward to the returning versions.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.API25
{
  /// <summary>
  /// Class <see cref="UserGroup"/> manages UserGroups in RalreRa. 
  /// A UserGroup contains a set of users and its default settings. 
  /// This way only one user group has to be addressed when the access rights must be given. 
  /// In addition, the settings of the user group must be managed centrally.
  /// </summary>
  public class UserGroup : APIClass, IUserGroup25
  {
    /// <summary>
    /// The business-layer user group that every operation delegates to; it is assigned only in the
    /// constructor and is shared by all calls on this instance.
    /// </summary>
    private Business.UserGroup _userGroup;

    /// <summary>
    ///  Initializes an instance of the <see cref="UserGroup"/> class. 
    /// </summary>
    public UserGroup() : this(true) { }

    /// <param name="initializeCallContext">
    /// If true, the context will be initialized for the user.
    /// </param> 
    public UserGroup(bool initializeCallContext) : base(initializeCallContext)
    {
      try
      {
        // If this fails the constructor throws, so no instance is left with a null business
        // object.
        _userGroup = new Business.UserGroup();
      }
      catch (Exception e)
      {
        // A construction failure is logged and wrapped in an RalreRaException, the same as the
        // public methods do.
        LogService.ErrorException(e);
        throw new RalreRaException(e);
      }
    }

    /// <summary>
    /// Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.
    /// </summary>
    [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
    public void GetMetadata(string userGroupId, string xmlRequestedMetadata, out string xmlObjectList)
    {
      // The work is done in the returning overload, so logging and RalreRaException wrapping apply
      // here too.
      xmlObjectList = GetMetadata(userGroupId, xmlRequestedMetadata);
    }

    /// <inheritdoc cref="Dalvovia.RalreRa.API.Interfaces.API25.IUserGroup25.GetMetadata"/>
    public string GetMetadata(string userGroupId, string xmlRequestedMetadata 
    )
    {
      // MethodEnter logs the id and returns a timer that the finally block passes to MethodExit;
      // the XML argument is only traced on the next line.
      TimerToken methodTimer = LogService.MethodEnter(new string[] { nameof(userGroupId) }, new object[] { userGroupId });
      LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
      // This call sits before the try, so an exception from it is not logged or wrapped by the
      // catch below.
      InitializeMethod();
      try
      {
        // The conformed id, not the raw argument, is what reaches the business layer.
        string userGroupIdConformed = StringStandard.ConformElementName(nameof(userGroupId), userGroupId, false);
        // The string is passed by ref, so the value parsed on the next line is whatever the
        // validation leaves in it.
        Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);
        IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
        
        // Requested fields are checked against the user group's system fields before any query
        // runs.
        _userGroup.CheckSystemFields(ishRequestedFields);
        // The same requested-fields object is used both to fetch the data and to turn the result
        // into XML.
        string xmlObjectList = _userGroup.GetMetadata(userGroupIdConformed, ishRequestedFields, false).ToString(ishRequestedFields);
        // The outgoing XML is checked against the user group object list schema; a mismatch throws
        // and is wrapped like an input error.
        Schema.Validate(SchemaId.ISHObjectsUserGroup, nameof(xmlObjectList), xmlObjectList);
        return xmlObjectList;
      }
      catch (Exception e)
      {
        // Every failure is logged together with the inputs and then rethrown wrapped in an
        // RalreRaException, so callers only see that type.
        LogService.ErrorException(e);
        LogService.ErrorVariables(nameof(userGroupId), userGroupId);
        LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
        throw new RalreRaException(e);
      }
      finally
      {
        LogService.MethodExit(methodTimer);
      }
    }

    /// <summary>
    /// Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.
    /// </summary>
    [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
    public void RetrieveMetadata(List<string> userGroupIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
    {
      // Forwards to the returning overload, which does the logging and wrapping.
      xmlObjectList = RetrieveMetadata(userGroupIds, activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
    }

    /// <inheritdoc cref="Dalvovia.RalreRa.API.Interfaces.API25.IUserGroup25.RetrieveMetadata"/>
    public string RetrieveMetadata(List<string> userGroupIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata 
)
    {
      // The id list and activity filter are logged as entry arguments; the two XML strings are
      // only traced.
      TimerToken methodTimer = LogService.MethodEnter(new string[] {nameof(userGroupIds), nameof(activityFilter)}, new object[] { userGroupIds, activityFilter });
      LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
      LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
      InitializeMethod();
      try
      {
        // The id list is parsed into a UniqueStringList and its names are conformed before use.
        UniqueStringList userGroupIdsConformed = StringStandard.ConformElementName(nameof(userGroupIds), StringParser.ParseStringList(nameof(userGroupIds), userGroupIds, false, true));
        Schema.Validate(SchemaId.ISHGeneralFilterFields, nameof(xmlMetadataFilter), ref xmlMetadataFilter, true);
        Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);
        IshFilterFields ishFilterFields = CreateIshFilterFields(xmlMetadataFilter);
        IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
        
        // Both the filter fields and the requested fields go through the system field check before
        // the business call.
        _userGroup.CheckSystemFields(ishFilterFields);
        _userGroup.CheckSystemFields(ishRequestedFields);
        // ToCore converts the API activity filter into the form the business layer takes.
        string xmlObjectList = _userGroup.RetrieveMetadata(userGroupIdsConformed, activityFilter.ToCore(), ishFilterFields, ishRequestedFields, false).ToString(ishRequestedFields);
        Schema.Validate(SchemaId.ISHObjectsUserGroup, nameof(xmlObjectList), xmlObjectList);
        return xmlObjectList;
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        LogService.ErrorVariables(nameof(userGroupIds), userGroupIds);
        // The filter is logged through ToString, while the id list is passed as the object itself.
        LogService.ErrorVariables(nameof(activityFilter), activityFilter.ToString());
        LogService.ErrorVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
        LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
        throw new RalreRaException(e);
      }
      finally
      {
        LogService.MethodExit(methodTimer);
      }
    }

    /// <summary>
    /// Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.
    /// </summary>
    [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
    public void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
    {
      // Forwards to the returning overload, which does the logging and wrapping.
      xmlObjectList = Find(activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
    }

    /// <inheritdoc cref="Dalvovia.RalreRa.API.Interfaces.API25.IUserGroup25.Find"/>
    public string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata 
)
    {
      TimerToken methodTimer = LogService.MethodEnter(new string[] { nameof(activityFilter) }, new object[] { activityFilter });
      LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
      LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
      InitializeMethod();
      try
      {
        Schema.Validate(SchemaId.ISHGeneralFilterFields, nameof(xmlMetadataFilter), ref xmlMetadataFilter, true);
        Schema.Validate(SchemaId.ISHGeneralRequestedFields, nameof(xmlRequestedMetadata), ref xmlRequestedMetadata, true);
        IshFilterFields ishFilterFields = CreateIshFilterFields(xmlMetadataFilter);
        IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
        
        _userGroup.CheckSystemFields(ishFilterFields);
        _userGroup.CheckSystemFields(ishRequestedFields);
        // Unlike RetrieveMetadata, no ids are given; the selection comes only from the activity
        // filter and the metadata filter.
        string xmlObjectList = _userGroup.Find(activityFilter.ToCore(), ishFilterFields, ishRequestedFields, false).ToString(ishRequestedFields);
        Schema.Validate(SchemaId.ISHObjectsUserGroup, nameof(xmlObjectList), xmlObjectList);
        return xmlObjectList;
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        LogService.ErrorVariables(nameof(activityFilter), activityFilter.ToString());
        LogService.ErrorVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
        LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
        throw new RalreRaException(e);
      }
      finally
      {
        LogService.MethodExit(methodTimer);
      }
    }

    /// <inheritdoc cref="Dalvovia.RalreRa.API.Interfaces.API25.IUserGroup25.Create"/>
    public string Create(string userGroupName, string xmlMetadata)
    {
      TimerToken methodTimer = LogService.MethodEnter(new string[] { nameof(userGroupName) }, new object[] { userGroupName });
      LogService.TraceVariables("xmlMetadata", xmlMetadata);
      InitializeMethod();
      try
      {
        // The name is validated before the metadata XML is touched, so a bad name fails without
        // parsing the XML.
        ValidateName(nameof(userGroupName), userGroupName, false);
        // Create passes true as the last validation argument, while Update passes false for the
        // same schema.
        Schema.Validate(SchemaId.ISHGeneralFields, nameof(xmlMetadata), ref xmlMetadata, true);
        IshFields ishFields = CreateIshFields(xmlMetadata);
        
        // The system field check runs in Create mode here and in Update mode in Update.
        _userGroup.CheckSystemFields(ishFields, crudMode.Create);
        // A NotEnoughPrivilegesException from creating the group is reported as an
        // AdministratorRightRequiredException. The catch below then wraps that exception in an
        // RalreRaException like any other failure.
        return ThrowOnException<NotEnoughPrivilegesException, string>(() => _userGroup.Create(userGroupName, ishFields), 
          innerException => new AdministratorRightRequiredException(innerException));
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        LogService.ErrorVariables(nameof(userGroupName), userGroupName);
        LogService.ErrorVariables(nameof(xmlMetadata), xmlMetadata);
        throw new RalreRaException(e);
      }
      finally
      {
        LogService.MethodExit(methodTimer);
      }
    }

    /// <inheritdoc cref="Dalvovia.RalreRa.API.Interfaces.API25.IUserGroup25.Update"/>
    public void Update(string userGroupId, string xmlMetadata 
  )
    {
      TimerToken methodTimer = LogService.MethodEnter(new string[] { nameof(userGroupId) }, new object[] { userGroupId });
      LogService.TraceVariables("xmlMetadata", xmlMetadata);
      InitializeMethod();
      try
      {
        // The conformed result is not kept; this call acts only as a check, and the raw
        // userGroupId is what is passed to the update below.
        StringStandard.ConformElementName(nameof(userGroupId), userGroupId, false);
        Schema.Validate(SchemaId.ISHGeneralFields, nameof(xmlMetadata), ref xmlMetadata, false);
        IshFields ishFields = CreateIshFields(xmlMetadata);
        
        _userGroup.CheckSystemFields(ishFields, crudMode.Update);

        // The mode comes from GetNameStringConformMode, which in this class returns
        // StringConformMode.None.
        StringConformMode stringConformMode = GetNameStringConformMode();
        // Both name fields, NAME and FISHUSERGROUPNAME, are conformed in the parsed fields before
        // they are written.
        StringStandard.Conform(nameof(xmlMetadata), ishFields, "NAME", Configuration.ISHLevel.None, stringConformMode);
        StringStandard.Conform(nameof(xmlMetadata), ishFields, "FISHUSERGROUPNAME", Configuration.ISHLevel.None, stringConformMode);

        // A NotEnoughPrivilegesException from the update becomes an object-is-read-only exception
        // that names the "UserGroup" type and this id, and the catch below then wraps it in
        // RalreRaException.
        ThrowOnException<NotEnoughPrivilegesException>(() => _userGroup.Update(userGroupId, ishFields), 
          innerException => CreateObjectIsReadOnlyException(innerException, "UserGroup", userGroupId, "ISHUserGroup"));
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        LogService.ErrorVariables(nameof(userGroupId), userGroupId);
        LogService.ErrorVariables(nameof(xmlMetadata), xmlMetadata);
        throw new RalreRaException(e);
      }
      finally
      {
        LogService.MethodExit(methodTimer);
      }
    }

    /// <inheritdoc cref="Dalvovia.RalreRa.API.Interfaces.API25.IUserGroup25.Delete"/>
    public void Delete(string userGroupId)
    {
      TimerToken methodTimer = LogService.MethodEnter(new string[] { nameof(userGroupId) }, new object[] { userGroupId });
      InitializeMethod();
      try
      {
        // As in Update, the conformed id is discarded and the raw id is passed to Delete.
        StringStandard.ConformElementName(nameof(userGroupId), userGroupId, false);
        // Insufficient privileges are reported the same way as in Update, as a read-only exception
        // for this user group id.
        ThrowOnException<NotEnoughPrivilegesException>(() => _userGroup.Delete(userGroupId), 
          innerException => CreateObjectIsReadOnlyException(innerException, "UserGroup", userGroupId, "ISHUserGroup"));
      }
      catch (Exception e)
      {
        LogService.ErrorException(e);
        LogService.ErrorVariables(nameof(userGroupId), userGroupId);
        throw new RalreRaException(e);
      }
      finally
      {
        LogService.MethodExit(methodTimer);
      }
    }

    /// <summary>
    /// Provides the default validation level
    /// </summary>
    protected override StringConformMode GetNameStringConformMode()
    {
      // This value is the mode Update applies to the name fields.
      return StringConformMode.None;
    }
  }
}
