/*
 * Exposes document-object operations as an API layer over one business DocumentObject created per
 * instance. Most public operations follow the same pattern. They log entry with a timing token and
 * call InitializeMethod. They turn raw strings, lists and XML into typed values through the
 * BorderControl parsers, schema validators and field builders, then check system fields. They
 * delegate to the shared business object, serialize any result to XML and validate it against an
 * output schema. Failures are logged with the inputs and rethrown as RalreRaException, and a
 * finally block closes the token. Obsolete overloads with out parameters forward to the
 * value-returning ones.
 */
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.MetadataBinding;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;
using System;
using System.Collections.Generic;
using ISHLevel = Dalvovia.RalreRa.Configuration.ISHLevel;


namespace Dalvovia.RalreRa.API25
{
    /// <inheritdoc />
    public class DocumentObj : APIClass, IDocumentObj25
    {
        /// <summary>
        /// The single business-layer object, created in the constructor and held for the life of
        /// this instance. Every operation below calls into it only after its arguments have been
        /// conformed and validated. This class declares no other field, so the business object is
        /// the only state its methods share.
        /// </summary>
        private readonly DocumentObject _documentObject;

        #region Constructors

        /// <inheritdoc />
        public DocumentObj() : this(true) { }

        /// <summary>Class constructor</summary>
        public DocumentObj(bool initializeCallContext)
            : base(initializeCallContext)
        {
            // Constructor failures are logged and rethrown as RalreRaException, so callers see
            // the same exception type here as from the service methods.
            try
            {
                // Building the business object is the only work done here beyond the base
                // constructor. The parameterless constructor reaches this path with
                // initializeCallContext set to true.
                _documentObject = new DocumentObject();
            }
            catch (Exception e)
            {
                LogService.ErrorException(null, e);
                throw new RalreRaException(e);
            }
        }

        #endregion Constructors

