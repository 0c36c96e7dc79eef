/*
 * Exposes annotation and reply operations as XML-in, XML-out calls and hands the work to the
 * business annotation component held in _annotation. Each public method runs in the same order: it
 * opens a timer token, traces its inputs and calls InitializeMethod. Inside a try it then conforms
 * identifiers, validates XML against a schema, builds field objects, checks system fields and
 * calls the business component. Read methods also validate the XML they return. Any failure inside
 * the try is logged with the inputs and rethrown wrapped in RalreRaException, and the finally
 * block closes the timer token.
 */
namespace Dalvovia.RalreRa.API25 {
    using System;
    using System.Collections.Generic;
    using Dalvovia.RalreRa.API.Interfaces.API25;
    using Dalvovia.RalreRa.API25.Base;
    using Dalvovia.RalreRa.Core.Identity.Interfaces;
    using Dalvovia.Utilities.Common;
    using Dalvovia.Utilities.Common.Exceptions;
	using Dalvovia.Utilities.Logging;
	using Dalvovia.Utilities.Logging.Tokens;
	using Dalvovia.RalreRa.BorderControl;
    using Dalvovia.RalreRa.BorderControl.Fields;
    using Dalvovia.RalreRa.BorderControl.Helpers;

    /// <summary>
    /// Every constructor ends in Initialize, so _annotation is set before any public method can
    /// run.
    /// </summary>
    public class Annotation : APIClass, IAnnotation25 {
		#region Instance resources
		/// <summary>
		/// Business component that every public method delegates to. It is assigned only through
		/// Initialize and is never replaced afterwards.
		/// </summary>
		private Business.Interfaces.IAnnotation _annotation;

