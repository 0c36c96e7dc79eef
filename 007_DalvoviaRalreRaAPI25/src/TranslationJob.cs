using System.Collections.Generic;

using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.IshTranslationJob;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Business;

namespace Dalvovia.RalreRa.API25
{
	/// <summary>
	/// This is the service facade for translation jobs. Each public method conforms its IDs,
	/// validates and parses its XML inputs, checks system fields, calls the business
	/// TranslationJob, validates any XML it returns, and wraps every failure in an
	/// RalreRaException.
	/// </summary>
	public class TranslationJob : APIClass, ITranslationJob25
	{
		#region Private fields
		/// <summary>
		/// Created once in the constructor and used by every call on this instance.
		/// </summary>
		private Business.TranslationJob _translationJob;
		#endregion

		#region Constructors

		/// <summary>
		/// TranslationJob
		/// </summary>
		public TranslationJob() : this(true)
		{
			// Constructor
		}

		/// <summary>
		/// TranslationJob
		/// </summary>
		/// <param name="initializeCallContext">When true the call context is initialized (first time construction)</param>
		public TranslationJob(bool initializeCallContext)
			: base(initializeCallContext)
		{
			// If the business object cannot be created, the failure is logged and rethrown as an
			// RalreRaException, so no instance exists without _translationJob.
			try
			{
				// Create Business TranslationJob Class
				_translationJob = new Business.TranslationJob();
			}
			catch (System.Exception e)
			{
				LogService.ErrorException(e);
				throw new RalreRaException(e);
			}
		}

		#endregion

		#region ITranslationJob Members

