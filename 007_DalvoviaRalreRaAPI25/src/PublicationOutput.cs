/*
 * Exposes publication-output operations to API clients by turning string, number, list and XML
 * arguments into typed values and handing them to one business-layer PublicationOutput instance
 * built in the constructor. The working methods share one shape: open a timed log scope, trace the
 * XML inputs, call InitializeMethod, conform or parse each argument, schema-validate incoming XML
 * and build field collections from it, check those fields, delegate to the business object and,
 * where XML comes back, validate it against the matching output schema before returning it. Any
 * exception inside that body is logged and rethrown wrapped, and the timer scope is closed in
 * finally. Obsolete out-parameter overloads only forward to the returning overloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;
using core=Dalvovia.RalreRa.Core;
using ISHLevel = Dalvovia.RalreRa.Configuration.ISHLevel;

namespace Dalvovia.RalreRa.API25
{
    /// <inheritdoc cref="IPublicationOutput25"/>
    public class PublicationOutput : APIClass, IPublicationOutput25
    {
        #region variables
        /// <summary>
        /// Business-layer object that does the real work for every call on this instance; it is
        /// created once per instance in the constructor and is readonly, so all methods share the
        /// same one.
        /// </summary>
        private readonly global::Dalvovia.RalreRa.Business.PublicationOutput _publicationOutput;
        #endregion

        #region ISHException
        /// <summary>
        /// Constructor which sets authentication for current thread and if valid sets up a security profile
        /// </summary>
        [Obsolete("Use the constructor without AuthenticationContext")]
        public PublicationOutput(ref string authenticationContext) : base(false)
        {
            // The authentication string is passed by ref, so the caller's variable may be updated.
            // The call context is set up here because base(false) tells the base class not to do
            // it. This step sits outside the try below, so its failures reach the caller
            // unwrapped.
            Contract.InitializeCallContext(
                Contract.InitializeFromAuthenticationContext(ref authenticationContext)
            );
            // Only the creation of the business object is guarded, so a failure while building it
            // surfaces as the same wrapped exception type the methods throw.
            try
            {
                _publicationOutput = new
                    global::Dalvovia.RalreRa.Business.PublicationOutput();

            }
            catch (Exception ex)
            {
                // The exception is logged before wrapping so the original stack and message stay
                // in the log even though callers only see the wrapper.
                LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            }
        }

        /// <summary>
        /// Parameterless form asks the base class to set up the call context itself, then builds
        /// the business object through the bool constructor.
        /// </summary>
        public PublicationOutput() : this(true)
        {}

        /// <summary>
        /// The flag only decides whether the base class initializes the call context; the business
        /// object is created in both cases.
        /// </summary>
        public PublicationOutput(bool initializeCallContext) : base(initializeCallContext)
        {
            try
            {
                _publicationOutput = new
                    global::Dalvovia.RalreRa.Business.PublicationOutput();

            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            }
        }
        #endregion

        /// <inheritdoc cref="IPublicationOutput25.SetMetadata(System.Int64,System.String,System.String)"/>
        public void SetMetadata(long lngRef, string xmlMetadata, string xmlRequiredCurrentMetadata)
        {
            // MethodEnter records the plain arguments and returns a token that MethodExit in
            // finally uses to close the timed scope. The XML arguments are left out here and
            // traced separately below.
            var timerToken = LogService.MethodEnter(new[] { "lngRef" },
                                 new object[] { lngRef }
                                 );
            // XML inputs go to trace output only, so large metadata does not appear in the entry
            // log line.
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
            // Runs ahead of the try block, so anything it throws reaches the caller as thrown,
            // without the logging and wrapping below.
            InitializeMethod();
            try
            {
                // The conformed id is what the business call uses; the raw lngRef is still used
                // for the exception text and error logging.
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                // Validation takes the XML by ref, so whatever string the validator leaves in
                // xmlMetadata is what CreateIshFields parses next. Empty XML is accepted, giving
                // an empty field set.
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, allowEmptyXml: true);
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, allowEmptyXml: true);
                // The two XML inputs play different roles: the first holds the values to write,
                // the second the values the object must currently have for the write to go ahead.
                var ishFields = CreateIshFields(xmlMetadata);
                var ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);

                // The values to write are checked in Update mode, while the required-current
                // fields are checked without a mode because they are only compared, not written.
                _publicationOutput.CheckSystemFields(ishFields, crudMode.Update);
                _publicationOutput.CheckSystemFields(ishRequiredCurrentFields);
                // The business call runs inside ThrowOnException so that an
                // InvalidUserForActionException it raises is replaced by the
                // ObjectNotProcessedException the factory builds, carrying the reference as text;
                // the outer catch then wraps that in turn.
                ThrowOnException<InvalidUserForActionException>(
                    () => _publicationOutput.SetMetadata(lngCardId, ishFields, ishRequiredCurrentFields),
                    innerException => new ObjectNotProcessedException(innerException, lngRef.ToString())
                );
            }
            catch (Exception ex)
            {
                // Every failure is logged with all inputs and rethrown as RalreRaException, so
                // clients always receive one exception type.
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                LogService.ErrorVariables(nameof(xmlMetadata), xmlMetadata);
                LogService.ErrorVariables(nameof(xmlRequiredCurrentMetadata), xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                // Runs on success and failure alike, so every timed scope opened by MethodEnter is
                // closed.
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.SetMetadata(string, ref string, string, string, string, string)"/>
        public void SetMetadata(string logicalId, ref string version, string outputFormat, string languageCombination, string xmlMetadata, string xmlRequiredCurrentMetadata)
        {
            // Same flow as the card-id overload, but the object is addressed by logical id,
            // version, output format and language combination, and each part is parsed before any
            // XML is touched.
            var timerToken = LogService.MethodEnter(new[] { nameof(logicalId), nameof(version), nameof(outputFormat), nameof(languageCombination) },
                                 new object[] { logicalId, version, outputFormat, languageCombination }
                                 );
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
            InitializeMethod();
            try
            {
                // logicalId is reassigned with its conformed form, so if a later step fails the
                // catch logs the conformed id rather than the caller's raw text. The two false
                // flags turn off the maximum-length check and empty values.
                logicalId = StringStandard.ConformPublicationOutputId(nameof(logicalId), logicalId, false, false);
                // Version must be present and may not be the new-version marker; the latest marker
                // is allowed, which is why the resolved version is copied back to the caller after
                // the business call.
                var ishVersion = VersionParser.ParseVersion(nameof(version), version, allowEmpty: false, allowNew: false, allowLatest: true, allowLatestAfterFilter: false);
                // Output format is parsed against its list of values; the false flag rejects an
                // empty value.
                var ishOutputFormat = LOVValueParser.ParseOutputFormat(nameof(outputFormat), outputFormat, false);
                // The language combination is parsed by its constructor, so a malformed value
                // fails here before any XML validation.
                var ishLanguageCombination = new IshLanguageCombination(nameof(languageCombination), languageCombination, false, null);
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, allowEmptyXml: true);
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, allowEmptyXml: true);
                var ishFields = CreateIshFields(xmlMetadata);
                var ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);

                _publicationOutput.CheckSystemFields(ishFields, crudMode.Update);
                _publicationOutput.CheckSystemFields(ishRequiredCurrentFields);
                ThrowOnException<InvalidUserForActionException>(
                    () => _publicationOutput.SetMetadata(logicalId, ref ishVersion, ishOutputFormat, ishLanguageCombination, ishFields, ishRequiredCurrentFields),
                    innerException => new ObjectNotProcessedException(innerException, logicalId) { RelatedInfo = { new RelatedInfoLogical(logicalId, "ISHPublication") } }
                );
                // ishVersion was passed by ref to the business call, so this hands back the
                // version it ended with; because it runs only after success, the catch logs the
                // caller's original version string.
                version = ishVersion.ToString();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(logicalId), logicalId);
                LogService.ErrorVariables(nameof(version), version);
                LogService.ErrorVariables(nameof(outputFormat), outputFormat);
                LogService.ErrorVariables(nameof(languageCombination), languageCombination);
                LogService.ErrorVariables(nameof(xmlMetadata), xmlMetadata);
                LogService.ErrorVariables(nameof(xmlRequiredCurrentMetadata), xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.SetMetadata(List{long}, string, string, out string)"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void SetMetadata(List<long> lngRefs, string xmlMetadata, string xmlRequiredCurrentMetadata, out string xmlErrorReport)
        {
            // Forwards to the returning overload; the error report it returns becomes the out
            // value.
            xmlErrorReport = SetMetadata(lngRefs, xmlMetadata, xmlRequiredCurrentMetadata);
        }

        /// <inheritdoc cref="IPublicationOutput25.SetMetadata(List{long}, string, string, out string)"/>
        public string SetMetadata(List<long> lngRefs, string xmlMetadata, string xmlRequiredCurrentMetadata)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRefs) },
                                 new object[] { lngRefs }
                                 );
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
            InitializeMethod();
            try
            {
                // The id list is parsed into the collection the business layer takes; the false
                // flag decides how empty input is treated by the parser.
                var cleanLngRefs = StringParser.ParseLongList(nameof(lngRefs), lngRefs, false);
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, allowEmptyXml: true);
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, allowEmptyXml: true);
                var ishFields = CreateIshFields(xmlMetadata);
                var ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);

                _publicationOutput.CheckSystemFields(ishFields, crudMode.Update);
                _publicationOutput.CheckSystemFields(ishRequiredCurrentFields);

                // Unlike the single-object overloads, failures per object come back as an XML
                // report from GetXml rather than as an exception, and no ThrowOnException mapping
                // is applied.
                var result =_publicationOutput.SetMetadata(cleanLngRefs, ishFields, ishRequiredCurrentFields).GetXml();
                // The report is checked against the log-object schema with empty XML not allowed,
                // so an empty report fails here instead of reaching the client.
                Schema.Validate(SchemaId.ISHLogObject, "xmlErrorReport", ref result, allowEmptyXml: false);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRefs), lngRefs);
                LogService.ErrorVariables(nameof(xmlMetadata), xmlMetadata);
                LogService.ErrorVariables(nameof(xmlRequiredCurrentMetadata), xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        
        /// <inheritdoc cref="IPublicationOutput25.Create"/>
        public void Create(long folderRef, ref string logicalId, ref string version, string outputFormat, string languageCombination, string xmlMetadata)
        {
            // Creates a publication output in a folder. logicalId and version are ref, so the
            // caller receives the values the business layer assigns, for example when no logical
            // id was supplied.
            var timerToken = LogService.MethodEnter(new[] { nameof(folderRef), nameof(logicalId), nameof(version), nameof(outputFormat), nameof(languageCombination) },
                                 new object[] { folderRef, logicalId, version, outputFormat, languageCombination }
                                 );
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            InitializeMethod();
            try
            {
                // In this method the metadata XML is validated and checked before any identifier
                // is conformed, so a bad XML document is reported ahead of a bad id.
                Schema.Validate(SchemaId.ISHGeneralFields, nameof(xmlMetadata), ref xmlMetadata, allowEmptyXml: true);
                var ishFields = CreateIshFields(xmlMetadata);
                // Create mode is used here, in contrast to the Update mode of the SetMetadata
                // overloads.
                _publicationOutput.CheckSystemFields(ishFields, crudMode.Create);

                // Here an empty logical id is allowed, which lets the business layer supply one;
                // the conformed value is written back into the caller's ref variable right away.
                logicalId = StringStandard.ConformPublicationOutputId(nameof(logicalId), logicalId, checkMaxLength: false, allowEmpty: true);
                // Which folder references are valid depends on whether a logical id was given.
                // With an empty id the reference must not be zero but may be negative: folderRef
                // -3 passes, 0 fails. With a non-empty id it must not be negative but may be zero:
                // 0 passes, -3 fails.
                var cleanFolderRef =
                    string.IsNullOrEmpty(logicalId)
                    ? NumericStandard.Conform(nameof(folderRef), folderRef, allowNegative: true, allowZero: false)
                    : NumericStandard.Conform(nameof(folderRef), folderRef, allowNegative: false, allowZero: true);

                // Unlike the update overloads, an empty version is accepted here, so the business
                // call can choose the version.
                var ishVersion = VersionParser.ParseVersion(nameof(version), version, allowEmpty: true, allowNew: false, allowLatest: true, allowLatestAfterFilter: false);
                var ishOutputFormat = LOVValueParser.ParseOutputFormat(nameof(outputFormat), outputFormat, false);
                var ishLanguageCombination = new IshLanguageCombination(nameof(languageCombination), languageCombination, false, null);

                _publicationOutput.CheckSystemFields(ishFields, crudMode.Create);

                // logicalId and ishVersion both go by ref, so the values the business layer
                // settles on flow back; version is converted to text on the next line.
                _publicationOutput.Create(cleanFolderRef, ref logicalId, ref ishVersion, ishOutputFormat, ishLanguageCombination, ishFields);
                version = ishVersion.ToString();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(folderRef), folderRef);
                LogService.ErrorVariables(nameof(logicalId), logicalId);
                LogService.ErrorVariables(nameof(version), version);
                LogService.ErrorVariables(nameof(outputFormat), outputFormat);
                LogService.ErrorVariables(nameof(languageCombination), languageCombination);
                LogService.ErrorVariables(nameof(xmlMetadata), xmlMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.Delete"/>
        public void Delete(string logicalId, string version, string outputFormat, string languageCombination, string xmlRequiredCurrentMetadata)
        {
            // Deletes one publication output by logical id, version, output format and language
            // combination, guarded by the required-current metadata.
            var timerToken = LogService.MethodEnter(new[] { nameof(logicalId), nameof(version), nameof(outputFormat), nameof(languageCombination) },
                                 new object[] { logicalId, version, outputFormat, languageCombination }
                                 );
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
            InitializeMethod();
            try
            {

                logicalId = StringStandard.ConformPublicationOutputId(nameof(logicalId), logicalId, false, false);
                // All special version markers are refused here, so a delete always names an
                // explicit version.
                var ishVersion = VersionParser.ParseVersion(nameof(version), version, allowEmpty: false, allowNew: false, allowLatest: false, allowLatestAfterFilter: false);
                var ishOutputFormat = LOVValueParser.ParseOutputFormat(nameof(outputFormat), outputFormat, false);
                var ishLanguageCombination = new IshLanguageCombination(nameof(languageCombination), languageCombination, false, null);
                // Only the required-current XML is taken; there is no metadata to write, so there
                // is no Update-mode check.
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, allowEmptyXml: true);
                var ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);

                // The required-current fields are checked before the delete is attempted, so an
                // invalid field stops the call before the business layer touches the object.
                _publicationOutput.CheckSystemFields(ishRequiredCurrentFields);
                _publicationOutput.Delete(logicalId, ishVersion, ishOutputFormat, ishLanguageCombination, ishRequiredCurrentFields);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(logicalId), logicalId);
                LogService.ErrorVariables(nameof(version), version);
                LogService.ErrorVariables(nameof(outputFormat), outputFormat);
                LogService.ErrorVariables(nameof(languageCombination), languageCombination);
                LogService.ErrorVariables(nameof(xmlRequiredCurrentMetadata), xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <inheritdoc cref="IPublicationOutput25.Delete"/>
        public void Delete(long lngRef, string xmlRequiredCurrentMetadata)
        {
            // Card-id form of Delete: the object is addressed by one numeric reference instead of
            // the four-part identity.
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef) },
                                 new object[] { lngRef }
                                 );
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
            InitializeMethod();
            try
            {
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, allowEmptyXml: true);
                var ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);

                _publicationOutput.CheckSystemFields(ishRequiredCurrentFields);
                // No ThrowOnException mapping is used here, so a permission failure reaches the
                // outer catch as the business layer raised it.
                _publicationOutput.Delete(lngCardId, ishRequiredCurrentFields);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                LogService.ErrorVariables(nameof(xmlRequiredCurrentMetadata), xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.GetDataObjectInfoByIshLngRef"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetDataObjectInfoByIshLngRef(long lngRef, out string xmlIshDataObjects)
        {
            // Forwards to the returning overload and hands its XML to the out parameter.
            xmlIshDataObjects = GetDataObjectInfoByIshLngRef(lngRef);
        }

        /// <inheritdoc cref="IPublicationOutput25.GetDataObjectInfoByIshLngRef"/>
        public string GetDataObjectInfoByIshLngRef(long lngRef)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef) },
                                 new object[] { lngRef }
                                 );
            InitializeMethod();
            try
            {
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);

                // The business result is rendered with ToString and then checked against the
                // data-objects schema with empty XML not allowed, so an empty description raises
                // rather than returning an empty string.
                var result = _publicationOutput.GetDataObjectInfoByIshLngRef(lngCardId).ToString();
                Schema.Validate(SchemaId.ISHDataObjects, "xmlIshDataObjects", ref result, allowEmptyXml: false);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.GetNextDataObjectChunkByIshLngRef"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetNextDataObjectChunkByIshLngRef(long lngRef, string dataRef, ref long offSet, ref int size, out byte[] outBytes)
        {
            // Forwards to the returning overload; offSet and size stay ref so the caller still
            // sees the values the business call leaves in them.
            outBytes = GetNextDataObjectChunkByIshLngRef(lngRef, dataRef, ref offSet, ref size);
        }

        /// <inheritdoc cref="IPublicationOutput25.GetNextDataObjectChunkByIshLngRef"/>
        public byte[] GetNextDataObjectChunkByIshLngRef(long lngRef, string dataRef, ref long offSet, ref int size)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef), nameof(dataRef), nameof(offSet), nameof(size) },
                                 new object[] { lngRef, dataRef, offSet, size }
                                 );
            InitializeMethod();
            try
            {
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                // The conformed offset is stored back into the ref argument before the business
                // call. Offset must be positive: 0 and negative values fail, 1024 passes.
                offSet = NumericStandard.Conform(nameof(offSet), offSet, allowNegative: false, allowZero: false);
                // Size may be negative but not zero: -1 passes, 0 fails.
                size = NumericStandard.Conform(nameof(size), size, allowNegative: true, allowZero: false);

                // The data reference is conformed as an element name and may not be empty.
                var cleanDataRef = StringStandard.ConformElementName(nameof(dataRef), dataRef, false);

                // offSet and size are passed by ref to the business layer, so after return the
                // caller holds the values it leaves there for the next chunk request.
                _publicationOutput.GetNextDataObjectChunkByIshLngRef(lngCardId, cleanDataRef, ref offSet, ref size, out var outBytes);
                return outBytes;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                LogService.ErrorVariables(nameof(dataRef), dataRef);
                LogService.ErrorVariables(nameof(offSet), offSet);
                LogService.ErrorVariables(nameof(size), size);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.GetDataObjectByIshLngRef"/>
        public void GetDataObjectByIshLngRef(long lngRef, string dataRef, Stream stream)
        {
            // Streams a whole data object into a stream the caller supplies, unlike the chunk
            // method that returns bytes.
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef), nameof(dataRef) },
                                 new object[] { lngRef, dataRef }
                                 );
            InitializeMethod();
            try
            {
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                var cleanDataRef = StringStandard.ConformElementName(nameof(dataRef), dataRef, false);

                // The caller's stream is passed straight through; this method neither checks its
                // state nor disposes it, so the caller keeps ownership.
                _publicationOutput.GetDataObjectByIshLngRef(lngCardId, cleanDataRef, stream);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                LogService.ErrorVariables(nameof(dataRef), dataRef);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.SetDataObjectByIshLngRef"/>
        public void SetDataObjectByIshLngRef(long lngRef, Stream inStream, string xmlRequiredCurrentMetadata)
        {
            // Replaces a data object's content from the caller's stream, guarded by the
            // required-current metadata.
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef) },
                                 new object[] { lngRef }
                                 );
            InitializeMethod();
            try
            {
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                // Only the metadata XML is validated here; the incoming stream content is handed
                // on as it is.
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, allowEmptyXml: true);
                var ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);

                _publicationOutput.CheckSystemFields(ishRequiredCurrentFields);
                // The stream is passed through without being disposed, so the caller still owns it
                // after the call.
                _publicationOutput.SetDataObjectByIshLngRef(lngCardId, inStream, ishRequiredCurrentFields);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                LogService.ErrorVariables(nameof(xmlRequiredCurrentMetadata), xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.RetrieveMetadata"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RetrieveMetadata(List<string> logicalIds, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        {
            // Forwards to the returning overload and hands its XML to the out parameter.
            xmlObjectList = RetrieveMetadata(logicalIds, statusFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        /// <inheritdoc cref="IPublicationOutput25.RetrieveMetadata"/>
        public string RetrieveMetadata(List<string> logicalIds, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(logicalIds), nameof(statusFilter) },
                                 new object[] { logicalIds, statusFilter }
                                 );
            LogService.TraceVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // The raw list is first parsed by StringParser and then each entry is conformed as
                // a publication-output id without the length check, giving the list that the
                // emptiness test below uses.
                var cleanLogicalIds = StringStandard.ConformPublicationOutputId(nameof(logicalIds), StringParser.ParseStringList(nameof(logicalIds), logicalIds, false, true), false);
                string ishObjectsOutput;
                // When no ids remain, the filter and requested-field XML are not validated at all,
                // so a malformed filter is only reported when there is something to retrieve.
                if (cleanLogicalIds.Count > 0)
                {
                    Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, allowEmptyXml: true);
                    Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);

                    // Filter fields restrict which objects are returned, while requested fields
                    // choose which metadata each returned object carries.
                    var metadataFilter = CreateIshFilterFields(xmlMetadataFilter);
                    var requestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);

                    _publicationOutput.CheckSystemFields(metadataFilter);
                    _publicationOutput.CheckSystemFields(requestedMetadata);

                    // The API status filter is converted to its core form with ToCore; the result
                    // is rendered with requestedMetadata so the output carries only the requested
                    // fields.
                    ishObjectsOutput = 
                        _publicationOutput.RetrieveMetadata(cleanLogicalIds, statusFilter.ToCore(), metadataFilter, requestedMetadata, false).ToString(requestedMetadata);
                }
                else
                {
                    // An empty IshObjects is rendered so the client still gets a well-formed
                    // object list instead of an empty string.
                    ishObjectsOutput = new IshObjects().ToString();
                }
                // Both branches pass through this validation, so the empty list and the business
                // result must match the same objects schema.
                Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref ishObjectsOutput, allowEmptyXml: false);
                return ishObjectsOutput;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(logicalIds), logicalIds);
                // The enum is logged as its name via ToString rather than as a raw value.
                LogService.ErrorVariables(nameof(statusFilter), statusFilter.ToString());
                LogService.ErrorVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.RetrieveMetadataByIshLngRefs"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RetrieveMetadataByIshLngRefs(List<long> lngRefs, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = RetrieveMetadataByIshLngRefs(lngRefs, xmlRequestedMetadata);
        }
        /// <inheritdoc cref="IPublicationOutput25.RetrieveMetadataByIshLngRefs"/>
        public string RetrieveMetadataByIshLngRefs(List<long> lngRefs, string xmlRequestedMetadata)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRefs) },
                                 new object[] { lngRefs }
                                 );
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // The parsed references go into a UniqueLongList, which the business call takes
                // directly.
                UniqueLongList cleanLngRefs = StringParser.ParseLongList(nameof(lngRefs), lngRefs, false);
                string ishObjectsOutput;
                // With no references left, the requested-field XML is not validated and an empty
                // object list is returned instead.
                if (cleanLngRefs.Count > 0)
                {
                    Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);

                    var requestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                    _publicationOutput.CheckSystemFields(requestedMetadata);

                    // The last argument is false in this call, the same as in the other list
                    // retrievals that take it.
                    ishObjectsOutput = 
                        _publicationOutput.RetrieveMetadataByIshLngRefs(cleanLngRefs, requestedMetadata, false).ToString(requestedMetadata);
                }
                else
                {
                    ishObjectsOutput = new IshObjects().ToString();
                }
                Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref ishObjectsOutput, allowEmptyXml: false);
                return ishObjectsOutput;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRefs), lngRefs);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.RetrieveMetadataByIshVersionRefs"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RetrieveMetadataByIshVersionRefs(List<long> versionRefs, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = RetrieveMetadataByIshVersionRefs(versionRefs, statusFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        /// <inheritdoc cref="IPublicationOutput25.RetrieveMetadataByIshVersionRefs"/>
        public string RetrieveMetadataByIshVersionRefs(List<long> versionRefs, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(versionRefs), nameof(statusFilter) },
                                 new object[] { versionRefs, statusFilter }
                                 );
            LogService.TraceVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // Version references are parsed the same way as card ids; the count decides
                // whether the business layer is called at all.
                var cleanVersionRefs = StringParser.ParseLongList(nameof(versionRefs), versionRefs, false);
                string ishObjectsOutput;
                if (cleanVersionRefs.Count > 0)
                {
                    Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, allowEmptyXml: true);
                    Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);

                    var metadataFilter = CreateIshFilterFields(xmlMetadataFilter);
                    var requestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                    _publicationOutput.CheckSystemFields(metadataFilter);
                    _publicationOutput.CheckSystemFields(requestedMetadata);

                    // Same pattern as RetrieveMetadata: filter and requested fields are both
                    // checked, then the result is rendered with the requested fields.
                    ishObjectsOutput = 
                        _publicationOutput.RetrieveMetadataByIshVersionRefs(cleanVersionRefs, statusFilter.ToCore(), metadataFilter, requestedMetadata, false).ToString(requestedMetadata);
                }
                else
                {
                    ishObjectsOutput = new IshObjects().ToString();
                }
                Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref ishObjectsOutput, allowEmptyXml: false);

                return ishObjectsOutput;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(versionRefs), versionRefs);
                LogService.ErrorVariables(nameof(statusFilter), statusFilter.ToString());
                LogService.ErrorVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.RetrieveVersionMetadata"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RetrieveVersionMetadata(List<string> logicalIds, string version, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = RetrieveVersionMetadata(logicalIds, version, xmlRequestedMetadata);
        }
        /// <inheritdoc cref="IPublicationOutput25.RetrieveVersionMetadata"/>
        public string RetrieveVersionMetadata(List<string> logicalIds, string version, string xmlRequestedMetadata)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(logicalIds), nameof(version) },
                                 new object[] { logicalIds, version }
                                 );
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // Retrieves metadata at version level for a set of logical ids, so language-level
                // fields are refused further down.
                var cleanLogicalIds = StringStandard.ConformPublicationOutputId(nameof(logicalIds), StringParser.ParseStringList(nameof(logicalIds), logicalIds, false, true), false);
                string ishObjectsOutput;
                if (cleanLogicalIds.Count > 0)
                {
                    // The version is parsed only inside the non-empty branch, so an unusable
                    // version string with an empty id list still returns an empty object list.
                    var ishVersion = VersionParser.ParseVersion(nameof(version), version, allowEmpty: false, allowNew: false, allowLatest: false, allowLatestAfterFilter: false);

                    Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);

                    var requestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                    // If the deepest level among the requested fields is Language, the request is
                    // refused, because this call returns version-level objects; for example,
                    // asking for a language field raises InvalidValueException naming lng, which
                    // the outer catch then wraps.
                    if (requestedMetadata.MaximumLevel() == ISHLevel.Language)
                    {
                        throw new InvalidValueException("lng", "Only logical and version level are allowed in the requested metadata. ");
                    }
                    _publicationOutput.CheckSystemFields(requestedMetadata);

                    // Unlike the list retrievals above, this business call takes no trailing flag.
                    ishObjectsOutput =
                        _publicationOutput.RetrieveVersionMetadata(cleanLogicalIds, ishVersion, requestedMetadata).ToString(requestedMetadata);
                }
                else
                {
                    ishObjectsOutput = new IshObjects().ToString();
                }
                Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref ishObjectsOutput, allowEmptyXml: false);
                return ishObjectsOutput;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(logicalIds), logicalIds);
                LogService.ErrorVariables(nameof(version), version);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.Find"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void Find(StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        {
            // Forwards to the returning overload and hands its XML to the out parameter.
            xmlObjectList = Find(statusFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        /// <inheritdoc cref="IPublicationOutput25.Find"/>
        public string Find(StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(statusFilter) },
                                 new object[] { statusFilter }
                                 );
            LogService.TraceVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // Find has no emptiness shortcut: both XML inputs are validated and the business
                // search runs on every call.
                Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, allowEmptyXml: true);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);

                var metadataFilter = CreateIshFilterFields(xmlMetadataFilter);
                var requestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                _publicationOutput.CheckSystemFields(metadataFilter);
                _publicationOutput.CheckSystemFields(requestedMetadata);

                // The status filter is converted to its core form; the result is rendered with the
                // requested fields and then validated like the other object lists.
                var ishObjectsOutput = 
                    _publicationOutput.Find(statusFilter.ToCore(), metadataFilter, requestedMetadata, false).ToString(requestedMetadata);

                Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref ishObjectsOutput, allowEmptyXml: false);
                return ishObjectsOutput;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(statusFilter), statusFilter.ToString());
                LogService.ErrorVariables(nameof(xmlMetadataFilter), xmlMetadataFilter);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.TryGetMetadata"/>
        public bool TryGetMetadata(string logicalId, ref string version, string outputFormat, string languageCombination, string xmlRequestedMetadata, out string xmlObjectList)
        {
            // Non-throwing lookup: a missing object gives false and an empty string rather than an
            // exception, though invalid arguments still throw through the catch below.
            var timerToken = LogService.MethodEnter(new[] { nameof(logicalId), nameof(version), nameof(outputFormat), nameof(languageCombination) },
                                 new object[] { logicalId, version, outputFormat, languageCombination }
                                 );
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformPublicationOutputId(nameof(logicalId), logicalId, false, false);
                var ishVersion = VersionParser.ParseVersion(nameof(version), version, allowEmpty: false, allowNew: false, allowLatest: true, allowLatestAfterFilter: false);
                var ishOutputFormat = LOVValueParser.ParseOutputFormat(nameof(outputFormat), outputFormat, false);
                var ishLanguageCombination = new IshLanguageCombination(nameof(languageCombination), languageCombination, false, null);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);
                var requestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                _publicationOutput.CheckSystemFields(requestedMetadata);

                // The business call fills objectList through an out parameter and may update
                // ishVersion by ref.
                var returnValue =
                    _publicationOutput.TryGetMetadata(logicalId, ref ishVersion, ishOutputFormat, ishLanguageCombination, requestedMetadata, out var objectList);
                // Only on success is the result rendered, the version copied back and the XML
                // validated; the version is assigned before validation, so the caller's variable
                // is already updated if validation then throws.
                if (returnValue)
                {
                    xmlObjectList = objectList.ToString(requestedMetadata);
                    version = ishVersion.ToString();
                    Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref xmlObjectList, allowEmptyXml: false);
                }
                else
                {
                    // On false the out string is set to empty and is not schema-validated, and
                    // version keeps the caller's value.
                    xmlObjectList = string.Empty;
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(logicalId), logicalId);
                LogService.ErrorVariables(nameof(version), version);
                LogService.ErrorVariables(nameof(outputFormat), outputFormat);
                LogService.ErrorVariables(nameof(languageCombination), languageCombination);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <inheritdoc cref="IPublicationOutput25.GetMetadata(string, ref string, string, string, string, out string)"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetMetadata(string logicalId, ref string version, string outputFormat, string languageCombination, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = GetMetadata(logicalId, ref version, outputFormat, languageCombination, xmlRequestedMetadata);
        }

        /// <inheritdoc cref="IPublicationOutput25.GetMetadata(string, ref string, string, string, string, out string)"/>
        public string GetMetadata(string logicalId, ref string version, string outputFormat, string languageCombination, string xmlRequestedMetadata)
        {
            // Throwing counterpart of TryGetMetadata: a lookup failure surfaces as an exception
            // instead of a false return.
            var timerToken = LogService.MethodEnter(new[] { nameof(logicalId), nameof(version), nameof(outputFormat), nameof(languageCombination) },
                                 new object[] { logicalId, version, outputFormat, languageCombination }
                                 );
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformPublicationOutputId(nameof(logicalId), logicalId, false, false);
                var ishVersion = VersionParser.ParseVersion(nameof(version), version, allowEmpty: false, allowNew: false, allowLatest: true, allowLatestAfterFilter: false);
                var ishOutputFormat = LOVValueParser.ParseOutputFormat(nameof(outputFormat), outputFormat, false);
                var ishLanguageCombination = new IshLanguageCombination(nameof(languageCombination), languageCombination, false, null);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);
                var requestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                _publicationOutput.CheckSystemFields(requestedMetadata);

                var returnValue =
                    _publicationOutput.GetMetadata(logicalId, ref ishVersion, ishOutputFormat, ishLanguageCombination, requestedMetadata, false).ToString(requestedMetadata);
                // The version is copied back before the output is validated, so the ref argument
                // already holds the resolved version if validation throws.
                version = ishVersion.ToString();
                Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref returnValue, allowEmptyXml: false);
                return returnValue;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(logicalId), logicalId);
                LogService.ErrorVariables(nameof(version), version);
                LogService.ErrorVariables(nameof(outputFormat), outputFormat);
                LogService.ErrorVariables(nameof(languageCombination), languageCombination);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <inheritdoc cref="IPublicationOutput25.GetMetadata(long, string, out string)"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetMetadata(long lngRef, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = GetMetadata(lngRef, xmlRequestedMetadata);
        }
        /// <inheritdoc cref="IPublicationOutput25.GetMetadata(long, string, out string)"/>
        public string GetMetadata(long lngRef, string xmlRequestedMetadata)
        {
            // Card-id form of GetMetadata; there is no version to write back because the reference
            // identifies one object.
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef) }, new object[] { lngRef });
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                var cleanLngRef = NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);
                var requestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                _publicationOutput.CheckSystemFields(requestedMetadata);

                // The false argument matches the one passed in the list retrievals; the result is
                // rendered with the requested fields.
                var returnValue =
                    _publicationOutput.GetMetadata(cleanLngRef, requestedMetadata, false).ToString(requestedMetadata);
                Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref returnValue, allowEmptyXml: false);
                return returnValue;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.Containing(string, string, string, out string)"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void Containing(string logicalId, string versionNumber, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = Containing(logicalId, versionNumber, xmlRequestedMetadata);
        }
        /// <inheritdoc cref="IPublicationOutput25.Containing(string, string, string, out string)"/>
        public string Containing(string logicalId, string versionNumber, string xmlRequestedMetadata)
        {
            // Finds objects related by containment to one explicit version of a publication output
            // and returns them as an object list.
            var timerToken = LogService.MethodEnter(new[] { nameof(logicalId), nameof(versionNumber) },
                                 new object[] { logicalId, versionNumber }
                                 );
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformPublicationOutputId(nameof(logicalId), logicalId, false, false);
                // Only an explicit version number is accepted; empty, new and latest markers all
                // fail here.
                var ishVersion = VersionParser.ParseVersion(nameof(versionNumber), versionNumber, allowEmpty: false, allowNew: false, allowLatest: false, allowLatestAfterFilter: false);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);
                var requestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                // Language-level requested fields are refused here for the same reason as in
                // RetrieveVersionMetadata, since the result is at logical and version level.
                if (requestedMetadata.MaximumLevel() == ISHLevel.Language)
                {
                    throw new InvalidValueException("lng", "Only logical and version level are allowed in the requested metadata. ");
                }
                _publicationOutput.CheckSystemFields(requestedMetadata);

                var returnValue =
                    _publicationOutput.Containing(logicalId, ishVersion, requestedMetadata).ToString(requestedMetadata);
                Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref returnValue, allowEmptyXml: false);
                return returnValue;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(logicalId), logicalId);
                LogService.ErrorVariables(nameof(versionNumber), versionNumber);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.UsingBaseline"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void UsingBaseline(string baselineId, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = UsingBaseline(baselineId, xmlRequestedMetadata);
        }
        /// <inheritdoc cref="IPublicationOutput25.UsingBaseline"/>
        public string UsingBaseline(string baselineId, string xmlRequestedMetadata)
        {
            // Lists objects related to a baseline, identified by its id, at logical and version
            // level.
            var timerToken = LogService.MethodEnter(new[] { nameof(baselineId) },
                                 new object[] { baselineId }
                                 );
            LogService.TraceVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // The baseline id is conformed as an element name and may not be empty; "baseline"
                // is the name shown in any validation message, and the conformed id replaces the
                // caller's value.
                baselineId = StringStandard.ConformElementName("baseline", baselineId, false);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, allowEmptyXml: true);
                var requestedMetadata = CreateIshRequestedFields(xmlRequestedMetadata);
                // Language-level requested fields are refused with the same message as the other
                // version-level queries.
                if (requestedMetadata.MaximumLevel() == ISHLevel.Language)
                {
                    throw new InvalidValueException("lng", "Only logical and version level are allowed in the requested metadata. ");
                }
                _publicationOutput.CheckSystemFields(requestedMetadata);


                var returnValue =
                    _publicationOutput.UsingBaseline(baselineId, requestedMetadata).ToString(requestedMetadata);
                Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref returnValue, allowEmptyXml: false);
                return returnValue;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(baselineId), baselineId);
                LogService.ErrorVariables(nameof(xmlRequestedMetadata), xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.FolderLocation"/>
        public void FolderLocation(string logicalId, out BaseFolder baseFolder, out List<string> folderPath, out List<long> folderRefs)
        {
            // Returns one object's folder location through three out parameters instead of XML.
            var timerToken = LogService.MethodEnter(new[] { nameof(logicalId) },
                                 new object[] { logicalId }
                                 );
            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformPublicationOutputId(nameof(logicalId), logicalId, false, false);
                // folderPath and folderRefs come from the business layer as they are; only the
                // base folder needs converting.
                _publicationOutput.FolderLocation(logicalId, out var coreBaseFolder, out folderPath, out folderRefs);
                // The core base-folder value is mapped to its API25 form with ToAPI25 before it is
                // returned.
                baseFolder = coreBaseFolder.ToAPI25();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(logicalId), logicalId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        
        /// <inheritdoc cref="IPublicationOutput25.FolderLocations"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void FolderLocations(List<string> logicalIds, out string xmlObjLocationList)
        {
            xmlObjLocationList = FolderLocations(logicalIds);
        }
        /// <inheritdoc cref="IPublicationOutput25.FolderLocations"/>
        public string FolderLocations(List<string> logicalIds)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(logicalIds) },
                                 new object[] { logicalIds }
                                 );
            InitializeMethod();
            try
            {
                // The raw list is parsed and then conformed as publication-output ids, the same
                // two-step pattern as RetrieveMetadata.
                var cleanLogicalIds = 
                    StringStandard.ConformPublicationOutputId(nameof(logicalIds), StringParser.ParseStringList(nameof(logicalIds), logicalIds, false, true), false);
                string xmlObjFolderPathList;
                if (cleanLogicalIds.Count > 0)
                {
                    // With ids present, the business result is rendered with ToString.
                    xmlObjFolderPathList = _publicationOutput.FolderLocations(cleanLogicalIds).ToString();
                }
                else
                {
                    // With no ids left, an empty folder-location document is rendered so the
                    // schema check below still gets well-formed XML.
                    xmlObjFolderPathList = new IshObjectsFolderLocation().ToString() ;
                }
                // Both branches are checked against the folder-location schema with empty XML not
                // allowed.
                Schema.Validate(SchemaId.ISHObjectsFolderLocation, "xmlObjLocationList", ref xmlObjFolderPathList, allowEmptyXml: false);
                return xmlObjFolderPathList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(logicalIds), logicalIds);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.GetPossibleTargetStatuses"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetPossibleTargetStatuses(string logicalId, ref string version, string outputFormat, string languageCombination, out string xmlLovValueList)
        {
            xmlLovValueList = GetPossibleTargetStatuses(logicalId, ref version, outputFormat, languageCombination);
        }
        /// <inheritdoc cref="IPublicationOutput25.GetPossibleTargetStatuses"/>
        public string GetPossibleTargetStatuses(string logicalId, ref string version, string outputFormat, string languageCombination)
        {
            // Lists the statuses the identified publication output can move to, as a
            // list-of-values XML document.
            var timerToken = LogService.MethodEnter(new[] { nameof(logicalId), nameof(version), nameof(outputFormat), nameof(languageCombination) },
                                 new object[] { logicalId, version, outputFormat, languageCombination }
                                 );
            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformPublicationOutputId(nameof(logicalId), logicalId, false, false);
                // The latest marker is accepted, so the version that was actually used is written
                // back to the caller after the call.
                var ishVersion = VersionParser.ParseVersion(nameof(version), version, allowEmpty: false, allowNew: false, allowLatest: true, allowLatestAfterFilter: false);
                var ishOutputFormat = LOVValueParser.ParseOutputFormat(nameof(outputFormat), outputFormat, false);
                var ishLanguageCombination = new IshLanguageCombination(nameof(languageCombination), languageCombination, false, null);
                // core.ActivityFilter.None is passed as the activity filter, and the result is
                // rendered with ToString(true).
                var returnValue =
                    _publicationOutput.GetPossibleTargetStatuses(logicalId, ref ishVersion, ishOutputFormat, ishLanguageCombination, core.ActivityFilter.None).ToString(true);
                version = ishVersion.ToString();
                // This Validate overload takes the string by value, so returnValue is returned
                // exactly as rendered.
                Schema.Validate(SchemaId.ISHLovValues, "xmlLovValueList", returnValue);
                return returnValue;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(logicalId), logicalId);
                LogService.ErrorVariables(nameof(version), version);
                LogService.ErrorVariables(nameof(outputFormat), outputFormat);
                LogService.ErrorVariables(nameof(languageCombination), languageCombination);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <inheritdoc cref="IPublicationOutput25.GetPossibleTargetStatuses(long, out string)"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetPossibleTargetStatuses(long lngRef, out string xmlLovValueList)
        {
            // Forwards to the returning overload and hands its XML to the out parameter.
            xmlLovValueList = GetPossibleTargetStatuses(lngRef);
        }
        /// <inheritdoc cref="IPublicationOutput25.GetPossibleTargetStatuses"/>
        public string GetPossibleTargetStatuses(long lngRef)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef) },
                                 new object[] { lngRef }
                                 );
            InitializeMethod();
            try
            {
                // Only checks the reference; the business call below is given the caller's lngRef
                // directly.
                NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                // Same rendering as the four-part overload: core.ActivityFilter.None is passed and
                // the result is rendered with ToString(true).
                var returnValue =
                    _publicationOutput.GetPossibleTargetStatuses(lngRef, core.ActivityFilter.None).ToString(true);
                Schema.Validate(SchemaId.ISHLovValues, "xmlLovValueList", returnValue);
                return returnValue;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.GetPublishLogObjectInfoByIshLngRef"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetPublishLogObjectInfoByIshLngRef(long lngRef, out string xmlIshPublishLogObjects)
        {
            // Forwards to the returning overload and hands its XML to the out parameter.
            xmlIshPublishLogObjects = GetPublishLogObjectInfoByIshLngRef(lngRef);
        }

        /// <inheritdoc cref="IPublicationOutput25.GetPublishLogObjectInfoByIshLngRef"/>
        public string GetPublishLogObjectInfoByIshLngRef(long lngRef)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef) },
                                 new object[] { lngRef }
                                 );
            InitializeMethod();
            try
            {
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);

                // The publish-log description is rendered with ToString and checked against the
                // publish-log schema, with empty XML not allowed.
                var result = _publicationOutput.GetPublishLogObjectInfoByIshLngRef(lngCardId).ToString();
                Schema.Validate(SchemaId.ISHPublishLogObjects, "xmlIshPublishLogObjects", ref result, allowEmptyXml: false);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.GetNextPublishLogObjectChunkByIshLngRef"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetNextPublishLogObjectChunkByIshLngRef(long lngRef, long publishLogRef, ref long offSet, ref int size, out byte[] outBytes)
        {
            // Forwards to the returning overload; offSet and size remain ref so the caller still
            // receives the updated values.
            outBytes = GetNextPublishLogObjectChunkByIshLngRef(lngRef, publishLogRef, ref offSet, ref size);
        }

        /// <inheritdoc cref="IPublicationOutput25.GetNextPublishLogObjectChunkByIshLngRef"/>
        public byte[] GetNextPublishLogObjectChunkByIshLngRef(long lngRef, long publishLogRef, ref long offSet, ref int size)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef), nameof(publishLogRef), nameof(offSet), nameof(size) },
                                 new object[] { lngRef, publishLogRef, offSet, size }
                                 );
            InitializeMethod();
            try
            {
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                // Offset must be positive and size non-zero, as in the data-object chunk method;
                // both conformed values are stored back into the ref arguments.
                offSet = NumericStandard.Conform(nameof(offSet), offSet, allowNegative: false, allowZero: false);
                size = NumericStandard.Conform(nameof(size), size, allowNegative: true, allowZero: false);
                // The publish-log reference may be negative but not zero: -2 passes, 0 fails.
                publishLogRef = NumericStandard.Conform(nameof(publishLogRef), publishLogRef, allowNegative: true, allowZero: false);
                
                // offSet and size go by ref to the business layer, so the caller sees their new
                // values after the chunk is read.
                _publicationOutput.GetNextPublishLogObjectChunkByIshLngRef(lngCardId, publishLogRef, ref offSet, ref size, out var outBytes);
                return outBytes;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                LogService.ErrorVariables(nameof(publishLogRef), publishLogRef);
                LogService.ErrorVariables(nameof(offSet), offSet);
                LogService.ErrorVariables(nameof(size), size);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.GetPublishReportInfoByIshLngRef"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetPublishReportInfoByIshLngRef(long lngRef, out string xmlIshPublishReportInfoObjects)
        {
            // Forwards to the returning overload and hands its XML to the out parameter.
            xmlIshPublishReportInfoObjects = GetPublishReportInfoByIshLngRef(lngRef);
        }

        /// <inheritdoc cref="IPublicationOutput25.GetPublishReportInfoByIshLngRef"/>
        public string GetPublishReportInfoByIshLngRef(long lngRef)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef) },
                                 new object[] { lngRef }
                                 );
            InitializeMethod();
            try
            {
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                // The report description is rendered with ToString and checked against the
                // publish-report data-objects schema, with empty XML not allowed.
                var result = _publicationOutput.GetPublishReportInfoByIshLngRef(lngCardId).ToString();
                Schema.Validate(SchemaId.ISHPublishReportDataObjects, "xmlIshPublishReportInfoObjects", ref result, allowEmptyXml: false);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.GetNextPublishReportChunkByIshLngRef"/>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetNextPublishReportChunkByIshLngRef(long lngRef, string publishReportRef, ref long offSet, ref int size, out byte[] outBytes)
        {
            // Forwards to the returning overload; offSet and size remain ref so the caller still
            // receives the updated values.
            outBytes = GetNextPublishReportChunkByIshLngRef(lngRef, publishReportRef, ref offSet, ref size);
        }

        /// <inheritdoc cref="IPublicationOutput25.GetNextPublishReportChunkByIshLngRef"/>
        public byte[] GetNextPublishReportChunkByIshLngRef(long lngRef, string publishReportRef, ref long offSet, ref int size)
        {
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef), "publishReportRef", nameof(offSet), nameof(size) },
                                 new object[] { lngRef, publishReportRef, offSet, size }
                                 );
            InitializeMethod();
            try
            {
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                // Offset must be positive and size non-zero: offSet 0 or size 0 fails here before
                // the business layer is called.
                offSet = NumericStandard.Conform(nameof(offSet), offSet, allowNegative: false, allowZero: false);
                size = NumericStandard.Conform(nameof(size), size, allowNegative: true, allowZero: false);

                // offSet and size go by ref, so their values after return come from the business
                // layer.
                _publicationOutput.GetNextPublishReportChunkByIshLngRef(lngCardId, publishReportRef, ref offSet, ref size, out var outBytes);
                return outBytes;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                LogService.ErrorVariables(nameof(offSet), offSet);
                LogService.ErrorVariables(nameof(size), size);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc cref="IPublicationOutput25.SetPublishReportByIshLngRef"/>
        public void SetPublishReportByIshLngRef(long lngRef, Stream publishReport, string xmlRequiredCurrentMetadata)
        {
            // Stores a publish report for the object from the caller's stream, guarded by the
            // required-current metadata.
            var timerToken = LogService.MethodEnter(new[] { nameof(lngRef) },
                                 new object[] { lngRef }
                                 );
            InitializeMethod();
            try
            {
                var lngCardId = NumericStandard.ConformCardId(nameof(lngRef), lngRef);
                // Unlike SetDataObjectByIshLngRef, the incoming stream is validated against the
                // log-object schema, and an empty document is refused.
                Schema.Validate(SchemaId.ISHLogObject, "publishReport", publishReport, allowEmptyXml: false);
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, allowEmptyXml: true);

                // The required-current fields are built and checked only after the report stream
                // has passed validation.
                var ishRequiredCurrentFields = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _publicationOutput.CheckSystemFields(ishRequiredCurrentFields);


                // As in the card-id SetMetadata, an InvalidUserForActionException from the
                // business call is replaced by an ObjectNotProcessedException carrying the
                // reference as text, which the outer catch then wraps.
                ThrowOnException<InvalidUserForActionException>(
                    () => _publicationOutput.SetPublishReportByIshLngRef(lngCardId, publishReport, ishRequiredCurrentFields),
                    innerException => new ObjectNotProcessedException(innerException, lngRef.ToString())
                );
            }
            catch (Exception ex)
            {
                // Only the reference is logged on failure here; the stream contents and the
                // required-current XML do not appear in the error log.
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(nameof(lngRef), lngRef);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        #region InitializeMethod, CreateIsh*-Fields
        /// <inheritdoc cref="BaseDisposableService.GetNameStringConformMode"/>
        protected override StringConformMode GetNameStringConformMode()
        {
            // Names in this service must be writable as XML text.
            return StringConformMode.XmlText;
        }
        #endregion
    }
}