		/// <summary>
		/// Chains to the bool constructor with call-context setup on, so it builds its own business
		/// Annotation.
		/// </summary>
		public Annotation() : this(initializeCallContext: true) { }
		/// <summary>
		/// Lets a caller supply the authorization and log services as well as the business
		/// component. A null component fails with RequiredParameterNotFoundException before
		/// Initialize runs, and that exception is not wrapped in RalreRaException.
		/// </summary>
		internal Annotation(Business.Interfaces.IAnnotation annotation, IAuthorizationService authorizationService, ILogService logService)
			: base(authorizationService, logService, false) {
			if (annotation == null) {
				throw new RequiredParameterNotFoundException("annotation", "An instance of the Annotation business component has null reference");
			}

			Initialize(annotation);
		}
		/// <summary>
		/// Same null check as the constructor above, but the base is built only from the
		/// call-context flag.
		/// </summary>
		internal Annotation(Business.Interfaces.IAnnotation annotation, bool initializeCallContext = true) : base(initializeCallContext) {
			if (annotation == null) {
				throw new RequiredParameterNotFoundException("annotation", "An instance of the Annotation business component has null reference");
			}

			Initialize(annotation);
		}
		/// <summary>
		/// Creates a fresh business Annotation instead of taking one from the caller.
		/// </summary>
		public Annotation(bool initializeCallContext) : base(initializeCallContext) {
			Initialize(new Dalvovia.RalreRa.Business.Annotation());
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Creates an annotation and returns the identifier string produced by the business
		/// component.
		/// </summary>
		public string Create(string xmlMetadata) {
			// The token returned here is the one the finally block passes to MethodExit, so the
			// exit is logged on success and on failure alike.
			TimerToken timerToken = LogService.MethodEnter("xmlMetadata", xmlMetadata);
			LogService.TraceVariables("xmlMetadata", xmlMetadata);

			// InitializeMethod runs before the try block, so a failure there escapes without being
			// logged or wrapped in RalreRaException.
			InitializeMethod();

			try {
				// The false argument sits where the other calls name allowEmptyXml, so empty
				// metadata is rejected here. Because the string is passed by ref, the value logged
				// in the catch block is the one left after validation.
				Schema.Validate(SchemaId.ISHAnnotationFields, "xmlMetadata", ref xmlMetadata, false);
				
                IshFields ishFields = CreateIshFields(xmlMetadata);
                // Create mode is passed so the system-field check applies its creation rules
                // before anything is stored.
                _annotation.CheckSystemFields(ishFields, Business.crudMode.Create);
                return _annotation.Create(ishFields);
			} catch (Exception ex) {
				// The exception is logged first, then the inputs, and only then wrapped. The
				// caller receives only the RalreRaException.
				LogService.ErrorException(null, ex);
				LogService.ErrorVariables("xmlMetadata", xmlMetadata);
				throw new RalreRaException(ex);
			} finally {
				LogService.MethodExit(timerToken);
			}
		}

		public string GetMetadata(string annotationId, string xmlRequestedMetadata) {
			// Only annotationId is recorded at entry. The requested-metadata XML appears only in
			// the trace and error logs.
			TimerToken timerToken = LogService.MethodEnter(new[] { "annotationId" }, new object[] { annotationId });
			LogService.TraceVariables("annotationId", annotationId);
			LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
			
			InitializeMethod();

			try {
				// The conformed identifier replaces the argument, so the business call and the
				// error log both see the conformed value.
				annotationId = StringStandard.ConformElementName("annotationId", annotationId, false);
				// Empty requested metadata is allowed here, unlike the metadata XML in Create.
				Schema.Validate(SchemaId.ISHAnnotationRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);

				IshRequestedFields requestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
				_annotation.CheckSystemFields(requestedFields);
				// The business result is serialized with the same requested fields that were used
				// to read it.
				string xmlObjectList = _annotation.GetMetadata(annotationId, requestedFields).ToString(requestedFields);
				// The response is checked against the object-list schema before it is returned, so
				// malformed output fails as an RalreRaException instead of reaching the caller.
				Schema.Validate(SchemaId.ISHObjectsAnnotation, "xmlObjectList", xmlObjectList);
				return xmlObjectList;
			} catch (Exception ex) {
				LogService.ErrorException(null, ex);
				LogService.ErrorVariables("annotationId", annotationId);
				LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
				throw new RalreRaException(ex);
			} finally {
				LogService.MethodExit(timerToken);
			}
		}

		/// <summary>
		/// Looks up several annotations by identifier, narrows them with an optional filter and
		/// returns one object-list XML string.
		/// </summary>
		public string RetrieveMetadata(IList<string> annotationIds, string xmlMetadataFilter, string xmlRequestedMetadata) {
			TimerToken timerToken = LogService.MethodEnter("annotationIds", annotationIds);
			LogService.TraceVariables("annotationIds", annotationIds);
			LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
			LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

			InitializeMethod();

			try {
				// The raw list is parsed and conformed into a UniqueStringList before any schema
				// work, so a malformed identifier fails before the XML is checked.
				UniqueStringList uniqueAnnotationIds = StringStandard.ConformElementName("annotationIds", StringParser.ParseStringList("annotationIds", annotationIds, false, true));

				// Here the positional true stands for allowEmptyXml, so both the filter and the
				// requested metadata may be empty.
				Schema.Validate(SchemaId.ISHAnnotationFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
				Schema.Validate(SchemaId.ISHAnnotationRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);

				IshFilterFields ishFilterFields = CreateIshFilterFields(xmlMetadataFilter);
				IshRequestedFields requestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
				// Both field sets pass the system-field check before the business retrieve runs.
				_annotation.CheckSystemFields(ishFilterFields);
				_annotation.CheckSystemFields(requestedFields);
				string xmlObjectList = _annotation.RetrieveMetadata(uniqueAnnotationIds, ishFilterFields, requestedFields).ToString(requestedFields);
				Schema.Validate(SchemaId.ISHObjectsAnnotation, "xmlObjectList", xmlObjectList);
				return xmlObjectList;
			} catch (Exception ex) {
				LogService.ErrorException(null, ex);
				LogService.ErrorVariables("annotationIds", annotationIds);
				LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
				LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
				throw new RalreRaException(ex);
			} finally {
				LogService.MethodExit(timerToken);
			}
		}

		/// <summary>
		/// Deletes one annotation and returns nothing. Failures reach the caller only as
		/// RalreRaException.
		/// </summary>
		public void Delete(string annotationId) {
			TimerToken timerToken = LogService.MethodEnter("annotationId", annotationId);
			LogService.TraceVariables("annotationId", annotationId);

			InitializeMethod();

			try {
				annotationId = StringStandard.ConformElementName("annotationId", annotationId, false);
				// InvalidUserForActionException becomes a read-only error that names the
				// annotation and its conformed id. UpdateViolatedWorkflowException becomes
				// AdministratorRightRequiredException.
				ThrowOnException<UpdateViolatedWorkflowException>(() => 
					ThrowOnException<InvalidUserForActionException>(() => _annotation.Delete(annotationId), innerException => CreateObjectIsReadOnlyException(innerException, "annotation", annotationId, "ISHAnnotation")),
					innerException => new AdministratorRightRequiredException(innerException));
			} catch (Exception ex) {
				LogService.ErrorException(null, ex);
				LogService.ErrorVariables("annotationId", annotationId);
				throw new RalreRaException(ex);
			} finally {
				LogService.MethodExit(timerToken);
			}
		}
		public string Find(string xmlMetadataFilter, string xmlRequestedMetadata) {
			// Takes no identifier, so nothing is passed at entry. Both XML inputs are only traced.
			TimerToken timerToken = LogService.MethodEnter();
			LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
			LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
			
			InitializeMethod();

			try {
				// Both the filter and the requested metadata may be empty, so the search can run
				// without any filter XML.
				Schema.Validate(SchemaId.ISHAnnotationFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, allowEmptyXml: true);
				Schema.Validate(SchemaId.ISHAnnotationRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);
				IshFilterFields ishFilterFields = CreateIshFilterFields(xmlMetadataFilter);
				IshRequestedFields requestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
				_annotation.CheckSystemFields(ishFilterFields);
				_annotation.CheckSystemFields(requestedFields);
				string xmlObjectList = _annotation.Find(ishFilterFields, requestedFields).ToString(requestedFields);
				Schema.Validate(SchemaId.ISHObjectsAnnotation, "xmlObjectList", xmlObjectList);
				return xmlObjectList;
			} catch (Exception ex) {
				LogService.ErrorException(null, ex);
				LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
				LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
				throw new RalreRaException(ex);
			} finally {
				LogService.MethodExit(timerToken);
			}
		}
		/// <summary>
		/// Updates an annotation's fields. New metadata must not be empty, but the required-current
		/// metadata may be empty.
		/// </summary>
		public void Update(string annotationId, string xmlMetadata, string xmlRequiredCurrentMetadata) {
			TimerToken timerToken = LogService.MethodEnter("annotationId", annotationId);
			LogService.TraceVariables("annotationId", annotationId);
			LogService.TraceVariables("xmlMetadata", xmlMetadata);
			LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
			InitializeMethod();

			try {
				annotationId = StringStandard.ConformElementName("annotationId", annotationId, false);
				Schema.Validate(SchemaId.ISHAnnotationFields, "xmlMetadata", ref xmlMetadata, false);
				Schema.Validate(SchemaId.ISHAnnotationFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, allowEmptyXml: true);
				
                IshFields ishFields = CreateIshFields(xmlMetadata);
				// These are the current field values the update is conditioned on, passed to the
				// business call next to the new fields.
				IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                // Update mode is used here, whereas Create and CreateReply check their fields in
                // Create mode.
                _annotation.CheckSystemFields(ishFields, Business.crudMode.Update);
                _annotation.CheckSystemFields(ishRequiredCurrentFields);
                // Two nested translations of business errors: the inner call turns
                // InvalidUserForActionException into a read-only error for the ISHAnnotation
                // object, and the outer call turns UpdateViolatedWorkflowException into
                // AdministratorRightRequiredException. The outer catch then wraps either result in
                // RalreRaException.
                ThrowOnException<UpdateViolatedWorkflowException>(() => 
					ThrowOnException<InvalidUserForActionException>(() => _annotation.Update(annotationId, ishFields, ishRequiredCurrentFields), innerException => CreateObjectIsReadOnlyException(innerException, "annotation", annotationId, "ISHAnnotation")),
					innerException => new AdministratorRightRequiredException(innerException));
			} catch (Exception ex) {
				LogService.ErrorException(null, ex);
				LogService.ErrorVariables("annotationId", annotationId);
				LogService.ErrorVariables("xmlMetadata", xmlMetadata);
				LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
				throw new RalreRaException(ex);
			} finally {
				LogService.MethodExit(timerToken);
			}
		}
		/// <summary>
		/// Adds a reply to an annotation and returns the reply reference as a long.
		/// </summary>
		public long CreateReply(string annotationId, string xmlMetadata) {
			TimerToken timerToken = LogService.MethodEnter("annotationId", annotationId);
			LogService.TraceVariables("annotationId", annotationId);
			LogService.TraceVariables("xmlMetadata", xmlMetadata);
			
			InitializeMethod();

			try {
				annotationId = StringStandard.ConformElementName("annotationId", annotationId, false);
				Schema.Validate(SchemaId.ISHAnnotationFields, "xmlMetadata", ref xmlMetadata, false);
				IshFields ishFields = CreateIshFields(xmlMetadata);
                // Reply fields are checked in Create mode, the same as a new annotation.
                _annotation.CheckSystemFields(ishFields, Business.crudMode.Create);
                // This overload returns the delegate's long result. Only
                // UpdateViolatedWorkflowException is translated; InvalidUserForActionException is
                // wrapped only by the outer catch.
                return ThrowOnException<UpdateViolatedWorkflowException, long>(() => _annotation.CreateReply(annotationId, ishFields), innerException => new AdministratorRightRequiredException(innerException));
			} catch (Exception ex) {
				LogService.ErrorException(null, ex);
				LogService.ErrorVariables("annotationId", annotationId);
				LogService.ErrorVariables("xmlMetadata", xmlMetadata);
				throw new RalreRaException(ex);
			} finally {
				LogService.MethodExit(timerToken);
			}
		}
		/// <summary>
		/// Deletes a reply chosen by its numeric reference, not by annotation id.
		/// </summary>
		public void DeleteReply(long replyRef) {
			TimerToken timerToken = LogService.MethodEnter("replyRef", replyRef);
			LogService.TraceVariables("replyRef", replyRef);

			InitializeMethod();

			try {
				// The conformed reference replaces the argument. Its string form is the id named
				// in the read-only error below.
				replyRef = NumericStandard.ConformCardId("replyRef", replyRef);
				// Same nested translation as Delete, but the read-only error names a reply while
				// still pointing at the ISHAnnotation object.
				ThrowOnException<UpdateViolatedWorkflowException>(() => 
					ThrowOnException<InvalidUserForActionException>(() => _annotation.DeleteReply(replyRef), innerException => CreateObjectIsReadOnlyException(innerException, "reply", replyRef.ToString(), "ISHAnnotation")),
					innerException => new AdministratorRightRequiredException(innerException));
			}
			catch (Exception ex)
			{
				LogService.ErrorException(null, ex);
				LogService.ErrorVariables("replyRef", replyRef);
				throw new RalreRaException(ex);
			}
			finally
			{
				LogService.MethodExit(timerToken);
			}
		}
		/// <summary>
		/// Reply counterpart of Update, with the same schema rules: metadata is required and
		/// required-current metadata may be empty.
		/// </summary>
		public void UpdateReply(long replyRef, string xmlMetadata, string xmlRequiredCurrentMetadata) {
			TimerToken timerToken = LogService.MethodEnter("replyRef", replyRef);
			LogService.TraceVariables("replyRef", replyRef);
			LogService.TraceVariables("xmlMetadata", xmlMetadata);
			LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

			InitializeMethod();

			try {
				// The reference is conformed before any XML is validated, so a bad reference fails
				// first.
				replyRef = NumericStandard.ConformCardId("replyRef", replyRef);
				Schema.Validate(SchemaId.ISHAnnotationFields, "xmlMetadata", ref xmlMetadata, false);
				Schema.Validate(SchemaId.ISHAnnotationFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, allowEmptyXml: true);
				
                IshFields ishFields = CreateIshFields(xmlMetadata);
				IshRequiredCurrentFields ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                // New reply fields are checked in Update mode, and the conditions are checked
                // separately on the next line.
                _annotation.CheckSystemFields(ishFields, Business.crudMode.Update);
                _annotation.CheckSystemFields(ishRequiredCurrentFields);
                // Translates errors the same way as DeleteReply, so a read-only failure names the
                // reply by its conformed reference.
                ThrowOnException<UpdateViolatedWorkflowException>(() => 
					ThrowOnException<InvalidUserForActionException>(() => _annotation.UpdateReply(replyRef, ishFields, ishRequiredCurrentFields), innerException => CreateObjectIsReadOnlyException(innerException, "reply", replyRef.ToString(), "ISHAnnotation")),
					innerException => new AdministratorRightRequiredException(innerException));
			} catch (Exception ex) {
				LogService.ErrorException(null, ex);
				LogService.ErrorVariables("replyRef", replyRef);
				LogService.ErrorVariables("xmlMetadata", xmlMetadata);
				LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
				throw new RalreRaException(ex);
			} finally {
				LogService.MethodExit(timerToken);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Names are conformed with no extra rule for this class; only trimming and the empty check apply.
		/// </summary>
		protected override StringConformMode GetNameStringConformMode() {
			return StringConformMode.None;
		}
		/// <summary>
		/// Stores the business component that each public method delegates to. Every constructor
		/// reaches this method.
		/// </summary>
		private void Initialize(Business.Interfaces.IAnnotation annotation) {
			try {
				_annotation = annotation;
			} catch (Exception ex) {
				LogService.ErrorException(null, ex);
				throw new RalreRaException(ex);
			}
		}
        #endregion
    }
}