		///<summary>
		///Retrieves the metadata of a specified translation job
		///</summary>
		[System.Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
		public void GetMetadata(string translationJobId, string xmlRequestedMetadata, out string xmlObjectList)
		{
			// The obsolete out-parameter overloads only delegate to the returning overload, so
			// logging, validation and error wrapping happen once, there.
			xmlObjectList = GetMetadata(translationJobId, xmlRequestedMetadata);
		}

		///<summary>
		///Retrieves the metadata of a specified translation job
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to retrieve our information (in ArrayOfLong25 format);<c>Required</c>.</param>
		///<param name="xmlRequestedMetadata">Collection of requested metadata (XML: <xd:ref name="requestedMetadata" type="simple">requestedMetadata</xd:ref>);<c>Required</c>.</param>
		///<param name="xmlObjectList">Retrieved information about requested translation jobs (XML: <xd:ref name="objectList" type="simple">objectList</xd:ref>.</param>
		public string GetMetadata(string translationJobId, string xmlRequestedMetadata)
		{
			// MethodEnter starts the timer that MethodExit closes in the finally block, so the
			// exit is logged even when the call throws.
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
			// InitializeMethod runs outside the try. A failure here is not wrapped in an
			// RalreRaException, and MethodExit is not called for it.
			InitializeMethod();

			try
			{
				// The ID is conformed and reassigned before use, so the business call and the
				// error log both see the conformed form.
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);
	
				// Validate takes the XML by ref and may hand back a replaced string, so it must
				// run before CreateIshRequestedFields. That way the parser only sees the validated
				// value.
				Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
				IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
				_translationJob.CheckSystemFields(ishRequestedFields);

				string xmlObjectList = _translationJob.GetMetadata(translationJobId, ishRequestedFields).ToString(ishRequestedFields);
	
				// The serialized result is validated against the object-list schema after the
				// business call. A mismatch surfaces as an RalreRaException, not as a reply.
				Schema.Validate(SchemaId.ISHObjectsTranslationJob, "xmlObjectList", xmlObjectList);
				return xmlObjectList;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("translationJobId", translationJobId);
				LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
				// Every exception, schema failures included, reaches the caller wrapped in an
				// RalreRaException after the inputs have been logged.
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Retrieves the metadata, the translation job container list and translation job workflow list of a specified translation job
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to retrieve our information (in ArrayOfLong25 format);<c>Required</c>.</param>
		///<param name="xmlRequestedMetadata">Collection of requested metadata (XML: <xd:ref name="requestedMetadata" type="simple">requestedMetadata</xd:ref>);<c>Required</c>.</param>
		///<param name="xmlObjectList">Retrieved information (metadata) about requested translation job. (XML: <xd:ref name="objectList" type="simple">objectList</xd:ref>.</param>
		///<param name="xmlTranslationJobContainerList">Retrieved information (container) about requested translation job. (XML: <xd:ref name="translationJobContainerList" type="simple">translationJobContainerList</xd:ref>.</param>
		///<param name="xmlTranslationJobWorkflowList">Retrieved information (workflow) about requested translation job. (XML: <xd:ref name="translationJobWorkflowList" type="simple">translationJobWorkflowList</xd:ref>.</param>
		public void GetTranslationJob(string translationJobId, string xmlRequestedMetadata, out string xmlObjectList, out string xmlTranslationJobContainerList, out string xmlTranslationJobWorkflowList)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
				IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
				_translationJob.CheckSystemFields(ishRequestedFields);
				IshTranslationJobContainers ishTranslationJobContainers;
				IshTranslationJobWorkflows ishTranslationJobWorkflows;
				// The containers and workflows come back as out parameters of the same business
				// call that returns the metadata, so all three describe one read.
				IshObjects ishTranslationReturn = _translationJob.GetTranslationJob(translationJobId, ishRequestedFields, out ishTranslationJobContainers, out ishTranslationJobWorkflows);
				xmlObjectList = ishTranslationReturn.ToString(ishRequestedFields);
				xmlTranslationJobContainerList = ishTranslationJobContainers.ToString();
				xmlTranslationJobWorkflowList = ishTranslationJobWorkflows.ToString();

				// All three outputs are validated, each against its own schema. The out parameters
				// are already assigned at this point, but a validation failure ends in an
				// exception.
				Schema.Validate(SchemaId.ISHObjectsTranslationJob, "xmlObjectList", xmlObjectList);
				Schema.Validate(SchemaId.ISHTranslationJobContainers_Out, "xmlTranslationJobContainerList", xmlTranslationJobContainerList);
				Schema.Validate(SchemaId.ISHTranslationJobWorkflows_Out, "xmlTranslationJobWorkflowList", xmlTranslationJobWorkflowList);
				return;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("translationJobId", translationJobId);
				LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Retrieves the metadata of all the specified translation jobs
		///</summary>
		[System.Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
		public void RetrieveMetadata(List<string> translationJobIds, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
		{
			xmlObjectList = RetrieveMetadata(translationJobIds, xmlMetadataFilter, xmlRequestedMetadata);
		}

		///<summary>
		///Retrieves the metadata of all the specified translation jobs
		///</summary>
		///<param name="translationJobIds">ID of the translation jobs we want to retrieve our information (in ArrayOfLong25 format);<c>Required</c>.</param>
		///<param name="xmlMetadataFilter">(optional) XML: FilterXmlSimplePattern like <xd:ref name="LogicalValueExpressionMetadata">LogicalValueExpressionMetadata</xd:ref>.</param>
		///<param name="xmlRequestedMetadata">(optional) Collection of requested metadata (XML: <xd:ref name="requestedMetadata" type="simple">requestedMetadata</xd:ref>).</param>
		///<param name="xmlObjectList">Retrieved information about requested translation jobs (XML: <xd:ref name="objectList" type="simple">objectList</xd:ref>.</param>
		public string RetrieveMetadata(List<string> translationJobIds, string xmlMetadataFilter, string xmlRequestedMetadata)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobIds" }, new object[] { translationJobIds });
			LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
			LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
			InitializeMethod();

			try
			{
				string xmlObjectList;
				// The IDs are parsed first and then conformed, and the result is a
				// UniqueStringList, so a duplicate ID is looked up only once. The conform mode set
				// by GetNameStringConformMode applies here as well.
				UniqueStringList uniqueTranslationJobIds = StringStandard.ConformElementName("translationJobIds", StringParser.ParseStringList("translationJobIds", translationJobIds, false, true));
				// For an empty ID list nothing is fetched, and the filter and requested metadata
				// are neither validated nor parsed. The caller gets an empty object list, which is
				// still validated against the output schema below.
				if (uniqueTranslationJobIds.Count > 0)
				{
					Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
					Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
	
					// The filter and requested fields are parsed only after both schema checks
					// have passed, because the ref validations may have replaced the strings.
					IshFilterFields ishMetadataFilter = CreateIshFilterFields(xmlMetadataFilter);
					IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
	
					// Both the filter and the requested fields go through CheckSystemFields, so a
					// system field may be rejected in either role.
					_translationJob.CheckSystemFields(ishMetadataFilter);
					_translationJob.CheckSystemFields(ishRequestedFields);
	
					xmlObjectList = _translationJob.RetrieveMetadata(uniqueTranslationJobIds, ishMetadataFilter, ishRequestedFields).ToString(ishRequestedFields);
				}
	            else
	            {
	                // The empty result is built with the parameterless ToString, not
	                // ToString(ishRequestedFields), because no requested fields were parsed on
	                // this path.
	                xmlObjectList = new IshObjects().ToString();
	            }
	
				Schema.Validate(SchemaId.ISHObjectsTranslationJob, "xmlObjectList", xmlObjectList);
				return xmlObjectList;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("translationJobIds", translationJobIds);
				LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
				LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Finds translation job objects in the repository based on the submitted filter.
		///</summary>
		[System.Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
		public void Find(string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
		{
			xmlObjectList = Find(xmlMetadataFilter, xmlRequestedMetadata);
		}

		///<summary>
		///Finds translation job objects in the repository based on the submitted filter.
		///</summary>
		///<param name="xmlMetadataFilter">(optional) XML: FilterXmlSimplePattern like <xd:ref name="LogicalValueExpressionMetadata">LogicalValueExpressionMetadata</xd:ref>.</param>
		///<param name="xmlRequestedMetadata">(optional) Collection of requested metadata (XML: <xd:ref name="requestedMetadata" type="simple">requestedMetadata</xd:ref>).</param>
		///<param name="xmlObjectList">Found information about requested translation jobs (XML: <xd:ref name="objectList" type="simple">objectList</xd:ref>.</param>
		public string Find(string xmlMetadataFilter, string xmlRequestedMetadata)
		{
			TimerToken methodTime = LogService.MethodEnter();
			LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
			LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
			InitializeMethod();

			try
			{
				// Find has no ID list, so unlike RetrieveMetadata it always validates and parses
				// both inputs and always calls the business layer.
				Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
				Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
	
				IshFilterFields ishMetadataFilter = CreateIshFilterFields(xmlMetadataFilter);
				IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
	
				_translationJob.CheckSystemFields(ishMetadataFilter);
				_translationJob.CheckSystemFields(ishRequestedFields);

				string xmlObjectList = _translationJob.Find(ishMetadataFilter, ishRequestedFields).ToString(ishRequestedFields);
	
				Schema.Validate(SchemaId.ISHObjectsTranslationJob, "xmlObjectList", xmlObjectList);
				return xmlObjectList;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
				LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Retrieves the translation job items of a specified translation job
		///</summary>
		[System.Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
		public void RetrieveTranslationJobItems(string translationJobId, string xmlRequestedTranslationJobItemData, out string xmlTranslationJobItemList)
		{
			xmlTranslationJobItemList = RetrieveTranslationJobItems(translationJobId, xmlRequestedTranslationJobItemData);
		}

		///<summary>
		///Retrieves the translation job items of a specified translation job
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to retrieve our information (in ArrayOfLong25 format);<c>Required</c>.</param>
		///<param name="xmlRequestedTranslationJobItemData">Additional requested translation job item data (<xd:ref name="requestedMetadata" type="simple">requestedTranslationJobItemData</xd:ref>);<c>Required</c>.</param>
		///<param name="xmlTranslationJobItemList">Retrieved information about requested translation jobs (<xd:ref name="translationJobItemList" type="simple">translationJobItemList</xd:ref>.</param>
		public string RetrieveTranslationJobItems(string translationJobId, string xmlRequestedTranslationJobItemData)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			LogService.TraceVariables("xmlRequestedTranslationJobItemData", xmlRequestedTranslationJobItemData);
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);
	
				Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedTranslationJobItemData", ref xmlRequestedTranslationJobItemData, true);
				// The requested item data is validated against the requested-field schema, but it
				// is parsed into IshTranslationJobItemFields rather than through
				// CreateIshRequestedFields. CheckSystemFields is not applied to it.
				IshTranslationJobItemFields ishRequestedTranslationJobItemData = new IshTranslationJobItemFields(xmlRequestedTranslationJobItemData);

				string xmlTranslationJobItemList = _translationJob.RetrieveTranslationJobItems(translationJobId, ishRequestedTranslationJobItemData).ToString();

				Schema.Validate(SchemaId.ISHTranslationJobItems, "xmlTranslationJobItemList", xmlTranslationJobItemList);
				return xmlTranslationJobItemList;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("translationJobId", translationJobId);
				LogService.ErrorVariables("xmlRequestedTranslationJobItemData", xmlRequestedTranslationJobItemData);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Retrieves the external translation jobs of a specified translation job
		///</summary>
		[System.Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
		public void RetrieveExternalTranslationJobs(string translationJobId, out string xmlTranslationJobExternalJobList)
		{
			xmlTranslationJobExternalJobList = RetrieveExternalTranslationJobs(translationJobId);
		}

		///<summary>
		///Retrieves the external translation jobs of a specified translation job
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to retrieve our information (in ArrayOfLong25 format);<c>Required</c>.</param>
		///<param name="xmlTranslationJobExternalJobList">Retrieved information about requested external translation jobs (<xd:ref name="translationJobExternalJobList" type="simple">translationJobExternalJobList</xd:ref>.</param>
		public string RetrieveExternalTranslationJobs(string translationJobId)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				// This method has no request XML. Only the conformed ID goes in, and only the
				// serialized list is validated.
				string xmlTranslationJobExternalJobList = _translationJob.RetrieveExternalTranslationJobs(translationJobId).ToString();
				
				Schema.Validate(SchemaId.ISHTranslationJobExternalJobs, "xmlTranslationJobExternalJobList", xmlTranslationJobExternalJobList);
				return xmlTranslationJobExternalJobList;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("translationJobId", translationJobId);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Filters a subset from the given item IDs, excluding items whose topics are used by other items with a status in the filter.
		///</summary>
		[System.Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
		public void FilterItemsUsingTopicsUsedByOtherItems(List<long> itemIds, List<string> itemStatusFilter, out List<long> filteredItemIds)
		{
			filteredItemIds = FilterItemsUsingTopicsUsedByOtherItems(itemIds, itemStatusFilter);
		}

		///<summary>
		///Filters a subset from the given IshObjects. The result subset doesn't contain topics affected by workflowitems with a activity status that is in the excludePattern (glob wildcards *, ?).
		///</summary>
		///<param name="itemIds">Item IDs to be filtered.</param>
		///<param name="itemStatusFilter">List of Item new activity statuses. The topics affected by the activity status which are in this list are excluded (so no all the topics of items are returned)</param>
		///<param name="filteredItemIds">The filtered Item IDs.</param>
		public List<long> FilterItemsUsingTopicsUsedByOtherItems(List<long> itemIds, List<string> itemStatusFilter)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "itemIds", "itemStatusFilter" }, new object[] { itemIds, itemStatusFilter });
			InitializeMethod();

			try
			{
				// The item IDs are parsed into a UniqueLongList, so a duplicate ID is passed on
				// only once.
				UniqueLongList uniqueItemIds = StringParser.ParseLongList("itemIds", itemIds, false);
				// Status values are parsed as translation job item statuses, so a value that is
				// not a valid item status fails here, before the business call.
				IshLovValues ishTranslationJobItemStatusValues = LOVValueParser.ParseTranslationJobItemStatus("itemStatusFilter", itemStatusFilter, true);
				
				// The result is a list of longs rather than XML, so no output schema check
				// follows.
				return _translationJob.FilterItemsUsingTopicsUsedByOtherItems(uniqueItemIds, ishTranslationJobItemStatusValues);
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("itemIds", itemIds);
				LogService.ErrorVariables("itemStatusFilter", itemStatusFilter);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Create a new translation job
		///</summary>
		///<param name="writeAccess">List of roles being allowed to write the object (<xd:ref name="LOVI_Workflow" type="simple">Workflow</xd:ref>)</param>
		///<param name="readAccess">List of roles being allowed to read the object (<xd:ref name="LOVI_Workflow" type="simple">Workflow</xd:ref>)</param>
		///<param name="xmlMetadata"> Collection of the metadata </param>
		///<param name="xmlTranslationJobContainerList">Container data used to create the translation job (<xd:ref name="translationJobContainerList" type="simple">translationJobContainerList</xd:ref>; use empty string for container creation).</param>
		///<param name="xmlTranslationJobWorkflowList">Workflow data used to create the translation job (<xd:ref name="translationJobWorkflowList" type="simple">translationJobWorkflowList</xd:ref>; use empty string for workflow creation).</param>
		///<returns>The unique ID of the created object</returns>
		public string CreateTranslationJob(List<string> writeAccess, List<string> readAccess, string xmlMetadata,
			string xmlTranslationJobContainerList, string xmlTranslationJobWorkflowList)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "writeAccess", "readAccess" }, new object[] { writeAccess, readAccess });
			LogService.TraceVariables("xmlMetadata", xmlMetadata);

			// InitializeMethod runs before the try, as in the other methods, so its failures
			// bypass the logging and wrapping in the catch below.
			InitializeMethod();
			try
			{
				IshLovValues ishWriteValue = LOVValueParser.ParseWriteAccess("writeAccess", writeAccess);
				IshLovValues ishReadAccess = LOVValueParser.ParseReadAccess("readAccess", readAccess);

				// xmlMetadata is validated with a trailing false, while xmlRequiredCurrentMetadata
				// uses the default overload. Keep the two calls distinct when editing.
				Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, false);
				// The container and workflow lists are validated without ref, so the constructors
				// below receive the caller's string exactly as passed. Only the ref calls can
				// replace their input.
				Schema.Validate(SchemaId.ISHTranslationJobContainers_In, "xmlTranslationJobContainerList", xmlTranslationJobContainerList);
				Schema.Validate(SchemaId.ISHTranslationJobWorkflows_In, "xmlTranslationJobWorkflowList", xmlTranslationJobWorkflowList);

				// Every input is validated and parsed before CheckSystemFields and Create run. If
				// any one of them fails, nothing has been created yet.
				IshFields ishFields = CreateIshFields(xmlMetadata);
				IshTranslationJobContainers translationJobContainers = new IshTranslationJobContainers(xmlTranslationJobContainerList);
				IshTranslationJobWorkflows translationJobWorkflows = new IshTranslationJobWorkflows(xmlTranslationJobWorkflowList);
				// Create mode is checked here, whereas Update and SetMetadata check Update. The
				// same field list can pass one mode and fail the other.
				_translationJob.CheckSystemFields(ishFields, crudMode.Create);

				// The returned value is the ID of the created object, passed through as is.
				return _translationJob.Create(ishWriteValue, ishReadAccess, ishFields, translationJobContainers, translationJobWorkflows);
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("writeAccess", writeAccess);
				LogService.ErrorVariables("readAccess", readAccess);
				LogService.ErrorVariables("xmlMetaData", xmlMetadata);
				LogService.ErrorVariables("xmlTranslationJobContainerList", xmlTranslationJobContainerList);
				LogService.ErrorVariables("xmlTranslationJobWorkflowList", xmlTranslationJobWorkflowList);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Updates a translation job
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to retrieve our information (in ArrayOfLong25 format);<c>Required</c>.</param>
		///<param name="writeAccess">List of roles being allowed to write the object (<xd:ref name="LOVI_Workflow" type="simple">Workflow</xd:ref>).</param>
		///<param name="readAccess">List of roles being allowed to read the object (<xd:ref name="LOVI_Workflow" type="simple">Workflow</xd:ref>).</param>
		///<param name="xmlMetadata">Collection of the metadata</param>
		///<param name="xmlRequiredCurrentMetadata">Collection of the current metadata</param>
		///<param name="xmlTranslationJobContainerList">Container data used to create the new translation job (<xd:ref name="translationJobContainerList" type="simple">translationJobContainerList</xd:ref>; use empty string for container update).</param>
		///<param name="xmlTranslationJobWorkflowList">Workflow data used to create the new translation job (<xd:ref name="translationJobWorkflowList" type="simple">translationJobWorkflowList</xd:ref>; use empty string for workflow update).</param>
		public void UpdateTranslationJob(string translationJobId, List<string> writeAccess, List<string> readAccess, string xmlMetadata, string xmlRequiredCurrentMetadata,
			string xmlTranslationJobContainerList, string xmlTranslationJobWorkflowList)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId", "writeAccess", "readAccess" }, new object[] { translationJobId, writeAccess, readAccess });
			LogService.TraceVariables("xmlMetadata", xmlMetadata);
			LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
			InitializeMethod();

			try
			{
				// The ID is reassigned in place. If conforming succeeds, the catch logs the
				// conformed ID; if it throws, the catch logs the caller's original value.
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				IshLovValues ishWriteValue = LOVValueParser.ParseWriteAccess("writeAccess", writeAccess);
				IshLovValues ishReadAccess = LOVValueParser.ParseReadAccess("readAccess", readAccess);

				Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, false);
				Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
				Schema.Validate(SchemaId.ISHTranslationJobContainers_In, "xmlTranslationJobContainerList", xmlTranslationJobContainerList);
				Schema.Validate(SchemaId.ISHTranslationJobWorkflows_In, "xmlTranslationJobWorkflowList", xmlTranslationJobWorkflowList);
				// All five inputs are parsed before anything is written, so an invalid container
				// or workflow list stops the update before Update is called.
				IshFields ishFields = CreateIshFields(xmlMetadata);
				IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
				IshTranslationJobContainers translationJobContainers = new IshTranslationJobContainers(xmlTranslationJobContainerList);
				IshTranslationJobWorkflows translationJobWorkflows = new IshTranslationJobWorkflows(xmlTranslationJobWorkflowList);

				_translationJob.CheckSystemFields(ishFields, crudMode.Update);
				// The required-current fields hold the values the caller expects the job to have
				// now. They are checked separately from the new metadata, which is checked in
				// Update mode.
				_translationJob.CheckSystemFields(ishRequiredCurrentFields);
				// The update is a single call that applies rights, metadata, containers and
				// workflows together, guarded by the required-current fields.
				_translationJob.Update(translationJobId, ishWriteValue, ishReadAccess, ishFields, ishRequiredCurrentFields, translationJobContainers, translationJobWorkflows);
				return;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("writeAccess", writeAccess);
				LogService.ErrorVariables("readAccess", readAccess);
				LogService.ErrorVariables("xmlMetaData", xmlMetadata);
				LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
				LogService.ErrorVariables("xmlTranslationJobContainerList", xmlTranslationJobContainerList);
				LogService.ErrorVariables("xmlTranslationJobWorkflowList", xmlTranslationJobWorkflowList);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Creates translation job items for a specified translation job
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to retrieve our information (in ArrayOfLong25 format);<c>Required</c>.</param>
		///<param name="xmlRequiredCurrentMetadata">Collection of the current metadata</param>
		///<param name="xmlTranslationJobItemList">Item data used to create the translation job (<xd:ref name="translationJobItemList" type="simple">translationJobItemList</xd:ref>; use empty string for item creation).</param>
		public void CreateTranslationJobItems(string translationJobId, string xmlRequiredCurrentMetadata, string xmlTranslationJobItemList)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
				// The item list is validated without ref, so the IshTranslationJobItems
				// constructor gets the caller's string unchanged.
				Schema.Validate(SchemaId.ISHTranslationJobItems, "xmlTranslationJobItemList", xmlTranslationJobItemList);
				
				IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
				IshTranslationJobItems ishTranslationJobItems = new IshTranslationJobItems(xmlTranslationJobItemList);

				// The required-current fields are checked before the business create, so a
				// rejected field stops the call before any item is written.
				_translationJob.CheckSystemFields(ishRequiredCurrentFields);
				_translationJob.CreateTranslationJobItems(translationJobId, ishRequiredCurrentFields, ishTranslationJobItems);
				return;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
				LogService.ErrorVariables("xmlTranslationJobItemList", xmlTranslationJobItemList);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Updates the translation job items of a specified translation job
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to retrieve our information (in ArrayOfLong25 format);<c>Required</c>.</param>
		///<param name="xmlRequiredCurrentMetadata">Collection of the current metadata</param>
		///<param name="xmlTranslationJobItemList">Item data used to update items of the translation job (<xd:ref name="translationJobItemList" type="simple">translationJobItemList</xd:ref>; use empty string for item update).</param>
		public void UpdateTranslationJobItems(string translationJobId, string xmlRequiredCurrentMetadata, string xmlTranslationJobItemList)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
				// As in CreateTranslationJobItems, the item list is validated without ref and
				// handed unchanged to IshTranslationJobItems.
				Schema.Validate(SchemaId.ISHTranslationJobItems, "xmlTranslationJobItemList", xmlTranslationJobItemList);

				IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
				IshTranslationJobItems ishTranslationJobItems = new IshTranslationJobItems(xmlTranslationJobItemList);

				_translationJob.CheckSystemFields(ishRequiredCurrentFields);
				_translationJob.UpdateTranslationJobItems(translationJobId, ishRequiredCurrentFields, ishTranslationJobItems);
				return;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
				LogService.ErrorVariables("xmlTranslationJobItemList", xmlTranslationJobItemList);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Deletes translation job items for a specified translation job
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to retrieve our information we want to delete (in ArrayOfLong25 format);<c>Required</c></param>
		///<param name="xmlRequiredCurrentMetadata">Collection of the current metadata</param>
		public void DeleteTranslationJobItems(string translationJobId, string xmlRequiredCurrentMetadata)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
				IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
				
				// Only the required-current fields are checked, because the delete takes no item
				// data.
				_translationJob.CheckSystemFields(ishRequiredCurrentFields);
				_translationJob.DeleteTranslationJobItems(translationJobId, ishRequiredCurrentFields);
				return;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}
		
		///<summary>
		///Creates external translation jobs for a specified translation job
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to retrieve our information we want to delete (in ArrayOfLong25 format);<c>Required</c></param>
		///<param name="xmlRequiredCurrentMetadata">Collection of the current metadata</param>
		///<param name="xmlExternalTranslationJobList">External translation job data used to create the translation job (<xd:ref name="translationJobExternalJobList" type="simple">translationJobExternalJobList</xd:ref>; use empty string for externaljobs creation).</param>
		public void CreateExternalTranslationJobs(string translationJobId, string xmlRequiredCurrentMetadata, string xmlExternalTranslationJobList)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
				// The external job list is validated without ref, so IshTranslationJobExternalJobs
				// receives the caller's string as passed.
				Schema.Validate(SchemaId.ISHTranslationJobExternalJobs, "xmlExternalTranslationJobList", xmlExternalTranslationJobList);

				IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
				IshTranslationJobExternalJobs ishTranslationJobExternalJobs = new IshTranslationJobExternalJobs(xmlExternalTranslationJobList);

				_translationJob.CheckSystemFields(ishRequiredCurrentFields);
				_translationJob.CreateExternalTranslationJobs(translationJobId, ishRequiredCurrentFields, ishTranslationJobExternalJobs);
				return;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("xmlTranslationJobItemList", xmlExternalTranslationJobList);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Deletes external translation jobs for a specified translation job
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to retrieve our information we want to delete (in ArrayOfLong25 format);<c>Required</c></param>
		///<param name="xmlRequiredCurrentMetadata">Collection of the current metadata</param>
		public void DeleteExternalTranslationJobs(string translationJobId, string xmlRequiredCurrentMetadata)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
				IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);

				_translationJob.CheckSystemFields(ishRequiredCurrentFields);
				// The delete takes only the conformed ID and the checked required-current fields.
				_translationJob.DeleteExternalTranslationJobs(translationJobId, ishRequiredCurrentFields);
				return;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		///<summary>
		///Deletes a specified translation job.
		///</summary>
		///<param name="translationJobId">ID of the translation job we want to delete (in ArrayOfLong25 format);<c>Required</c></param>
		public void Delete(string translationJobId)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				// An ObjectIsNotReleasedException from the business delete is replaced by an
				// AdministratorRightRequiredException carrying it as the inner exception. Any
				// other exception passes through unchanged. The catch below then wraps either one
				// in an RalreRaException, so callers see the administrator-rights exception one
				// level down.
				ThrowOnException<ObjectIsNotReleasedException>(
					() => _translationJob.Delete(translationJobId),
					(innerException) => new AdministratorRightRequiredException(innerException)
					);
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("translationJobId", translationJobId);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}
		#endregion

		/// <summary>
		/// Updates the metadata of a specified translation job.
		/// </summary>
		/// <param name="translationJobId">ID of the translation job we want to update (in ArrayOfLong25 format);<c>Required</c></param>
		/// <param name="xmlMetadata">XML with translation job metadata (<xd:ref name="fieldList" type="simple">fieldList</xd:ref>)</param>
		/// <param name="xmlRequiredCurrentMetadata">XML with current metadata of the translation job which is used for concurrent (different user) modification protection (optimistic locking). (<xd:ref name="requiredCurrentFieldList" type="simple">requiredCurrentFieldList</xd:ref>)</param>
		public void SetMetadata(string translationJobId, string xmlMetadata, string xmlRequiredCurrentMetadata)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			LogService.TraceVariables("xmlMetadata", xmlMetadata);
			LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, false);
				// xmlRequiredCurrentMetadata is the optimistic-locking guard described in the
				// summary. It is validated and checked just like the new metadata, before
				// SetMetadata is called.
				Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
				IshFields ishFields = CreateIshFields(xmlMetadata);
				IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);

				// The new metadata is checked in Update mode and the required-current fields are
				// checked without a mode. Both checks must pass before SetMetadata runs.
				_translationJob.CheckSystemFields(ishFields, crudMode.Update);
				_translationJob.CheckSystemFields(ishRequiredCurrentFields);
				_translationJob.SetMetadata(translationJobId, ishFields, ishRequiredCurrentFields);
				return;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("translationJobId", translationJobId);
				LogService.ErrorVariables("xmlMetadata", xmlMetadata);
				LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		/// <summary>
		/// Retrieves the possible target translation job statuses (workflow above activity) of a specified workflow
		/// </summary>
		[System.Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
		public void GetPossibleTargetStatuses(string translationJobId, out string xmlLovValueList)
		{
			xmlLovValueList = GetPossibleTargetStatuses(translationJobId);
		}

		/// <summary>
		/// Retrieves the possible target translation job statuses (workflow above activity) of a specified workflow
		/// </summary>
		/// <param name="translationJobId">ID of the translation job class;<c>Required</c>.</param>
		/// <param name="xmlLovValueList">Retrieved information about possible workflow activities (XML: <xd:ref name="lovValueList" type="simple">lovValueList</xd:ref>).</param>
		public string GetPossibleTargetStatuses(string translationJobId)
		{
			TimerToken methodTime = LogService.MethodEnter(new string[] { "translationJobId" }, new object[] { translationJobId });
			InitializeMethod();

			try
			{
				translationJobId = StringStandard.ConformElementName("translationJobId", translationJobId, false);

				// ActivityFilter.Active restricts which target statuses come back.
				// ToString(true) selects the serialization whose output is then validated against
				// the LOV values schema.
				string xmlLovValueList = _translationJob.GetPossibleTargetStatuses(translationJobId, ActivityFilter.Active).ToString(true);

				// The output is validated before it is returned, so a caller gets an
				// RalreRaException rather than XML that fails the schema.
				Schema.Validate(SchemaId.ISHLovValues, "xmlLovValueList", xmlLovValueList);
				return xmlLovValueList;
			}
			catch (System.Exception ex)
			{
				LogService.ErrorException(ex);
				LogService.ErrorVariables("translationJobId", translationJobId);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(methodTime);
			}
		}

		/// <summary>
		/// Get parser for conforming names
		/// </summary>
		/// <returns></returns>
		protected override StringConformMode GetNameStringConformMode()
		{
			// No extra rule applies; names are only trimmed and checked for empty.
			return StringConformMode.None;
		}
	}
}