        /// <inheritdoc />
        public long RaisePublishEvent(
          string logicalId,
          string version,
          string outputFormat,
          List<string> languages,
          List<string> resources,
          string baselineId,
          BaselineAutoCompleteMode baselineAutoCompleteMode,
          string workingLanguage,
          string workingResolution,
          List<string> fallbackLanguages,
          List<string> resourceFallbackLanguages,
          List<string> illustrationFallbackLanguages,
          string xmlProductDefinition,
          string compareVersion,
          string compareVersionStartDocument,
          List<string> compareVersionResources,
          string compareVersionBaselineId,
          string compareVersionXmlProductDefinition,
          string eventType,
          string xmlParameters)
        {
            // Entry logging pairs a names array with a values array by position, so both must be
            // kept aligned when a parameter is added or removed. Here 17 names match 17 values in
            // the same order. The three XML arguments are left out of this call and written at
            // debug level on the following lines. The returned token is what the finally block
            // hands to MethodExit.
            TimerToken timerToken = LogService.MethodEnter(
                new[] { "logicalId", "version", "outputFormat", "languages", "resources", "baselineId", "baselineAutoCompleteMode", "workingLanguage",
                "workingResolution", "fallbackLanguages", "resourceFallbackLanguages", "illustrationFallbackLanguages", "compareVersion", "compareVersionStartDocument",
                "compareVersionResources", "compareVersionBaselineId", "eventType" },
                new object[] { logicalId, version, outputFormat, languages, resources,
                baselineId, baselineAutoCompleteMode, workingLanguage, workingResolution, fallbackLanguages, resourceFallbackLanguages, illustrationFallbackLanguages, compareVersion,
                compareVersionStartDocument, compareVersionResources, compareVersionBaselineId, eventType });
            LogService.DebugVariables("xmlProductDefinition", xmlProductDefinition);
            LogService.DebugVariables("compareVersionProductDefinitionXml", compareVersionXmlProductDefinition);
            LogService.DebugVariables("xmlParameters", xmlParameters);
            // Starts at zero so the catch block has a value to log even when the failure happens
            // before the business call assigns the real event id.
            long eventId = 0L;
            // InitializeMethod sits before the try block. An exception it raises therefore skips
            // the catch, the RalreRaException wrapping and the MethodExit in finally. The same
            // placement repeats in every operation below.
            InitializeMethod();
            try
            {
                // Arguments are conformed one by one in parameter order, and each helper receives
                // the parameter's name next to its value. If a helper throws, the later arguments
                // are never examined. logicalId is reassigned to its conformed form, so when a
                // later step fails, the error log shows the conformed value rather than the raw
                // one.
                logicalId = BorderControl.Helpers.StringStandard.ConformContentObjectId("logicalId", logicalId, true, false, false);
                IshVersion ishVersion = BorderControl.Helpers.VersionParser.ParseVersion("version", version, false, false, false, false);
                IshLovValue ishOutputFormat = BorderControl.Helpers.LOVValueParser.ParseOutputFormat("outputFormat", outputFormat, false);
                IshLovValues ishLanguages = BorderControl.Helpers.LOVValueParser.ParseLanguage("languages", languages, false);
                // Resource ids go through two passes. The raw list is first parsed as a string
                // list, then the parsed list is conformed as content object ids.
                // compareVersionResources below uses the same two-pass shape, and only the
                // conformed lists reach the business call.
                var resourceIds = BorderControl.Helpers.StringStandard.ConformContentObjectId("resources", BorderControl.Helpers.StringParser.ParseStringList("resources", resources, true, true), false, true);
                IshLovValue ishBaseline = BorderControl.Helpers.LOVValueParser.ParseBaseline("baselineId", baselineId, true);
                // The API enumeration value is mapped to the business-layer
                // Baseline.AutoCompleteMode here. Only the mapped value is passed on to the
                // business RaisePublishEvent.
                Business.Baseline.AutoCompleteMode autoCompleteMode = Baseline.ToBusinessAutoCompleteMode(baselineAutoCompleteMode);
                IshLovValue ishWorkingLanguage = BorderControl.Helpers.LOVValueParser.ParseLanguage("workingLanguage", workingLanguage, false);
                IshLovValue ishWorkingResolution = BorderControl.Helpers.LOVValueParser.ParseResolution("workingResolution", workingResolution, false);
                // The three fallback-language lists share one helper and pass true as the trailing
                // flag. The single working language above passes false in that position.
                IshLovValues ishFallbackLanguages = BorderControl.Helpers.LOVValueParser.ParseLanguage("fallbackLanguages", fallbackLanguages, true);
                IshLovValues ishResourceFallbackLanguages = BorderControl.Helpers.LOVValueParser.ParseLanguage("resourceFallbackLanguages", resourceFallbackLanguages, true);
                IshLovValues ishIllustrationFallbackLanguages = BorderControl.Helpers.LOVValueParser.ParseLanguage("illustrationFallbackLanguages", illustrationFallbackLanguages, true);
                // compareVersion is parsed with its first flag true, while version above passes
                // false there; the other three flags are the same for both.
                IshVersion ishCompareVersion = BorderControl.Helpers.VersionParser.ParseVersion("compareVersion", compareVersion, true, false, false, false);
                compareVersionStartDocument = BorderControl.Helpers.StringStandard.ConformContentObjectId("compareVersionStartDocument", compareVersionStartDocument, false, false, true);
                var compareVersionResourceIds = BorderControl.Helpers.StringStandard.ConformContentObjectId("compareVersionResources", BorderControl.Helpers.StringParser.ParseStringList("compareVersionResources", compareVersionResources, true, true), false, true);
                IshLovValue ishCompareVersionBaseline = BorderControl.Helpers.LOVValueParser.ParseBaseline("compareVersionBaselineId", compareVersionBaselineId, true);
                // xmlParameters is validated by reference against the ISHParameters schema before
                // IshParameters is built from it. The parser therefore works on the string as it
                // stands after validation. The catch block below also logs that post-validation
                // string.
                Schema.Validate(SchemaId.ISHParameters, "xmlParameters", ref xmlParameters, true);
                IshParameters ishParameters = new IshParameters(xmlParameters);
                // eventType is the last argument conformed, after the parameters schema check. An
                // invalid event type is therefore reported only once every earlier argument has
                // passed.
                IshLovValue ishEventType = BorderControl.Helpers.LOVValueParser.ParseEventType("eventType", eventType);
                // Both product-definition XML strings travel to the business layer as the caller's
                // plain strings, with no schema validation in this method. Every other argument is
                // passed in its conformed or parsed form, in the same order as the public
                // parameter list.
                eventId = _documentObject.RaisePublishEvent(logicalId, ishVersion, ishOutputFormat, ishLanguages, resourceIds, ishBaseline, autoCompleteMode,
                  ishWorkingLanguage, ishWorkingResolution, ishFallbackLanguages, ishResourceFallbackLanguages, ishIllustrationFallbackLanguages, xmlProductDefinition, ishCompareVersion, compareVersionStartDocument,
                  compareVersionResourceIds, ishCompareVersionBaseline, compareVersionXmlProductDefinition, ishEventType, ishParameters);
                return eventId;
            }
            catch (Exception ex)
            {
                // The error path logs the exception first, then each input on its own line.
                // logicalId and compareVersionStartDocument appear in conformed form if they were
                // reassigned before the failure, and xmlParameters appears as left by validation.
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("outputFormat", outputFormat);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("resources", resources);
                LogService.ErrorVariables("baselineId", baselineId);
                LogService.ErrorVariables("baselineAutoCompleteMode", baselineAutoCompleteMode);
                LogService.ErrorVariables("workingLanguage", workingLanguage);
                LogService.ErrorVariables("workingResolution", workingResolution);
                LogService.ErrorVariables("fallbackLanguages", fallbackLanguages);
                LogService.ErrorVariables("resourceFallbackLanguages", resourceFallbackLanguages);
                LogService.ErrorVariables("illustrationFallbackLanguages", illustrationFallbackLanguages);
                LogService.ErrorVariables("xmlProductDefinition", xmlProductDefinition);
                LogService.ErrorVariables("compareVersion", compareVersion);
                LogService.ErrorVariables("compareVersionStartDocument", compareVersionStartDocument);
                LogService.ErrorVariables("compareVersionBaselineId", compareVersionBaselineId);
                LogService.ErrorVariables("compareVersionXmlProductDefinition", compareVersionXmlProductDefinition);
                LogService.ErrorVariables("eventType", eventType);
                LogService.ErrorVariables("xmlParameters", xmlParameters);
                LogService.ErrorVariables("eventId", eventId);
                // Whatever failed, the caller receives RalreRaException wrapping the original
                // exception.
                throw new RalreRaException(ex);
            }
            finally
            {
                // Closes the timing token from MethodEnter whether the try block returned or
                // threw.
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public long RaiseEventByIshLngRefs(List<long> lngRefs, string eventType)
        {
            // Entry logging here uses the dictionary overload of MethodEnter. The same dictionary
            // is passed to ErrorVariables in the catch block, so a parameter added to it appears
            // in both the entry and the error logs.
            var enterVariables = new Dictionary<string, object> { { "lngRefs", lngRefs }, { "eventType", eventType } };
            TimerToken timerToken = LogService.MethodEnter(enterVariables);
            long progressId = 0L;
            InitializeMethod();
            try
            {
                // The reference list is parsed before the event type, and the parsed list rather
                // than the raw one is what the business call receives.
                var l = StringParser.ParseLongList("lngRefs", lngRefs, false);
                IshLovValue e = BorderControl.Helpers.LOVValueParser.ParseEventType("eventType", eventType);
                // The business call also reports an event id through an out parameter, but this
                // method returns the progress id. If the call itself throws, progressId is still
                // zero when the catch block logs it.
                progressId = _documentObject.RaiseEventByIshLngRefs(l, e, out var eventId);

                return progressId;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(enterVariables);
                LogService.ErrorVariables("progressId", progressId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void Create(
          long folderRef,
          API.Enumerations.API25.ISHType ishType,
          ref string logicalId,
          ref string version,
          string language,
          string resolution,
          string xmlMetadata,
          string edt,
          byte[] data)
        {
            // Entry logging covers the seven scalar arguments. xmlMetadata goes to trace level on
            // the next line, and the data byte array is not logged.
            TimerToken timerToken = LogService.MethodEnter(
                new[] { "folderRef", "ishType", "logicalId", "version", "language", "resolution", "edt" }, new object[] { folderRef, ishType, logicalId, version, language, resolution, edt });
            LogService.TraceVariables("xmlMetadata", xmlMetadata);

            InitializeMethod();
            try
            {
                // Metadata is validated against ISHGeneralFields and built into an IshFields
                // collection before anything else is conformed. Its system fields are then checked
                // in create mode. A schema or system-field failure therefore stops the call before
                // logicalId, folderRef or version are examined.
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
                IshFields f = CreateIshFields(xmlMetadata);
                _documentObject.CheckSystemFields(f, crudMode.Create);
                // The conformed logicalId decides how folderRef is checked. A null or empty
                // conformed id takes the first branch, where folderRef is conformed with both
                // flags false. Any other id takes the second branch, with both flags true. For
                // example, a caller passing an empty logicalId gets the first branch.
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, true, false, true);
                long lngFolderRef;
                if (string.IsNullOrEmpty(logicalId))
                {
                    lngFolderRef = NumericStandard.Conform("folderRef", folderRef, false, false);
                }
                else
                {
                    lngFolderRef = NumericStandard.Conform("folderRef", folderRef, true, true);
                }
                // The API ISHType is converted to its core form with ToCore and wrapped in an
                // IshType under the name ishType before being passed on.
                IshType conformedIshType = new IshType("ishType", ishType.ToCore(), false);
                // All four version flags are true here, the only such combination in this class.
                // Language and resolution are parsed with their trailing flag true.
                IshVersion v = VersionParser.ParseVersion("version", version, true, true, true, true);
                IshLovValue la = LOVValueParser.ParseLanguage("language", language, true);
                IshLovValue re = LOVValueParser.ParseResolution("resolution", resolution, true);
                // edt is conformed with its flag true here. The check-in methods pass false.
                string edtId = StringStandard.ConformElementName("edt", edt, true);
                _documentObject.CheckSystemFields(f, crudMode.Create);
                // logicalId and v are passed by reference. The id the business layer leaves in
                // logicalId reaches the caller directly through the ref parameter. The version is
                // turned back into a string on the next line.
                _documentObject.Create(lngFolderRef, conformedIshType, ref logicalId, ref v, la, re, f, edtId, data);
                // version is rewritten from the parsed IshVersion only after a successful create.
                // If the call fails, the caller's ref string keeps the value it had on entry.
                version = v.ToString();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("folderRef", folderRef);
                LogService.ErrorVariables("ishType", ishType);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                LogService.ErrorVariables("edt", edt);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void Delete(
          string logicalId,
          string version,
          string language,
          string resolution,
          string xmlRequiredCurrentMetadata)
        {
            // Delete by logical id logs its four identifying strings on entry and the
            // required-current metadata at trace level.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "version", "language", "resolution" }, new object[] { logicalId, version, language, resolution });
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                // logicalId is conformed with flags false, true, false. The other logical-id
                // operations such as Update, SetMetadata, CheckOut and GetMetadata use the same
                // combination. Create and RaisePublishEvent pass different ones.
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                // version is parsed with flags true, false, true, true, the same combination used
                // by Update, SetMetadata, GetMetadata and GetObject.
                IshVersion v = VersionParser.ParseVersion("version", version, true, false, true, true);
                IshLovValue l = LOVValueParser.ParseLanguage("language", language, true);
                IshLovValue r = LOVValueParser.ParseResolution("resolution", resolution, true);
                // Required-current metadata is validated and parsed into IshRequiredCurrentFields.
                // Its system fields are checked with the single-argument overload, which takes no
                // crud mode.
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshRequiredCurrentFields f = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(f);
                // Three ThrowOnException layers wrap the business delete. Each names one exception
                // type and a factory that builds the replacement from the caught inner exception.
                // The innermost maps ObjectIsReleasedException to
                // AdministratorRightRequiredException. The middle maps
                // ObjectInReleasedPublicationException to LngIsReleasedException with logicalId
                // and the inner exception's reason parameter. The outer maps
                // LngIsCheckedOutBySameUserException to LngIsCheckedOutException with an empty
                // third argument. Any exception that then reaches the catch is wrapped again as
                // RalreRaException.
                ThrowOnException<LngIsCheckedOutBySameUserException>(delegate
                {
                    ThrowOnException<ObjectInReleasedPublicationException>(delegate
                    {
                        ThrowOnException<ObjectIsReleasedException>(delegate
                        {
                            _documentObject.Delete(logicalId, v, l, r, f);
                        },
                            innerException => new AdministratorRightRequiredException(innerException));
                    },
                        innerException => new LngIsReleasedException(innerException, logicalId, innerException.GetParameter("reason")));
                },
                    innerException => new LngIsCheckedOutException(innerException, logicalId, string.Empty));
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void Delete(long lngRef, string xmlRequiredCurrentMetadata)
        {
            // The lngRef overload of Delete mirrors the logical-id one, but conforms a single card
            // id instead of four identifying strings.
            TimerToken tt = LogService.MethodEnter(new[] { "lngRef" }, new object[] { lngRef });
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                // ConformCardId returns the value actually passed to the business layer. The raw
                // lngRef is used only for logging and, through ToString, as the identifier inside
                // the translated exceptions below.
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshRequiredCurrentFields f = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(f);
                // The same three translation layers as the logical-id Delete apply here. The only
                // difference is that each replacement carries lngRef rendered as a string in place
                // of a logical id.
                ThrowOnException<LngIsCheckedOutBySameUserException>(delegate
                {
                    ThrowOnException<ObjectInReleasedPublicationException>(delegate
                    {
                        ThrowOnException<ObjectIsReleasedException>(delegate
                        {
                            _documentObject.Delete(lngCardId, f);
                        },
                            innerException => new AdministratorRightRequiredException(innerException));
                    },
                        innerException => new LngIsReleasedException(innerException, lngRef.ToString(), innerException.GetParameter("reason")));
                },
                    innerException => new LngIsCheckedOutException(innerException, lngRef.ToString(), string.Empty));
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <inheritdoc />
        public void Update(
          long lngRef,
          string xmlMetadata,
          string xmlRequiredCurrentMetadata,
          string edt,
          byte[] data)
        {
            // Only lngRef and edt are logged on entry. Both XML arguments go to trace level, and
            // the data array is not logged.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRef", "edt" }, new object[] { lngRef, edt });
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                // The card id and the edt element name are conformed before either XML string is
                // validated. A bad id or edt is therefore reported ahead of any schema problem.
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                string edtId = StringStandard.ConformElementName("edt", edt, true);
                // Both XML arguments are validated against the same ISHGeneralFields schema but
                // become different collections. xmlMetadata becomes IshFields and is checked in
                // update mode. xmlRequiredCurrentMetadata becomes IshRequiredCurrentFields and is
                // checked with the overload that takes no mode.
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshFields f = CreateIshFields(xmlMetadata);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(f, crudMode.Update);
                _documentObject.CheckSystemFields(pf);
                // The replacement for ObjectInReleasedPublicationException is chosen from data
                // once, before the business call runs. A non-null array with at least one byte
                // selects AdministratorRightRequiredException; null or an empty array selects
                // NotPossibleOnFrozenBaselineException. For example, new byte[0] fails the Length
                // > 0 test and yields the frozen-baseline exception. Neither replacement receives
                // the inner exception, unlike the ObjectIsReleasedException mapping inside it.
                ThrowOnException<ObjectInReleasedPublicationException>(delegate
                {
                    ThrowOnException<ObjectIsReleasedException>(delegate
                    {
                        _documentObject.Update(lngCardId, f, pf, edtId, data);
                    },
                        innerException => new LngIsReleasedException(innerException, lngRef.ToString(), innerException.GetParameter("reason")));
                },
                    (data != null) && (data.Length > 0)
                    ? new Func<Exception, DalvoviaException>(innerException => new AdministratorRightRequiredException())
                    : new Func<Exception, DalvoviaException>(innerException => new NotPossibleOnFrozenBaselineException()));
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                LogService.ErrorVariables("edt", edt);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void Update(
          string logicalId,
          ref string version,
          string language,
          string resolution,
          string xmlMetadata,
          string xmlRequiredCurrentMetadata,
          string edt,
          byte[] data)
        {
            // Logical-id Update logs the identifying strings and edt on entry, and traces both XML
            // arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "version", "language", "resolution", "edt" }, new object[] { logicalId, version, language, resolution, edt });
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                // Conforming runs in the order logicalId, version, language, resolution, edt, and
                // only then the two schema validations. The first failing step ends the call
                // before the ones after it.
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                IshVersion vCurrent = VersionParser.ParseVersion("version", version, true, false, true, true);
                IshLovValue lovValueLanguage = LOVValueParser.ParseLanguage("language", language, true);
                IshLovValue lovValueResolution = LOVValueParser.ParseResolution("resolution", resolution, true);
                string edtId = StringStandard.ConformElementName("edt", edt, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshFields f = CreateIshFields(xmlMetadata);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(f, crudMode.Update);
                _documentObject.CheckSystemFields(pf);
                // Exception translation matches the lngRef overload of Update, including the
                // data-dependent choice for ObjectInReleasedPublicationException. Here
                // LngIsReleasedException carries the logicalId string.
                ThrowOnException<ObjectInReleasedPublicationException>(delegate
                {
                    ThrowOnException<ObjectIsReleasedException>(delegate
                    {
                        _documentObject.Update(logicalId, ref vCurrent, lovValueLanguage, lovValueResolution, f, pf, edtId, data);
                    },
                        innerException => new LngIsReleasedException(innerException, logicalId, innerException.GetParameter("reason")));
                },
                    (data != null) && (data.Length > 0)
                    ? new Func<Exception, DalvoviaException>(innerException => new AdministratorRightRequiredException())
                    : new Func<Exception, DalvoviaException>(innerException => new NotPossibleOnFrozenBaselineException()));

                // vCurrent was passed by reference into the business update. It is copied back
                // into the caller's version string only after both translation layers completed
                // without an exception.
                version = vCurrent.ToString();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                LogService.ErrorVariables("edt", edt);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void SetMetadata(long lngRef, string xmlMetadata, string xmlRequiredCurrentMetadata)
        {
            // Metadata-only update by card id. It takes no edt or data, and traces both XML
            // arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRef" }, new object[] { lngRef });
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                // The card id is conformed first, then both XML strings are validated and built
                // into collections, exactly as in the lngRef Update.
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshFields f = CreateIshFields(xmlMetadata);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(f, crudMode.Update);
                _documentObject.CheckSystemFields(pf);
                // Uses the same two layers as Update, but without a data argument the outer
                // ObjectInReleasedPublicationException mapping is fixed to
                // NotPossibleOnFrozenBaselineException. The inner ObjectIsReleasedException
                // mapping still yields LngIsReleasedException with lngRef and the reason
                // parameter.
                ThrowOnException<ObjectInReleasedPublicationException>(
                    () => ThrowOnException<ObjectIsReleasedException>(() => _documentObject.SetMetadata(lngCardId, f, pf),
                        innerException => new LngIsReleasedException(innerException, lngRef.ToString(), innerException.GetParameter("reason"))),
                    innerException => new NotPossibleOnFrozenBaselineException());
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void SetMetadata(
          string logicalId,
          ref string version,
          string language,
          string resolution,
          string xmlMetadata,
          string xmlRequiredCurrentMetadata)
        {
            // Logical-id SetMetadata logs the four identifying strings on entry and traces the two
            // XML arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "version", "language", "resolution" }, new object[] { logicalId, version, language, resolution });
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                // Version, language and resolution use the same flags as Update by logical id.
                IshVersion v = VersionParser.ParseVersion("version", version, true, false, true, true);
                IshLovValue lovValueLanguage = LOVValueParser.ParseLanguage("language", language, true);
                IshLovValue lovValueResolution = LOVValueParser.ParseResolution("resolution", resolution, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshFields f = CreateIshFields(xmlMetadata);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(f, crudMode.Update);
                _documentObject.CheckSystemFields(pf);
                // The translation layers match the lngRef SetMetadata, with logicalId in place of
                // the card id. The parsed version travels by reference into the business call.
                ThrowOnException<ObjectInReleasedPublicationException>(
                    () => ThrowOnException<ObjectIsReleasedException>(() => _documentObject.SetMetadata(logicalId, ref v, lovValueLanguage, lovValueResolution, f, pf),
                        innerException => new LngIsReleasedException(innerException, logicalId, innerException.GetParameter("reason"))),
                    innerException => new NotPossibleOnFrozenBaselineException());

                // version is written back only after the business call and both translation layers
                // complete without an exception.
                version = v.ToString();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Serves callers of the out-parameter form. It adds no logging of its own, and any
        /// RalreRaException from the returning overload passes through unchanged.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void SetMetadata(List<long> lngRefs, string xmlMetadata, string xmlRequiredCurrentMetadata, out string xmlErrorReport)
        {
            xmlErrorReport = SetMetadata(lngRefs, xmlMetadata, xmlRequiredCurrentMetadata);
        }

        /// <inheritdoc />
        public string SetMetadata(List<long> lngRefs, string xmlMetadata, string xmlRequiredCurrentMetadata)
        {
            // Batch metadata update over card ids. The metadata and required-current metadata
            // apply to every reference in the list.
            TimerToken tt = LogService.MethodEnter(new[] { "lngRefs" }, new object[] { lngRefs });
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                // The reference list is parsed before the XML validations, and the parsed list is
                // what the business call receives.
                var l = StringParser.ParseLongList("lngRefs", lngRefs, false);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshFields f = CreateIshFields(xmlMetadata);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(f, crudMode.Update);
                _documentObject.CheckSystemFields(pf);
                // The batch business call returns an error report object instead of void. No
                // ThrowOnException translation wraps it, unlike the single-object SetMetadata
                // overloads. The report becomes the caller's result through GetXml.
                var errorReport = _documentObject.SetMetadata(l, f, pf);
                var xmlErrorReport = errorReport.GetXml();
                // The report XML is validated by reference against ISHLogObject with the final
                // flag false, whereas the inbound XML arguments in this class pass true. The
                // string returned is the one left by that validation.
                BorderControl.Schema.Validate(SchemaId.ISHLogObject, "xmlErrorReport", ref xmlErrorReport, false);
                return xmlErrorReport;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRefs", lngRefs);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <inheritdoc />
        public void UndoCheckOut(long lngRef, string xmlRequiredCurrentMetadata)
        {
            // UndoCheckOut by card id logs lngRef and traces the required-current metadata.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRef" }, new object[] { lngRef });
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                // Only required-current metadata is taken here, so a single
                // IshRequiredCurrentFields collection is built and checked.
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(pf);
                // Only ObjectIsReleasedException is translated, to LngIsReleasedException with
                // lngRef and the reason parameter. No ObjectInReleasedPublicationException layer
                // wraps either UndoCheckOut overload.
                ThrowOnException<ObjectIsReleasedException>(() => _documentObject.UndoCheckOut(lngCardId, pf),
                    innerException => new LngIsReleasedException(innerException, lngRef.ToString(), innerException.GetParameter("reason")));
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void UndoCheckOut(
          string logicalId,
          string version,
          string language,
          string resolution,
          string xmlRequiredCurrentMetadata)
        {
            // Logical-id UndoCheckOut logs the four identifying strings and traces the
            // required-current metadata.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "version", "language", "resolution" }, new object[] { logicalId, version, language, resolution });
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                // version and language are parsed with all flags false, unlike Delete and Update,
                // which pass true as the first flag of each. Resolution keeps its true flag.
                // version is not a ref parameter here, so nothing is written back to the caller.
                IshVersion ishVersion = VersionParser.ParseVersion("version", version, false, false, false, false);
                IshLovValue languageLovValue = LOVValueParser.ParseLanguage("language", language, false);
                IshLovValue resolutionLovValue = LOVValueParser.ParseResolution("resolution", resolution, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(pf);
                // The business call receives the parsed version directly, and the single
                // translation layer maps ObjectIsReleasedException to LngIsReleasedException
                // carrying logicalId.
                ThrowOnException<ObjectIsReleasedException>(() => _documentObject.UndoCheckOut(logicalId, ishVersion, languageLovValue, resolutionLovValue, pf),
                    innerException => new LngIsReleasedException(innerException, logicalId, innerException.GetParameter("reason")));
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void CheckIn(
          long lngRef,
          string xmlMetadata,
          string xmlRequiredCurrentMetadata,
          string edt,
          byte[] data)
        {
            // Check-in by card id logs lngRef and edt on entry, and traces both XML arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRef", "edt" }, new object[] { lngRef, edt });
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                // edt is conformed with its flag false here, while Create and Update pass true.
                string edtId = StringStandard.ConformElementName("edt", edt, false);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                // Fields are built and checked exactly as in Update: IshFields in update mode,
                // then the required-current fields without a mode.
                IshFields f = CreateIshFields(xmlMetadata);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(f, crudMode.Update);
                _documentObject.CheckSystemFields(pf);
                // No released-object translation wraps check-in, so business exceptions reach the
                // caller only as RalreRaException.
                _documentObject.CheckIn(lngCardId, f, pf, edtId, data);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                LogService.ErrorVariables("edt", edt);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void CheckIn(
          string logicalId,
          string version,
          string language,
          string resolution,
          string xmlMetadata,
          string xmlRequiredCurrentMetadata,
          string edt,
          byte[] data)
        {
            // Logical-id CheckIn logs the identifying strings and edt, and traces both XML
            // arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "version", "language", "resolution", "edt" }, new object[] { logicalId, version, language, resolution, edt });
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);

            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                // Version and language use the all-false flags also seen in UndoCheckOut, and edt
                // is conformed with false as in the lngRef overload.
                IshVersion vCurrent = VersionParser.ParseVersion("version", version, false, false, false, false);
                IshLovValue lovValueLanguage = LOVValueParser.ParseLanguage("language", language, false);
                IshLovValue lovValueResolution = LOVValueParser.ParseResolution("resolution", resolution, true);
                string edtId = StringStandard.ConformElementName("edt", edt, false);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshFields f = CreateIshFields(xmlMetadata);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                _documentObject.CheckSystemFields(f, crudMode.Update);
                _documentObject.CheckSystemFields(pf);
                // vCurrent is passed without ref and version is a plain parameter, so no resolved
                // version is returned to the caller. No translation layer wraps this call either.
                _documentObject.CheckIn(logicalId, vCurrent, lovValueLanguage, lovValueResolution, f, pf, edtId, data);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                LogService.ErrorVariables("edt", edt);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <summary>
        /// Forwards to the value-returning CheckOut by card id and assigns its XML result to the
        /// out parameter. The returning overload does the logging and error wrapping.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void CheckOut(
          long lngRef,
          string xmlRequiredCurrentMetadata,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = CheckOut(lngRef, xmlRequiredCurrentMetadata, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string CheckOut(
          long lngRef,
          string xmlRequiredCurrentMetadata,
          string xmlRequestedMetadata)
        {
            // Check-out by card id logs lngRef and traces both XML arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRef" }, new object[] { lngRef });
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                // The required-current metadata is validated against ISHGeneralFields, while the
                // requested metadata is validated against ISHGeneralRequestedFields. Each becomes
                // its own collection, and both collections are checked before the call.
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(rf);
                _documentObject.CheckSystemFields(pf);
                // Both translation layers map to LngIsReleasedException carrying lngRef and the
                // inner reason parameter. The outer ThrowOnException overload takes IshObjects as
                // a second type argument and returns the business result. That result is
                // serialized with ToString(rf), so the requested-fields collection is passed to
                // the serializer.
                string xmlObjectList = ThrowOnException<ObjectInReleasedPublicationException, IshObjects>(
                    () => ThrowOnException<ObjectIsReleasedException, IshObjects>(() => _documentObject.CheckOut(lngCardId, pf, rf),
                        innerException => new LngIsReleasedException(innerException, lngRef.ToString(), innerException.GetParameter("reason"))),
                    innerException => new LngIsReleasedException(innerException, lngRef.ToString(), innerException.GetParameter("reason"))).ToString(rf);
                // The outgoing object list is validated against the ISHObjects schema before it is
                // returned.
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the value-returning logical-id CheckOut, passing version by reference so the
        /// resolved version still reaches the caller.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void CheckOut(
          string logicalId,
          ref string version,
          string language,
          string resolution,
          string xmlRequiredCurrentMetadata,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = CheckOut(logicalId, ref version, language, resolution, xmlRequiredCurrentMetadata, xmlRequestedMetadata);
        }

        /// <inheritdoc />
        public string CheckOut(
          string logicalId,
          ref string version,
          string language,
          string resolution,
          string xmlRequiredCurrentMetadata,
          string xmlRequestedMetadata)
        {
            // Logical-id CheckOut logs the identifying strings and traces both XML arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "version", "language", "resolution" }, new object[] { logicalId, version, language, resolution });
            LogService.TraceVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                // version is parsed with flags false, false, true, true, and language with false.
                // This combination is between the all-false parse of UndoCheckOut and the
                // true-first parse of GetMetadata.
                IshVersion ishVersion = VersionParser.ParseVersion("version", version, false, false, true, true);
                IshLovValue languageLovValue = LOVValueParser.ParseLanguage("language", language, false);
                IshLovValue resolutionLovValue = LOVValueParser.ParseResolution("resolution", resolution, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequiredCurrentFields pf = CreateIshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(pf);
                _documentObject.CheckSystemFields(rf);
                // The translation layers match the lngRef CheckOut, with logicalId inside the
                // replacement exceptions. The result is kept as IshObjects so version can be
                // copied back before serialization.
                IshObjects docObjects = ThrowOnException<ObjectInReleasedPublicationException, IshObjects>(
                    () => ThrowOnException<ObjectIsReleasedException, IshObjects>(() => _documentObject.CheckOut(logicalId, ref ishVersion, languageLovValue, resolutionLovValue, pf, rf),
                        innerException => new LngIsReleasedException(innerException, logicalId, innerException.GetParameter("reason"))),
                    innerException => new LngIsReleasedException(innerException, logicalId, innerException.GetParameter("reason")));
                // version is assigned before the object list is serialized and validated. If
                // output validation then fails, the caller's ref version has already been updated
                // when RalreRaException arrives.
                version = ishVersion.ToString();
                string xmlObjectList = docObjects.ToString(rf);
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <summary>
        /// Forwards to the value-returning RetrieveMetadata and assigns its XML to the out
        /// parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveMetadata(
          List<string> logicalIds,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = RetrieveMetadata(logicalIds, statusFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string RetrieveMetadata(
          List<string> logicalIds,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata)
        {
            // Retrieval by logical ids logs the ids and status filter on entry, and traces both
            // XML arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalIds", "statusFilter" }, new object[] { logicalIds, statusFilter });
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                string xmlObjectList;
                // logicalIds are parsed and then conformed. If the resulting list is empty, the
                // method skips both XML validations, builds no field collections, and returns an
                // empty IshObjects serialized with the parameterless ToString. For example, when
                // no ids remain, a malformed xmlMetadataFilter is never validated and no schema
                // error is raised.
                var l = StringStandard.ConformContentObjectId("logicalIds", StringParser.ParseStringList("logicalIds", logicalIds, false, true), false, true);
                if (l.Count > 0)
                {
                    BorderControl.Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                    BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                    IshFilterFields mdf = CreateIshFilterFields(xmlMetadataFilter);
                    IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                    _documentObject.CheckSystemFields(mdf);
                    _documentObject.CheckSystemFields(rf);
                    // statusFilter is converted with ToCore. The result is serialized with
                    // ToString(rf), so the requested fields are passed to the serializer.
                    xmlObjectList = _documentObject.RetrieveMetadata(l, statusFilter.ToCore(), mdf, rf, false).ToString(rf);
                }
                else
                {
                    xmlObjectList = new IshObjects().ToString();
                }
                // Output validation against ISHObjects runs after both branches, so the empty list
                // built above is checked the same way as a real result.
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalIds", logicalIds);
                LogService.ErrorVariables("statusFilter", statusFilter.ToString());
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <summary>
        /// This obsolete form supplies ISHNoStatusFilter and an empty filter string, then calls the
        /// four-argument returning overload directly.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveMetadataByIshLngRefs(List<long> lngRefs, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = RetrieveMetadataByIshLngRefs(lngRefs, StatusFilter.ISHNoStatusFilter, "", xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string RetrieveMetadataByIshLngRefs(List<long> lngRefs, string xmlRequestedMetadata)
        {
            // Fills in ISHNoStatusFilter and an empty filter string. The empty filter still passes
            // through ISHGeneralFilterFields validation in the overload it calls. Entry logging
            // and error wrapping happen in that overload, not here.
            return RetrieveMetadataByIshLngRefs(lngRefs, StatusFilter.ISHNoStatusFilter, "", xmlRequestedMetadata);
        }
        /// <summary>
        /// Forwards to the four-argument returning overload and assigns its XML to the out
        /// parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveMetadataByIshLngRefs(
          List<long> lngRefs,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = RetrieveMetadataByIshLngRefs(lngRefs, statusFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string RetrieveMetadataByIshLngRefs(
          List<long> lngRefs,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata)
        {
            // Retrieval by card ids logs the list and status filter on entry, and traces both XML
            // arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRefs", "statusFilter" }, new object[] { lngRefs, statusFilter });
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // Unlike the logical-id query, there is no count check here. The parsed list goes
                // to the business layer whatever its size, and both XML arguments are validated
                // regardless.
                var l = StringParser.ParseLongList("lngRefs", lngRefs, false);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshFilterFields mdf = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(mdf);
                _documentObject.CheckSystemFields(rf);
                // As in RetrieveMetadata, statusFilter is converted with ToCore and the result is
                // serialized with the requested fields before ISHObjects validation.
                string xmlObjectList = _documentObject.RetrieveMetadataByIshLngRefs(l, statusFilter.ToCore(), mdf, rf, false).ToString(rf);
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRefs", lngRefs);
                LogService.ErrorVariables("statusFilter", statusFilter.ToString());
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <summary>
        /// Forwards to the returning RetrieveMetadataByIshVersionRefs and assigns its XML to the
        /// out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveMetadataByIshVersionRefs(
          List<long> versionRefs,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = RetrieveMetadataByIshVersionRefs(versionRefs, statusFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string RetrieveMetadataByIshVersionRefs(
          List<long> versionRefs,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata)
        {
            // Retrieval by version references logs the list and status filter, and traces both XML
            // arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "versionRefs", "statusFilter" }, new object[] { versionRefs, statusFilter });
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // Version references take the same empty-list shortcut as RetrieveMetadata.
                // Because they are numbers, they have only a parse pass and no conform pass.
                var l = StringParser.ParseLongList("versionRefs", versionRefs, false);
                string xmlObjectList;
                if (l.Count > 0)
                {
                    BorderControl.Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                    BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                    IshFilterFields mdf = CreateIshFilterFields(xmlMetadataFilter);
                    IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                    _documentObject.CheckSystemFields(mdf);
                    _documentObject.CheckSystemFields(rf);
                    xmlObjectList = _documentObject.RetrieveMetadataByIshVersionRefs(l, statusFilter.ToCore(), mdf, rf, false).ToString(rf);
                }
                else
                {
                    xmlObjectList = new IshObjects().ToString();
                }
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("versionRefs", versionRefs);
                LogService.ErrorVariables("statusFilter", statusFilter.ToString());
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <summary>
        /// Forwards to the returning RetrieveVersionMetadata and assigns its XML to the out
        /// parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveVersionMetadata(
          List<string> logicalIds,
          string version,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = RetrieveVersionMetadata(logicalIds, version, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string RetrieveVersionMetadata(
          List<string> logicalIds,
          string version,
          string xmlRequestedMetadata)
        {
            // Logs the logical ids and version on entry. This query takes no status or metadata
            // filter.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalIds", "version" }, new object[] { logicalIds, version });
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                string xmlObjectList;
                // When the conformed list is empty, neither the version nor the requested metadata
                // is parsed. An invalid version string is then not reported, and an empty
                // IshObjects is returned.
                var l = StringStandard.ConformContentObjectId("logicalIds", StringParser.ParseStringList("logicalIds", logicalIds, false, true), false, true);
                if (l.Count > 0)
                {
                    // version is parsed with flags false, false, true, false.
                    // RetrieveLanguageMetadata uses the same flags except that its last one is
                    // true.
                    IshVersion vCurrent = VersionParser.ParseVersion("version", version, false, false, true, false);
                    BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                    IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                    // Requested metadata may not reach language level. If MaximumLevel on the
                    // requested fields returns Language, the call fails with InvalidValueException
                    // naming lng. This is the opposite test to RetrieveLanguageMetadata, which
                    // requires Language whenever any field is requested.
                    if (rf.MaximumLevel() == ISHLevel.Language)
                    {
                        throw new InvalidValueException("lng", "Only logical and version level are allowed in the requested metadata. ");
                    }
                    _documentObject.CheckSystemFields(rf);
                    xmlObjectList = _documentObject.RetrieveVersionMetadata(l, vCurrent, rf).ToString(rf);
                }
                else
                {
                    xmlObjectList = new IshObjects().ToString();
                }
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalIds", logicalIds);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning RetrieveLanguageMetadata and assigns its XML to the out
        /// parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveLanguageMetadata(
          List<string> logicalIds,
          string version,
          List<string> languages,
          List<string> resolutions,
          StatusFilter statusFilter,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = RetrieveLanguageMetadata(logicalIds, version, languages, resolutions, statusFilter, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string RetrieveLanguageMetadata(
          List<string> logicalIds,
          string version,
          List<string> languages,
          List<string> resolutions,
          StatusFilter statusFilter,
          string xmlRequestedMetadata)
        {
            // Logs the ids, version, language and resolution lists, and the status filter on
            // entry. It traces the requested metadata.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalIds", "version", "languages", "resolutions", "statusFilter" }, new object[] { logicalIds, version, languages, resolutions, statusFilter });
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                string xmlObjectList;
                var l = StringStandard.ConformContentObjectId("logicalIds", StringParser.ParseStringList("logicalIds", logicalIds, false, true), false, true);
                if (l.Count > 0)
                {
                    // Inside the non-empty branch, version, the language list and the resolution
                    // list are parsed in that order. The lists become IshLovValues with their
                    // trailing flag true.
                    IshVersion vCurrent = VersionParser.ParseVersion("version", version, false, false, true, true);
                    IshLovValues lovValueLanguageList = LOVValueParser.ParseLanguage("languages", languages, true);
                    IshLovValues lovValueResolutionList = LOVValueParser.ParseResolution("resolutions", resolutions, true);
                    BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                    IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                    // An empty requested-fields collection passes, because the Count > 0 test
                    // short-circuits before MaximumLevel is called. A non-empty collection must
                    // have Language as its maximum level. For example, a collection holding one
                    // field whose MaximumLevel result is not Language has Count 1 and fails the
                    // level test, so InvalidValueException is thrown.
                    if ((rf.Count > 0) && (rf.MaximumLevel() != ISHLevel.Language))
                    {
                        throw new InvalidValueException("lng", "The requested metadata must contain at least one field of the level 'lng' for example 'DOC-LANGUAGE'. ");
                    }
                    _documentObject.CheckSystemFields(rf);
                    xmlObjectList = _documentObject.RetrieveLanguageMetadata(l, vCurrent, lovValueLanguageList, lovValueResolutionList, statusFilter.ToCore(), rf).ToString(rf);
                }
                else
                {
                    xmlObjectList = new IshObjects().ToString();
                }
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalIds", logicalIds);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("resolutions", resolutions);
                LogService.ErrorVariables("statusFilter", statusFilter.ToString());
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning Find and assigns its XML to the out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void Find(
          string ishTypeFilter,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = Find(ishTypeFilter, statusFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string Find(
          string ishTypeFilter,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata)
        {
            // Find logs the type filter and status filter on entry, and traces both XML arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "ishTypeFilter", "statusFilter" }, new object[] { ishTypeFilter, statusFilter });
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // Find takes no object ids. ishTypeFilter is parsed from a single string into a
                // type list with its flag true. That list, the converted statusFilter and the two
                // field collections are the only search inputs passed on.
                var l = StringParser.ParseIshTypeList("ishTypeFilter", ishTypeFilter, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshFilterFields mdf = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(mdf);
                _documentObject.CheckSystemFields(rf);
                string xmlObjectList = _documentObject.Find(l, statusFilter.ToCore(), mdf, rf, false).ToString(rf);
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("ishTypeFilter", ishTypeFilter);
                LogService.ErrorVariables("statusFilter", statusFilter.ToString());
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning GetMetadata, passing version by reference so the resolved
        /// version reaches the caller.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetMetadata(
          string logicalId,
          ref string version,
          string language,
          string resolution,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = GetMetadata(logicalId, ref version, language, resolution, xmlRequestedMetadata);
        }

        /// <inheritdoc />
        public string GetMetadata(
          string logicalId,
          ref string version,
          string language,
          string resolution,
          string xmlRequestedMetadata)
        {
            // GetMetadata by logical id logs the identifying strings and traces the requested
            // metadata.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "version", "language", "resolution" }, new object[] { logicalId, version, language, resolution });
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // Identification uses the same conform and parse flags as Delete and Update by
                // logical id.
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                IshVersion v = VersionParser.ParseVersion("version", version, true, false, true, true);
                IshLovValue l = LOVValueParser.ParseLanguage("language", language, true);
                IshLovValue r = LOVValueParser.ParseResolution("resolution", resolution, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(rf);
                // The business call takes the version by reference, and the result is serialized
                // before version is copied back. If the ISHObjects validation on the next lines
                // fails, the caller's ref version has already been updated.
                string xmlObjectList = _documentObject.GetMetadata(logicalId, ref v, l, r, rf, false).ToString(rf);
                version = v.ToString();
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public bool TryGetMetadata(
          string logicalId,
          ref string version,
          string language,
          string resolution,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            // TryGetMetadata logs like GetMetadata, and runs the same parsing and validation up to
            // the business call.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "version", "language", "resolution" }, new object[] { logicalId, version, language, resolution });
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // The out string is set to empty at the top of the try, so the false return below
                // leaves it assigned. When the business TryGetMetadata reports false, version is
                // also left as the caller passed it.
                xmlObjectList = string.Empty;
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                IshVersion v = VersionParser.ParseVersion("version", version, true, false, true, true);
                IshLovValue l = LOVValueParser.ParseLanguage("language", language, true);
                IshLovValue r = LOVValueParser.ParseResolution("resolution", resolution, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(rf);
                IshObjects xmlObjects;
                // A missing object returns false instead of throwing. Invalid input still throws
                // RalreRaException.
                if (_documentObject.TryGetMetadata(logicalId, ref v, l, r, rf, out xmlObjects))
                {
                    // On success the result is serialized with the requested fields, and version
                    // is written back before output validation, matching GetMetadata.
                    xmlObjectList = xmlObjects.ToString(rf);
                    version = v.ToString();
                    BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <summary>
        /// Forwards to the returning GetMetadata by card id and assigns its XML to the out
        /// parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetMetadata(long lngRef, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = GetMetadata(lngRef, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string GetMetadata(long lngRef, string xmlRequestedMetadata)
        {
            // GetMetadata by card id logs lngRef and traces the requested metadata.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRef" }, new object[] { lngRef });
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // The card id alone selects the object, so only the requested fields are validated
                // and checked before the call.
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(rf);
                string xmlObjectList = _documentObject.GetMetadata(lngCardId, rf, false).ToString(rf);
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning RetrieveRevisionInfo and assigns its XML to the out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveRevisionInfo(List<long> lngRefs, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = RetrieveRevisionInfo(lngRefs, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string RetrieveRevisionInfo(List<long> lngRefs, string xmlRequestedMetadata)
        {
            // RetrieveRevisionInfo logs the reference list and traces the requested metadata.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRefs" }, new object[] { lngRefs });
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                var l = StringParser.ParseLongList("lngRefs", lngRefs, false);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(rf);
                // Revision info is validated against ISHObjectsRevisionInfo rather than the
                // ISHObjects schema used by the other object-list queries.
                string xmlObjectList = _documentObject.RetrieveRevisionInfo(l, rf, false).ToString(rf);
                BorderControl.Schema.Validate(SchemaId.ISHObjectsRevisionInfo, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRefs", lngRefs);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning ContainingLogicalId and assigns its XML to the out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void ContainingLogicalId(
          string logicalId,
          LinkType linkType,
          string ishTypeFilter,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = ContainingLogicalId(logicalId, linkType, ishTypeFilter, statusFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }

        /// <inheritdoc />
        public string ContainingLogicalId(
          string logicalId,
          LinkType linkType,
          string ishTypeFilter,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata)
        {
            // ContainingLogicalId logs the id, link type, type filter and status filter, and
            // traces both XML arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "linkType", "ishTypeFilter", "statusFilter" }, new object[] { logicalId, linkType, ishTypeFilter, statusFilter });
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // The conformed id is kept in its own variable, so unlike most methods here, the
                // error log reports the caller's original logicalId.
                string conformedLogicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                var l = StringParser.ParseIshTypeList("ishTypeFilter", ishTypeFilter, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshFilterFields ff = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(ff);
                _documentObject.CheckSystemFields(rf);
                // linkType is mapped to IshLinkType by ToBusinessLinkType inside the try. An
                // unmapped value therefore reaches the caller as RalreRaException like any other
                // failure.
                string xmlObjectList = _documentObject.ContainingLogicalId(conformedLogicalId, ToBusinessLinkType(linkType), l, statusFilter.ToCore(), ff, rf).ToString(rf);
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("ishTypeFilter", ishTypeFilter);
                LogService.ErrorVariables("statusFilter", statusFilter.ToString());
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning ContainingCondition and assigns its XML to the out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void ContainingCondition(
          string conditionName,
          string conditionValue,
          string ishTypeFilter,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = ContainingCondition(conditionName, conditionValue, ishTypeFilter, statusFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }

        /// <inheritdoc />
        public string ContainingCondition(
          string conditionName,
          string conditionValue,
          string ishTypeFilter,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata)
        {
            // ContainingCondition logs the condition name and value, the type filter and the
            // status filter, and traces both XML arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "conditionName", "conditionValue", "ishTypeFilter", "statusFilter" }, new object[] { conditionName, conditionValue, ishTypeFilter, statusFilter });
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // conditionName is parsed with its first flag false and conditionValue with true.
                // Both are reassigned, so the error log shows the parsed values if a later step
                // fails.
                conditionName = StringParser.ParseString("conditionName", conditionName, false, true);
                conditionValue = StringParser.ParseString("conditionValue", conditionValue, true, true);
                var l = StringParser.ParseIshTypeList("ishTypeFilter", ishTypeFilter, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshFilterFields ff = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(ff);
                _documentObject.CheckSystemFields(rf);
                // The parsed condition pair, the type list and the converted status filter go to
                // the business layer with both field collections, and the result is serialized
                // with the requested fields.
                string xmlObjectList = _documentObject.ContainingCondition(conditionName, conditionValue, l, statusFilter.ToCore(), ff, rf).ToString(rf);
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("conditionName", conditionName);
                LogService.ErrorVariables("conditionValue", conditionValue);
                LogService.ErrorVariables("ishTypeFilter", ishTypeFilter);
                LogService.ErrorVariables("statusFilter", statusFilter.ToString());
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning ContainingVariable and assigns its XML to the out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void ContainingVariable(
          string variable,
          string ishTypeFilter,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = ContainingVariable(variable, ishTypeFilter, statusFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }

        /// <inheritdoc />
        public string ContainingVariable(
          string variable,
          string ishTypeFilter,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlRequestedMetadata)
        {
            // ContainingVariable logs the variable, type filter and status filter, and traces both
            // XML arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "variable", "ishTypeFilter", "statusFilter" }, new object[] { variable, ishTypeFilter, statusFilter });
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // variable is parsed with the same flags as conditionName in ContainingCondition.
                // The rest of the pipeline is the same apart from the business method called.
                variable = StringParser.ParseString("variable", variable, false, true);
                var l = StringParser.ParseIshTypeList("ishTypeFilter", ishTypeFilter, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshFilterFields ff = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(ff);
                _documentObject.CheckSystemFields(rf);
                string xmlObjectList = _documentObject.ContainingVariable(variable, l, statusFilter.ToCore(), ff, rf).ToString(rf);
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("variable", variable);
                LogService.ErrorVariables("ishTypeFilter", ishTypeFilter);
                LogService.ErrorVariables("statusFilter", statusFilter.ToString());
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning GetChildren and assigns its list to the out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetChildren(long lngRef, LinkType linkType, out List<string> logicalIds)
        {
            logicalIds = GetChildren(lngRef, linkType);
        }
        /// <inheritdoc />
        public List<string> GetChildren(long lngRef, LinkType linkType)
        {
            // GetChildren takes no XML. It logs only lngRef and linkType, and it returns no XML.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRef", "linkType" }, new object[] { lngRef, linkType });
            InitializeMethod();
            try
            {
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                // The business layer's list of logical ids is returned as is, with no
                // serialization and no schema validation of the result.
                return _documentObject.GetChildren(lngCardId, ToBusinessLinkType(linkType));
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void FolderLocation(string logicalId, out BaseFolder baseFolder, out List<string> folderPath, out List<long> folderRefs)
        {
            // FolderLocation logs only logicalId on entry.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId" }, new object[] { logicalId });
            InitializeMethod();
            try
            {
                // logicalId is conformed with all three flags false.
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, false, false);
                Dalvovia.RalreRa.Core.BaseFolder businessBaseFolder;
                // folderPath and folderRefs are filled directly by the business call. The base
                // folder arrives as a Core.BaseFolder and is converted to the API type with
                // ToAPI25 before it is assigned to the out parameter.
                _documentObject.FolderLocation(logicalId, out businessBaseFolder, out folderPath, out folderRefs, false);
                baseFolder = businessBaseFolder.ToAPI25();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning FolderLocations and assigns its XML to the out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void FolderLocations(List<string> logicalIds, out string xmlObjLocationList)
        {
            xmlObjLocationList = FolderLocations(logicalIds);
        }
        /// <inheritdoc />
        public string FolderLocations(List<string> logicalIds)
        {
            // FolderLocations logs the id list on entry.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalIds" }, new object[] { logicalIds });
            InitializeMethod();
            try
            {
                string xmlObjLocationList;
                // An empty conformed list returns an empty IshObjectsFolderLocation without
                // calling the business layer. Both branches are validated against
                // ISHObjectsFolderLocation rather than ISHObjects.
                var l = StringStandard.ConformContentObjectId("logicalIds", StringParser.ParseStringList("logicalIds", logicalIds, false, true), false, true);
                if (l.Count > 0)
                {
                    xmlObjLocationList = _documentObject.FolderLocations(l).ToString();
                }
                else
                {
                    xmlObjLocationList = new IshObjectsFolderLocation().ToString();
                }
                BorderControl.Schema.Validate(SchemaId.ISHObjectsFolderLocation, "xmlObjLocationList", xmlObjLocationList);
                return xmlObjLocationList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalIds", logicalIds);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning GetDataObjectInfoByIshLngRef and assigns its XML to the out
        /// parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetDataObjectInfoByIshLngRef(long lngRef, out string xmlIshDataObjects)
        {
            xmlIshDataObjects = GetDataObjectInfoByIshLngRef(lngRef);
        }

        /// <inheritdoc />
        public string GetDataObjectInfoByIshLngRef(long lngRef)
        {
            // GetDataObjectInfoByIshLngRef logs lngRef on entry.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRef" }, new object[] { lngRef });
            InitializeMethod();
            try
            {
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                // The data-object info is serialized with the parameterless ToString, because no
                // requested-fields collection is taken here. It is then validated against
                // ISHDataObjects.
                string xmlIshDataObjects = _documentObject.GetDataObjectInfoByIshLngRef(lngCardId).ToString();
                BorderControl.Schema.Validate(SchemaId.ISHDataObjects, "xmlIshDataObjects", xmlIshDataObjects);
                return xmlIshDataObjects;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning RetrieveDataObjectInfoByIshLngRefs and assigns its XML to the
        /// out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveDataObjectInfoByIshLngRefs(
          List<long> lngRefs,
          out string xmlIshDataObjects)
        {
            xmlIshDataObjects = RetrieveDataObjectInfoByIshLngRefs(lngRefs);
        }
        /// <inheritdoc />
        public string RetrieveDataObjectInfoByIshLngRefs(List<long> lngRefs)
        {
            // RetrieveDataObjectInfoByIshLngRefs logs the reference list on entry.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRefs" }, new object[] { lngRefs });
            InitializeMethod();
            try
            {
                // The list version of the data-object info call parses the references and
                // serializes the result with the parameterless ToString. It validates against the
                // same ISHDataObjects schema as the single-reference call.
                var l = StringParser.ParseLongList("lngRefs", lngRefs, false);
                string xmlIshDataObjects = _documentObject.RetrieveDataObjectInfoByIshLngRefs(l).ToString();
                BorderControl.Schema.Validate(SchemaId.ISHDataObjects, "xmlIshDataObjects", xmlIshDataObjects);
                return xmlIshDataObjects;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRefs", lngRefs);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning GetObject, passing version by reference so the resolved
        /// version reaches the caller.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetObject(
          string logicalId,
          ref string version,
          string language,
          string resolution,
          string xmlProductDefinition,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = GetObject(logicalId, ref version, language, resolution, xmlProductDefinition, xmlRequestedMetadata);
        }

        /// <inheritdoc />
        public string GetObject(
          string logicalId,
          ref string version,
          string language,
          string resolution,
          string xmlProductDefinition,
          string xmlRequestedMetadata)
        {
            // GetObject logs the identifying strings, and traces the product definition and the
            // requested metadata.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "version", "language", "resolution" }, new object[] { logicalId, version, language, resolution });
            LogService.TraceVariables("xmlProductDefinition", xmlProductDefinition);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                IshVersion v = VersionParser.ParseVersion("version", version, true, false, true, true);
                IshLovValue l = LOVValueParser.ParseLanguage("language", language, true);
                IshLovValue r = LOVValueParser.ParseResolution("resolution", resolution, true);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(rf);
                // xmlProductDefinition is forwarded as the caller's string, while the requested
                // metadata is validated and checked. The ref version is copied back before output
                // validation, as in GetMetadata.
                string xmlObjectList = _documentObject.GetObject(logicalId, ref v, l, r, xmlProductDefinition, rf).ToString(rf);
                version = v.ToString();
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning RetrieveObjects by logical ids and assigns its XML to the out
        /// parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveObjects(
          List<string> logicalIds,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlProductDefinition,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = RetrieveObjects(logicalIds, statusFilter, xmlMetadataFilter, xmlProductDefinition, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string RetrieveObjects(
          List<string> logicalIds,
          StatusFilter statusFilter,
          string xmlMetadataFilter,
          string xmlProductDefinition,
          string xmlRequestedMetadata)
        {
            // RetrieveObjects by logical ids logs the ids and status filter, and traces the
            // filter, product definition and requested metadata.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalIds", "statusFilter" }, new object[] { logicalIds, statusFilter });
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlProductDefinition", xmlProductDefinition);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                string xmlObjectList;
                // The same empty-list shortcut as RetrieveMetadata applies. With no conformed ids,
                // neither XML argument is validated, and an empty IshObjects is returned.
                var l = StringStandard.ConformContentObjectId("logicalIds", StringParser.ParseStringList("logicalIds", logicalIds, false, true), false, true);
                if (l.Count > 0)
                {
                    BorderControl.Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                    BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                    IshFilterFields mdf = CreateIshFilterFields(xmlMetadataFilter);
                    IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                    _documentObject.CheckSystemFields(mdf);
                    _documentObject.CheckSystemFields(rf);
                    // The product definition passes through as a string between the metadata
                    // filter and the requested fields.
                    xmlObjectList = _documentObject.RetrieveObjects(l, statusFilter.ToCore(), mdf, xmlProductDefinition, rf).ToString(rf);
                }
                else
                {
                    xmlObjectList = new IshObjects().ToString();
                }
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalIds", logicalIds);
                LogService.ErrorVariables("statusFilter", statusFilter.ToString());
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlProductDefinition", xmlProductDefinition);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning RetrieveObjects by card ids and assigns its XML to the out
        /// parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveObjects(
          List<long> lngRefs,
          string xmlProductDefinition,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = RetrieveObjects(lngRefs, xmlProductDefinition, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string RetrieveObjects(
          List<long> lngRefs,
          string xmlProductDefinition,
          string xmlRequestedMetadata)
        {
            // RetrieveObjects by card ids logs the list and traces the product definition and
            // requested metadata.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRefs" }, new object[] { lngRefs });
            LogService.TraceVariables("xmlProductDefinition", xmlProductDefinition);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // The card-id overload has no empty-list branch and takes neither a metadata
                // filter nor a status filter.
                var l = StringParser.ParseLongList("lngRefs", lngRefs, false);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(rf);
                string xmlObjectList = _documentObject.RetrieveObjects(l, xmlProductDefinition, rf).ToString(rf);
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRefs", lngRefs);
                LogService.ErrorVariables("xmlProductDefinition", xmlProductDefinition);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning RetrieveObjects by revision ids and assigns its XML to the out
        /// parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveObjects(
          List<string> revisionIds,
          string xmlProductDefinition,
          string xmlRequestedMetadata,
          out string xmlObjectList)
        {
            xmlObjectList = RetrieveObjects(revisionIds, xmlProductDefinition, xmlRequestedMetadata);
        }
        /// <inheritdoc />
        public string RetrieveObjects(
          List<string> revisionIds,
          string xmlProductDefinition,
          string xmlRequestedMetadata)
        {
            // The revision-id overload logs revisionIds on entry and again at trace level,
            // alongside the two XML arguments.
            TimerToken timerToken = LogService.MethodEnter(new[] { "revisionIds" }, new object[] { revisionIds });
            LogService.TraceVariables("revisionIds", revisionIds);
            LogService.TraceVariables("xmlProductDefinition", xmlProductDefinition);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);

            InitializeMethod();
            try
            {
                // Revision ids are conformed with flags true, false, the reverse of the false,
                // true used for the logical-id lists elsewhere. No empty-list branch follows.
                var l = StringStandard.ConformContentObjectId("revisionIds", StringParser.ParseStringList("revisionIds", revisionIds, false, true), true, false);
                BorderControl.Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields rf = CreateIshRequestedFields(xmlRequestedMetadata);
                _documentObject.CheckSystemFields(rf);
                string xmlObjectList = _documentObject.RetrieveObjects(l, xmlProductDefinition, rf).ToString(rf);
                BorderControl.Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("revisionIds", revisionIds);
                LogService.ErrorVariables("xmlProductDefinition", xmlProductDefinition);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void GetDataObjectByIshLngRef(long lngRef, System.IO.Stream stream)
        {
            // GetDataObjectByIshLngRef logs lngRef on entry.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRef" }, new object[] { lngRef });
            InitializeMethod();
            try
            {
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                // The business layer writes the object's data into the caller's stream. This
                // method returns nothing, performs no schema validation, and passes the stream on
                // as given.
                _documentObject.GetDataObjectByIshLngRef(lngCardId, stream);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <inheritdoc />
        public void GetDataObjectByRevisionId(string revisionId, System.IO.Stream stream)
        {
            // GetDataObjectByRevisionId logs revisionId on entry.
            TimerToken timerToken = LogService.MethodEnter(new[] { "revisionId" }, new object[] { revisionId });
            InitializeMethod();
            try
            {
                // revisionId is conformed with all flags false, the combination FolderLocation
                // uses for logicalId.
                revisionId = StringStandard.ConformContentObjectId("revisionId", revisionId, false, false, false);
                _documentObject.GetDataObjectByRevisionId(revisionId, stream);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("revisionId", revisionId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning GetPossibleTargetStatuses, passing version by reference so the
        /// resolved version reaches the caller.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetPossibleTargetStatuses(
          string logicalId,
          ref string version,
          string language,
          string resolution,
          out string xmlLovValueList)
        {
            xmlLovValueList = GetPossibleTargetStatuses(logicalId, ref version, language, resolution);
        }

        /// <inheritdoc />
        public string GetPossibleTargetStatuses(
          string logicalId,
          ref string version,
          string language,
          string resolution)
        {
            // GetPossibleTargetStatuses by logical id logs the identifying strings on entry.
            TimerToken timerToken = LogService.MethodEnter(new[] { "logicalId", "version", "language", "resolution" }, new object[] { logicalId, version, language, resolution });
            InitializeMethod();
            try
            {
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                IshVersion v = VersionParser.ParseVersion("version", version, true, false, true, true);
                // language is parsed with its flag false here, while GetMetadata and GetObject
                // pass true.
                IshLovValue l = LOVValueParser.ParseLanguage("language", language, false);
                IshLovValue r = LOVValueParser.ParseResolution("resolution", resolution, true);
                // The statuses offered are those allowed from the current activity, per
                // Core.ActivityFilter.Active. version receives the resolved value afterwards.
                string xmlLovValueList = _documentObject.GetPossibleTargetStatuses(logicalId, ref v, l, r, Core.ActivityFilter.Active).ToString(true);
                // version is copied back before the ISHLovValues validation. If that validation
                // fails, the caller's ref version has already been updated.
                version = v.ToString();
                BorderControl.Schema.Validate(SchemaId.ISHLovValues, "xmlLovValueList", xmlLovValueList);
                return xmlLovValueList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("language", language);
                LogService.ErrorVariables("resolution", resolution);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Forwards to the returning GetPossibleTargetStatuses by card id and assigns its XML to
        /// the out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetPossibleTargetStatuses(long lngRef, out string xmlLovValueList)
        {
            xmlLovValueList = GetPossibleTargetStatuses(lngRef);
        }
        /// <inheritdoc />
        public string GetPossibleTargetStatuses(long lngRef)
        {
            // The card-id overload logs lngRef on entry.
            TimerToken timerToken = LogService.MethodEnter(new[] { "lngRef" }, new object[] { lngRef });
            InitializeMethod();
            try
            {
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                string xmlLovValueList = _documentObject.GetPossibleTargetStatuses(lngRef, Core.ActivityFilter.Active).ToString(true);
                // The result is serialized with ToString(true) and validated against ISHLovValues,
                // the same output path as the logical-id overload.
                BorderControl.Schema.Validate(SchemaId.ISHLovValues, "xmlLovValueList", xmlLovValueList);
                return xmlLovValueList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", lngRef);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
        /// <inheritdoc />
        public string SmartTagByIshLngRef(long lngRef, string xmlFieldTags, string uiLanguage)
        {
            // The only method here that logs entry through the single name-value overload of
            // MethodEnter. uiLanguage is not logged on entry.
            TimerToken timerToken = LogService.MethodEnter("lngRef", lngRef);
            LogService.TraceVariables("xmlFieldTags", xmlFieldTags);

            InitializeMethod();
            try
            {
                long lngCardId = NumericStandard.ConformCardId("lngRef", lngRef);
                // Inbound field tags are validated against ISHFieldTags_In with the flag false,
                // and the result against ISHFieldTags_Out, so the request and the response use
                // separate schemas.
                BorderControl.Schema.Validate(SchemaId.ISHFieldTags_In, "xmlFieldTags", ref xmlFieldTags, false);
                IshFieldTags fieldTags = new IshFieldTags(xmlFieldTags);
                // uiLanguage is parsed after the field tags with flags true, false. The parsed
                // value replaces the argument before the business call.
                uiLanguage = StringParser.ParseString("uiLanguage", uiLanguage, true, false);
                string xmlSmartTagResultList = _documentObject.SmartTagByIshLngRef(lngCardId, fieldTags, uiLanguage).ToString();
                BorderControl.Schema.Validate(SchemaId.ISHFieldTags_Out, "xmlSmartTagResultList", xmlSmartTagResultList);
                return xmlSmartTagResultList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("xmlFieldTags", xmlFieldTags);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Maps the three API link types one to one onto IshLinkType. Any other value, such as an
        /// integer cast to LinkType, throws the utilities NotImplementedException.
        /// ContainingLogicalId and GetChildren call it inside their try blocks, where that
        /// exception is wrapped in RalreRaException.
        /// </summary>
        private static IshLinkType ToBusinessLinkType(LinkType linkType)
        {
            switch (linkType)
            {
                case LinkType.ContentLink:
                    return IshLinkType.ContentLink;
                case LinkType.HyperLink:
                    return IshLinkType.HyperLink;
                case LinkType.All:
                    return IshLinkType.All;
                default:
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown LinkType");
            }
        }

        /// <inheritdoc />
        protected override BorderControl.StringConformMode GetNameStringConformMode()
        {
            // Reports StringConformMode.None to the base class as this API's conform mode for
            // names; the base class decides how the value is used.
            return BorderControl.StringConformMode.None;
        }
    }
}
