/*
 * Check-in, check-out, content retrieval and metadata retrieval for document objects, which are
 * addressed by lngRef, by logical id with version, language and resolution, or by revision id.
 * Most public methods follow the same pattern. They start a timer token and set a block timestamp,
 * resolve the ComponentObject with its information set, and reject read-only objects. They then
 * hand the work to an Update or CheckOut overload. Errors are logged and rethrown, and the finally
 * block resets the timestamp and closes the log entry. The metadata methods build a
 * ComponentInformationSet, either through DocumentObjectSelectorService or through
 * RetrieveComponents, and convert it into IshDataObjects or IshObjects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Interfaces;

namespace Dalvovia.RalreRa.Business {
	public partial class DocumentObject:BusinessClass, IDocumentObject {
		#region +++ CheckIn +++
		/// <summary>
		/// Check-in from a byte array, addressed by lngRef. The component and its information set
		/// are resolved once here, and the same pair is passed to Update, so Update receives
		/// exactly the object that passed the read-only check.
		/// </summary>
		public void CheckIn(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, byte[] data, bool keepCheckedOut = false) {
			TimerToken timerToken = LogService.MethodEnter(true);
			// The token returned by Set is kept so that the finally block can pass the same value
			// back to Reset on every exit path, including when an exception is thrown.
			string blockTimeStamp = BlockTimeStampHelper.Set();
			try {
				ComponentObject componentObject = ComponentObject.Get(lngRef, GetCardTypes(true), out var informationSet);
				// The read-only validation runs before any field is added, so a read-only object
				// fails before the caller's ishFields collection is changed.
				ValidateDenyReadOnlyValidationRule(componentObject);
				if (!keepCheckedOut) {
					// Unless keepCheckedOut is true, logical CHECKED-OUT and FISHCHECKEDOUTBY
					// fields, built from the field name alone, are appended and written by Update
					// along with the caller's fields. The append changes the caller's ishFields
					// instance, so reusing that instance carries these fields into later calls.
					ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("CHECKED-OUT"), ISHLevel.Logical));
					ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("FISHCHECKEDOUTBY"), ISHLevel.Logical));
				}
				Update(informationSet, componentObject, ishFields, ishRequiredCurrentFields, edtId, data, CurrentAction.CheckIn);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				// A bare throw rethrows the original exception with its stack trace after it has
				// been logged.
				throw;
			} finally {
				BlockTimeStampHelper.Reset(blockTimeStamp);
				LogService.MethodExit(timerToken);
			}
		}

		/// <summary>
		/// Check-in from a stream, returning the string that Update produces. Unlike the byte array
		/// and file path overloads, this overload does not resolve the component or run the
		/// read-only validation itself. It passes lngRef straight to the lngRef-based Update
		/// overload.
		/// </summary>
		public string CheckIn(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, System.IO.Stream data, bool keepCheckedOut = false) {
			TimerToken timerToken = LogService.MethodEnter(true);
			string blockTimeStamp = BlockTimeStampHelper.Set();
			try {
				if (!keepCheckedOut) {
					ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("CHECKED-OUT"), ISHLevel.Logical));
					ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("FISHCHECKEDOUTBY"), ISHLevel.Logical));
				}
				return Update(lngRef, ishFields, ishRequiredCurrentFields, edtId, data, CurrentAction.CheckIn);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				BlockTimeStampHelper.Reset(blockTimeStamp);
				LogService.MethodExit(timerToken);
			}
		}

		/// <summary>
		/// Same sequence as the byte array overload, except that the content is handed to Update as
		/// a file path.
		/// </summary>
		public void CheckIn(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, string filePath, bool keepCheckedOut = false) {
			TimerToken timerToken = LogService.MethodEnter(true);
			string blockTimeStamp = BlockTimeStampHelper.Set();
			try {
				ComponentObject componentObject = ComponentObject.Get(lngRef, GetCardTypes(true), out var informationSet);
				ValidateDenyReadOnlyValidationRule(componentObject);
				if (!keepCheckedOut) {
					ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("CHECKED-OUT"), ISHLevel.Logical));
					ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("FISHCHECKEDOUTBY"), ISHLevel.Logical));
				}
				Update(informationSet, componentObject, ishFields, ishRequiredCurrentFields, edtId, filePath, CurrentAction.CheckIn);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				BlockTimeStampHelper.Reset(blockTimeStamp);
				LogService.MethodExit(timerToken);
			}
		}

		/// <summary>
		/// Check-in addressed by logical id, version, language and resolution. There is no
		/// keepCheckedOut option here, so the checked-out fields are always appended. The read-only
		/// validation used by the other overloads is not called here.
		/// </summary>
		public void CheckIn(string logicalId, IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, byte[] data) {
			TimerToken timerToken = LogService.MethodEnter(true);
			string blockTimeStamp = BlockTimeStampHelper.Set();
			try {
				// ishVersion is passed by ref, so if GetComponentObject changes it, the new value
				// is used locally. The method's own parameter is not ref, so the caller does not
				// see that change.
				ComponentObject componentObject = GetComponentObject(logicalId, GetCardTypes(true), ref ishVersion, language, resolution, true, out var informationSet);
				// When the caller supplies a logical DOC-LANGUAGE field, its value is parsed
				// against the component's language as a multi-value list and must contain the
				// target language's Id. For example, checking in the language with Id en while the
				// field lists only de and fr throws ReplaceAllLanguagesNotAllowedException before
				// anything is written.
				if (ishFields.TryGetValue("DOC-LANGUAGE", ISHLevel.Logical, out IshField ishField) && 
					!((MultiLOVFieldValue)GetFieldValue(ishField, componentObject.Language, null)).Value.ContainsKey(language.Id)) {
					throw new ReplaceAllLanguagesNotAllowedException(language.Value, ishField.Value);
				}
				ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("CHECKED-OUT"), ISHLevel.Logical));
				ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("FISHCHECKEDOUTBY"), ISHLevel.Logical));
				Update(informationSet, componentObject, ishFields, ishRequiredCurrentFields, edtId, data, CurrentAction.CheckIn);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				BlockTimeStampHelper.Reset(blockTimeStamp);
				LogService.MethodExit(timerToken);
			}
		}
		#endregion
		#region +++ CheckOut +++
		/// <summary>
		/// Check-out by lngRef. The object is resolved and checked for read-only before being
		/// passed to the information-set CheckOut overload, which builds IshObjects for the
		/// requested metadata fields.
		/// </summary>
		public IshObjects CheckOut(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields, IshRequestedFields ishFieldsRequestedMetadata) {
			TimerToken timerToken = LogService.MethodEnter(true);
			string blockTimeStamp = BlockTimeStampHelper.Set();
			try {
				ComponentObject componentObject = ComponentObject.Get(lngRef, GetCardTypes(true), out var informationSet);
				ValidateDenyReadOnlyValidationRule(componentObject);
				return CheckOut(informationSet, componentObject, ishRequiredCurrentFields, ishFieldsRequestedMetadata);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				BlockTimeStampHelper.Reset(blockTimeStamp);
				LogService.MethodExit(timerToken);
			}
		}

		/// <summary>
		/// Check-out by card id that returns the string from CheckOutComponentObject instead of
		/// IshObjects. The id is resolved with the same ComponentObject.Get call that the lngRef
		/// overloads use.
		/// </summary>
		public string CheckOut(long languageCardId, IshRequiredCurrentFields ishRequiredCurrentFields) {
			TimerToken timerToken = LogService.MethodEnter(true);
			string blockTimeStamp = BlockTimeStampHelper.Set();
			try {
				ComponentObject componentObject = ComponentObject.Get(languageCardId, GetCardTypes(true), out var informationSet);
				ValidateDenyReadOnlyValidationRule(componentObject);
				return CheckOutComponentObject(informationSet, componentObject, ishRequiredCurrentFields);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				BlockTimeStampHelper.Reset(blockTimeStamp);
				LogService.MethodExit(timerToken);
			}
		}

		/// <summary>
		/// Check-out addressed by logical id. Because ishVersion is a ref parameter here, any
		/// version that GetComponentObject resolves is written back to the caller.
		/// </summary>
		public IshObjects CheckOut(string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshRequiredCurrentFields ishRequiredCurrentFields, IshRequestedFields ishFieldsRequestedMetadata) {
			TimerToken timerToken = LogService.MethodEnter(true);
			string blockTimeStamp = BlockTimeStampHelper.Set();
			try {
				ComponentObject componentObject = GetComponentObject(logicalId, GetCardTypes(true), ref ishVersion, language, resolution, true, out var informationSet);
				ValidateDenyReadOnlyValidationRule(componentObject);
				return CheckOut(informationSet, componentObject, ishRequiredCurrentFields, ishFieldsRequestedMetadata);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				BlockTimeStampHelper.Reset(blockTimeStamp);
				LogService.MethodExit(timerToken);
			}
		}
		#endregion

		#region +++ GetDataObjectInfo +++
		/// <summary>
		/// Fastest call to get subset of metadata: id, logicalId, version, language and resolution for a given iShLngRef.
		/// </summary>
		/// <param name="lngRef">lngRef is the logical iShObject versioned primary key in the system.</param>
		/// <returns>IshDataObjects for iShLngRef: id, logicalId, version, language and resolution</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Nothing we can do is grabbing information set from database.")]
		public IshDataObjects GetDataObjectInfoByIshLngRef(long lngRef) {
			// Looks up a single lngRef through the version-level selector and builds an
			// information set. MethodEnter is called without a timer token here, so the matching
			// MethodExit in finally takes no token either.
			try {
				LogService.MethodEnter(false);
				RevisionObjectFilterResultSet filterResultSet;
				new DocumentObjectSelectorService(ISHLevel.Version).Filter(out filterResultSet, new UniqueLongList(lngRef), ISHLevel.Logical, DocumentRelations.None);
				ComponentInformationSet informationSet = InformationSetFactory.GenerateComponentInformationSet(filterResultSet);
				ComponentRevisionObject language;
				// Only the presence of the lngRef in ComponentRevisionObjects is checked. The
				// object that is found is not used further, but if it is missing an
				// ObjectNotFoundException is raised instead of returning an empty result.
				if (!informationSet.ComponentRevisionObjects.TryGetValue(lngRef, out language))
					throw new ObjectNotFoundException("language object", String.Empty, "c", IshConverter.ToString(lngRef));
				// Unlike RetrieveDataObjectInfoByIshLngRefs, this method does not call
				// FillEDTInformation before building the result.
				return new IshDataObjects(informationSet);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				LogService.MethodExit();
			}
		}

		/// <summary>
		/// Resolves a single revision by its id and wraps its Revision in an IshDataObject.
		/// </summary>
		public IshDataObject GetDataObjectInfoByRevisionId(string revisionId) {
			try {
				LogService.MethodEnter(false);
				ComponentRevisionObject revObj = ComponentRevisionObject.Get(revisionId);
				return new IshDataObject(revObj.Revision);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				LogService.MethodExit();
			}
		}

		/// <summary>
		/// Fastest call to get subset of metadata: id, logicalId, version, language and resolution for a given list of iShLngRef.
		/// </summary>
		/// <param name="lngRefs">list of lngRef, is the logical iShObject versioned primary key in the system.</param>
		/// <returns>IshDataObjects for the list iShLngRef: id, logicalId, version, language and resolution</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Nothing we can do is grabbing information set from database.")]
		public IshDataObjects RetrieveDataObjectInfoByIshLngRefs(UniqueLongList lngRefs) {
			// lngRefs.Count is read for logging before the try block, so an exception at this
			// point is not logged by the catch below.
			TimerToken timerToken = LogService.MethodEnter("lngRefs", lngRefs.Count, true);
			try {
				RevisionObjectFilterResultSet filterResultSet;
				// The filter runs over the whole list in one call. There is no per-id presence
				// check here, unlike the single-lngRef method, so the result holds whatever the
				// filter returns.
				new DocumentObjectSelectorService(ISHLevel.Version).Filter(out filterResultSet, lngRefs, ISHLevel.Logical, DocumentRelations.None);
				ComponentInformationSet informationSet = InformationSetFactory.GenerateComponentInformationSet(filterResultSet);
				// EDT information is loaded into the set before it is converted, so the returned
				// IshDataObjects are built from a set that includes it.
				informationSet.FillEDTInformation();
				return new IshDataObjects(informationSet);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				LogService.MethodExit(timerToken);
			}
		}
		#endregion

		#region +++ GetEdt +++
		/// <summary>
		/// Get the language object content on the basis of lngRef to the stream provided
		/// </summary>
		/// <param name="lngRef">Primary key of the object.</param>
		/// <param name="stream"></param> A reference to the stream to which the content will be written. IshStream.Position is updated
		public void GetDataObjectByIshLngRef(long lngRef, System.IO.Stream stream) {
			// There is no logging or try block. AppendContentToStream writes the revision content
			// into the caller's stream, which is left open for the caller.
			ComponentRevisionObject componentRevisionObject = ComponentRevisionObject.Get(lngRef);
			componentRevisionObject.Revision.AppendContentToStream(stream);
		}

		public void GetDataObjectByRevisionId(string revisionId, System.IO.Stream stream) {
			ComponentRevisionObject componentRevisionObject = ComponentRevisionObject.Get(revisionId);
			componentRevisionObject.Revision.AppendContentToStream(stream);
		}

		/// <summary>
		/// Same as the previous overload, but the given encoding is passed on to
		/// AppendContentToStream.
		/// </summary>
		public void GetDataObjectByRevisionId(string revisionId, System.IO.Stream stream, System.Text.Encoding encoding) {
			ComponentRevisionObject componentRevisionObject = ComponentRevisionObject.Get(revisionId);
			componentRevisionObject.Revision.AppendContentToStream(stream, encoding);
		}

		/// <summary>
		/// Writes the content and also reports its EDT details. isEdtXml compares the EDT element
		/// to EDTXML ignoring case, so an element of edtxml also yields true. mimeType comes from
		/// the EDT and ishType from the component.
		/// </summary>
		public void AppendDataObjectByRevisionId(string revisionId, System.IO.Stream stream, out bool isEdtXml, out string mimeType, out ISHType ishType) {
			ComponentRevisionObject component = ComponentRevisionObject.Get(revisionId);
			Revision modelledObject = component.Revision;
			isEdtXml = String.Equals(modelledObject.EDT.Element, "EDTXML", StringComparison.OrdinalIgnoreCase);
			ishType = component.IshType;
			mimeType = modelledObject.EDT.MimeType;
			modelledObject.AppendContentToStream(stream);
		}
		/// <summary>
		/// Get the language object content on the basis of ISHLngRef to the stream provided
		/// </summary>
		/// <param name="lngRef">Primary key of the object.</param>
		/// <returns>IshStreamObject with content</returns>
		public IshDataStreamObject GetDataObjectByLngRef(long lngRef) {
			// On failure, the lngRef is logged as a variable in addition to the exception.
			try {
				LogService.MethodEnter(false);
				ComponentRevisionObject componentRevisionObject = ComponentRevisionObject.Get(lngRef);
				return new IshDataStreamObject(componentRevisionObject.Revision);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				LogService.ErrorVariables("lngRef", lngRef);
				throw;
			} finally {
				LogService.MethodExit();
			}
		}

		/// <summary>
		/// Same as the lngRef variant, but the object is resolved by revision id and the revision
		/// id is logged on failure.
		/// </summary>
		public IshDataStreamObject GetDataObjectByRevisionId(string revisionId) {
			try {
				LogService.MethodEnter(false);
				ComponentRevisionObject componentRevisionObject = ComponentRevisionObject.Get(revisionId);
				return new IshDataStreamObject(componentRevisionObject.Revision);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				LogService.ErrorVariables("revisionId", revisionId);
				throw;
			} finally {
				LogService.MethodExit();
			}
		}
		#endregion

		#region +++ RetrieveMetadata +++
		/// <summary>
		/// Retrieve the metadata based on an external list of logicalid's
		/// More or less wrapper around RetrieveComponents, includes building the IshObjects based upon the IshFieldsRequestedMetadata.
		/// </summary>
		/// <param name="logicalIdList"></param>
		/// <param name="statusFilter">A group of all status types</param>
		/// <param name="ishFieldsMetadataFilter">Visibility is not allowed in this parameter, only user-metadata/Doc metadata fields</param>
		/// <param name="ishFieldsRequestedMetadata">Visibility can be specified to produce more manageable network streams given the amount of objects.</param>
		/// <param name="includeActions">When reading larger amount of metadata, the server can be stalled by the time it takes to calculate the actions. Default false to avoid huge server impact. But some scenarios needs this, for example, CheckInPlanning.</param>
		/// <returns></returns>
		public IshObjects RetrieveMetadata(UniqueStringList logicalIdList, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions) {
			try {
				LogService.MethodEnter(false);
				// Delegates with an empty IshType filter list, and passes no parent folder.
				return RetrieveMetadata(new UniqueList<IshType>(), logicalIdList, statusFilter, ishFieldsMetadataFilter, ishFieldsRequestedMetadata, includeActions);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				LogService.MethodExit();
			}
		}

		public IshObjects RetrieveMetadata(UniqueList<IshType> ishTypeFilter, UniqueStringList logicalIdList, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder = null) {
			try {
				LogService.MethodEnter(false);
				// The status condition is added to the caller's ishFieldsMetadataFilter, so
				// reusing the same filter object across calls accumulates status fields.
				// StatusFilter.NoStatusFilter adds nothing.
				if (statusFilter != StatusFilter.NoStatusFilter) {
					ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
				}
				// The requested level is calculated from both the requested fields and the filter
				// after the status field has been added, so the status condition is included in
				// the calculation.
				ISHLevel requestedClientLevel = RequestedLevelFactory.Calculate(ishFieldsRequestedMetadata, ishFieldsMetadataFilter);
				ComponentInformationSet informationSet = RetrieveComponents(ishTypeFilter, logicalIdList, requestedClientLevel, ishFieldsMetadataFilter);
				// GetMetadata builds the IshObjects from the retrieved set. Actions are computed
				// only when includeActions is true, and ishParentFolder is passed along unchanged.
				return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				LogService.MethodExit();
			}
		}

		/// <summary>
		/// Goes through the overload below, which adds an empty IshType filter before reaching the
		/// full overload.
		/// </summary>
		public IshObjects RetrieveMetadataByIshLngRefs(UniqueLongList lngRefs, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder = null) {
			// StatusFilter.NoStatusFilter together with an empty IshFilterFields means no status or field
			// condition is added before retrieval.
			return RetrieveMetadataByIshLngRefs(lngRefs, StatusFilter.NoStatusFilter, new IshFilterFields(), ishFieldsRequestedMetadata, includeActions, ishParentFolder);
		}

		/// <summary>
		/// Builds the information set directly from the ComponentObject of each report item,
		/// without a selector query or any status or field filtering. An empty list produces an
		/// empty set, which is then passed to GetMetadata.
		/// </summary>
		public IshObjects RetrieveMetadataByBaselineReportLanguageItems(List<BaselineReportLanguageItem> reportItems, IshRequestedFields ishFieldsRequestedMetadata) {
			TimerToken timerToken = LogService.MethodEnter("reportItems", reportItems.Count, true);
			try {
				ComponentInformationSet informationSet = new ComponentInformationSet();
				foreach (BaselineReportLanguageItem reportLanguageItem in reportItems) {
					informationSet.Add(reportLanguageItem.ComponentObject);
				}
				return GetMetadata(informationSet, ishFieldsRequestedMetadata);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				LogService.MethodExit(timerToken);
			}
		}

		/// <summary>
		/// Adds an empty IshType filter list and forwards every other argument unchanged.
		/// </summary>
		public IshObjects RetrieveMetadataByIshLngRefs(UniqueLongList lngRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null) {
			return RetrieveMetadataByIshLngRefs(new UniqueList<IshType>(), lngRefs, statusFilter, ishFieldsMetadataFilter, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
		}

		public IshObjects RetrieveMetadataByIshLngRefs(UniqueList<IshType> ishTypeFilter, UniqueLongList lngRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder) {
			TimerToken timerToken = LogService.MethodEnter("lngRefs", lngRefs.Count, true);
			try {
				// The status condition is appended to the caller's ishFieldsMetadataFilter, so a
				// filter object reused across calls accumulates status fields.
				if (statusFilter != StatusFilter.NoStatusFilter) {
					ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
				}
				// The conversion to FilterFieldValues runs after the status field has been added,
				// so the status condition is part of the filter used by
				// RetrieveComponentsByIshLngRefs. No requested-level calculation happens on this
				// path.
				FilterFieldValues fieldvalueFilter = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
				ComponentInformationSet informationSet = RetrieveComponentsByIshLngRefs(ishTypeFilter, lngRefs, fieldvalueFilter);
				return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
			} catch (Exception exception) {
				LogService.ErrorException(null, exception);
				throw;
			} finally {
				LogService.MethodExit(timerToken);
			}
		}
		#endregion
	}
}
