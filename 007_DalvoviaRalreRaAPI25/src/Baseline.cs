/*
 * Exposes the business layer's baseline operations to API callers as plain strings, lists and
 * enums, and sends every call through the single business Baseline instance that the constructor
 * stores in _baseline. The read methods take a filter and a requested-fields XML, turn them into
 * field objects, and return object-list XML. The report methods start either from a stored
 * baseline id or from a report XML. They add start ids, language and resolution lists and a level,
 * and they return report XML. Auto-complete modes pass through ToBusinessAutoCompleteMode, and
 * SetMetadata conforms names with the mode that GetNameStringConformMode obtains from the business
 * object. Each [Obsolete] overload with out parameters only forwards to its value-returning
 * counterpart, so all checking and wrapping happens there.
 */
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshBaseline;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging.Tokens;
using System;
using System.Collections.Generic;
using ActivityFilter = Dalvovia.RalreRa.API.Enumerations.API25.ActivityFilter;
using ISHLevel = Dalvovia.RalreRa.Configuration.ISHLevel;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    /// API-level facade over the business Baseline object. Every public method follows one pattern:
    /// trace the inputs, conform and schema-check them, call the business layer, schema-check the
    /// XML it produces, and rethrow any failure as RalreRaException after logging it.
    /// </summary>
    public class Baseline : APIClass, IBaseLine25
    {
        /// <summary>
        /// The business object that every member delegates to. It is assigned only in the
        /// constructor, so all calls on one instance share whatever it holds. If creating it fails,
        /// the constructor throws and no instance exists.
        /// </summary>
        private Dalvovia.RalreRa.Business.Baseline _baseline;

        #region Constructors

        /// <summary>
        /// Passes true to the other constructor, so this form always sends initializeCallContext as
        /// true to APIClass.
        /// </summary>
        public Baseline() : this(true)
        {
        }

        /// <summary>
        /// C# runs the APIClass constructor with the flag before this body, so the base-class part
        /// has already run even when creating _baseline then fails.
        /// </summary>
        public Baseline(bool initializeCallContext): base(initializeCallContext)
        {
            // A failure while creating the business object is logged and wrapped, so callers see
            // an RalreRaException here as they do from every other member.
            try
            {
                _baseline = new Dalvovia.RalreRa.Business.Baseline();
            }
            catch (System.Exception ex)
            {
                // The first logging argument is null here, as in every catch of this class.
                LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            }
        }

        #endregion Constructors

        #region Metadata

        /// <summary>
        /// Forwards with ActivityFilter.None, so callers of this old form cannot choose an activity
        /// filter. It has no try of its own, so exceptions arrive already logged and wrapped by the
        /// overload it calls.
        /// </summary>
        [Obsolete("Use a method with the same name with additional ActivityFilter parameter which returns a value instead of out parameter.")]
        public void RetrieveMetadata(List<string> baselineIds, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = RetrieveMetadata(baselineIds, xmlMetadataFilter, xmlRequestedMetadata, ActivityFilter.None);
        }

        /// <summary>
        /// Reads metadata for an explicit list of baseline ids. The id list is parsed and conformed
        /// first. Both XML inputs are then schema-checked by ref, so the values used afterwards,
        /// and logged on failure, are whatever Validate leaves in them. Both field sets pass
        /// CheckSystemFields before the business query runs. The result is serialized with the same
        /// requested-field set that was sent to the query.
        /// </summary>
        public string RetrieveMetadata(List<string> baselineIds, string xmlMetadataFilter, string xmlRequestedMetadata, ActivityFilter activityFilter)
        {
            // Only the id list goes into MethodEnter. The two XML strings are traced separately
            // just below.
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineIds" }, new object[] { baselineIds }, true);
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            // Every public method calls the inherited InitializeMethod right after tracing starts
            // and before any argument is touched.
            InitializeMethod();
            try
            {
                // The calls are nested. ParseStringList turns the caller's list into a parsed list
                // that is labelled baselineIds in messages, and ConformElementName turns that into
                // the UniqueStringList the business call takes. The flags here are false, true.
                // The start-id lists in the report methods pass true, true to ParseStringList.
                UniqueStringList baselineIdList = StringStandard.ConformElementName("baselineIds",  StringParser.ParseStringList("baselineIds", baselineIds, false, true));
                // The inputs are validated against their general schemas before any field object
                // is built. The ref lets Validate replace the string. The trailing true differs
                // from the false used for report XML and change XML.
                Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                // Field objects are built only from strings that have already gone through
                // Validate, so CreateIshFilterFields and CreateIshRequestedFields receive the
                // validated form.
                IshFilterFields inputIshFilterFields = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields requestedIshFields = CreateIshRequestedFields(xmlRequestedMetadata);
                // Both the filter set and the requested set go through the system-field check
                // before anything is queried.
                _baseline.CheckSystemFields(inputIshFilterFields);
                _baseline.CheckSystemFields(requestedIshFields);
                // activityFilter is converted with ToCore from the Extensions namespace. The
                // business result is serialized with requestedIshFields, the same set that was
                // passed into the query.
                string result = _baseline.RetrieveMetadata(baselineIdList, inputIshFilterFields, requestedIshFields, activityFilter.ToCore()).ToString(requestedIshFields);
                // Validated without ref, so the string returned is exactly the one built above. If
                // this check throws, the catch below wraps the exception and no XML is returned.
                Schema.Validate(SchemaId.ISHObjectsBaseline, "xmlObjectList", result);
                return result;
            }
            catch (Exception ex)
            {
                // The values logged are the parameters after any reassignment inside the try. The
                // two XML strings therefore show what Validate wrote back if validation got that
                // far. baselineIds is never reassigned, so it is logged as the caller sent it.
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineIds", baselineIds);
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                // MethodExit in finally closes the timer on both the return path and the throw
                // path, so every call that enters the try gets exactly one exit record.
                LogService.MethodExit(perf);
            }
        }

        /// <summary>
        /// Forwards unchanged. The out value is the same string the newer overload returns.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetMetadata(string baselineId, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = this.GetMetadata(baselineId, xmlRequestedMetadata);
        }

        /// <summary>
        /// Reads metadata for a single baseline. The id is conformed, the requested-fields XML is
        /// validated and turned into IshRequestedFields, and system fields are checked. The
        /// business result is then serialized with those fields and checked as an object list.
        /// Unlike RetrieveMetadata, this method takes no filter and no activity filter.
        /// </summary>
        public string GetMetadata(string baselineId, string xmlRequestedMetadata)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId" }, new object[] { baselineId }, true);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // Reassigning the parameter means the conformed id is used below and logged by the
                // catch. If conforming itself throws, the raw value stays in baselineId and is
                // what gets logged.
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields requestedIshFields = CreateIshRequestedFields(xmlRequestedMetadata);
                _baseline.CheckSystemFields(requestedIshFields);
                // A single id needs no list parsing. The requested fields are used twice, once for
                // the query and once for ToString.
                string result = _baseline.GetMetadata(baselineId, requestedIshFields).ToString(requestedIshFields);
                // The ISHObjectsBaseline schema also applies to the list reads, so one baseline
                // comes back in a document checked by the same schema as many.
                Schema.Validate(SchemaId.ISHObjectsBaseline, "xmlObjectList", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }

        /// <summary>
        /// Kept for old callers. It is Find with ActivityFilter.None and the same two XML strings,
        /// under another name.
        /// </summary>
        [Obsolete("This method is obsolete. Use the 'Find' method instead")]
        public void GetList(string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = Find(ActivityFilter.None, xmlMetadataFilter, xmlRequestedMetadata);
        }

        /// <summary>
        /// Out-parameter form of Find. It keeps activityFilter as the first argument.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = Find(activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }

        /// <summary>
        /// Searches by filter instead of by id, so there is nothing to conform and MethodEnter gets
        /// no named arguments. The remaining steps match RetrieveMetadata: both XML inputs are
        /// validated, field objects are built and checked for system fields, and the business Find
        /// result is serialized with the requested fields and checked as an object list.
        /// </summary>
        public string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            TimerToken perf = LogService.MethodEnter(true);
            LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // No id conforming comes before this, so a malformed filter is the first thing
                // that can fail.
                Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshFilterFields inputIshFilterFields = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields requestedIshFields = CreateIshRequestedFields(xmlRequestedMetadata);
                _baseline.CheckSystemFields(inputIshFilterFields);
                _baseline.CheckSystemFields(requestedIshFields);
                // activityFilter comes first in this business call, while RetrieveMetadata passes
                // it last. ToCore converts it in both places.
                string result = _baseline.Find(activityFilter.ToCore(), inputIshFilterFields, requestedIshFields).ToString(requestedIshFields);
                Schema.Validate(SchemaId.ISHObjectsBaseline, "xmlObjectList", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }
        #endregion

        #region Specific baseline queries (name to Id etc.)

        /// <summary>
        /// Maps a baseline id to its name. The string from the business layer is returned as is,
        /// with no schema check.
        /// </summary>
        public string GetBaselineName(string baselineId)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId" }, new object[] { baselineId }, true);
            InitializeMethod();
            try
            {
                // Conformed with false. Every single baseline id in this class uses false, except
                // extendBaselineId in the two candidate-and-mode methods.
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                return _baseline.GetBaselineName(baselineId);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//EndGetBaselineName

        /// <summary>
        /// Maps a name back to an id, the reverse of GetBaselineName. The name goes through
        /// ValidateName with false, whereas the id methods use ConformElementName. The reassigned
        /// value is the one passed on and logged on failure.
        /// </summary>
        public string GetBaselineId(string baselineName)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineName" }, new object[] { baselineName }, true);
            InitializeMethod();
            try
            {
                baselineName = ValidateName("baselineName", baselineName, false);
                // The business result is returned unchanged. No conform step or schema check is
                // applied to the value that comes back.
                return _baseline.GetBaselineId(baselineName);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineName", baselineName);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        } // End GetBaselineID

        #endregion Specific baseline queries (name to Id etc.)

        #region Baselines containing an object

        /// <summary>
        /// Out-parameter form. Exceptions reach the caller already wrapped by the overload it
        /// calls.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void Containing(string logicalId, string versionNumber, string xmlRequestedMetadata, out string xmlObjectList)
        {
            xmlObjectList = Containing(logicalId, versionNumber, xmlRequestedMetadata);
        }

        /// <summary>
        /// Lists the baselines that contain a given object version. The logical id is conformed as
        /// a content object id. The version string is turned into an IshVersion by
        /// ConformExactVersion before the requested-fields XML is validated.
        /// </summary>
        public string Containing(string logicalId, string versionNumber, string xmlRequestedMetadata)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "logicalId", "versionNumber" }, new object[] { logicalId, versionNumber }, true);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // The three flags after the value are false, true, false. The start-id lists in
                // the report methods pass two flags, false, true, to the same method, which there
                // takes a list.
                logicalId = StringStandard.ConformContentObjectId("logicalId", logicalId, false, true, false);
                // versionNumber is not reassigned, because its parsed form lives in ishVersion.
                // The catch therefore always logs the raw version string, even when parsing
                // succeeded.
                IshVersion ishVersion = VersionParser.ConformExactVersion("versionNumber", versionNumber);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields requestedIshFields = CreateIshRequestedFields(xmlRequestedMetadata);
                _baseline.CheckSystemFields(requestedIshFields);
                // The business Containing takes the typed id, version and requested fields. Its
                // result is serialized and checked against the same ISHObjectsBaseline schema as
                // the other list reads.
                string result = _baseline.Containing(logicalId, ishVersion, requestedIshFields).ToString(requestedIshFields);
                Schema.Validate(SchemaId.ISHObjectsBaseline, "xmlObjectList", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("versionNumber", versionNumber);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End Containing

        #endregion Baselines containing an object

        #region Baseline report and baseline viewing

        /// <summary>
        /// Argument order matters here. The newer overload returns the baseline XML and hands back
        /// the object list through its out parameter. The return value is therefore assigned to
        /// xmlBaseline, and xmlObjectList is filled by the call itself.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetBaseline(string baselineId, string xmlRequestedMetadata, out string xmlObjectList, out string xmlBaseline)
        {
            xmlBaseline = GetBaseline(baselineId, xmlRequestedMetadata, out xmlObjectList);
        }

        /// <summary>
        /// Fetches one baseline as two documents: the baseline content, which is returned, and an
        /// object list built with the requested fields, which is set through xmlObjectList.
        /// </summary>
        public string GetBaseline(string baselineId, string xmlRequestedMetadata, out string xmlObjectList)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId" }, new object[] { baselineId }, true);
            LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields requestedIshFields = CreateIshRequestedFields(xmlRequestedMetadata);
                _baseline.CheckSystemFields(requestedIshFields);
                IshBaselineContent outBaselineContent; IshObjects outIshObjects;

                // The business call fills both out values together. Nothing is serialized until it
                // has returned.
                _baseline.GetBaseline(baselineId, requestedIshFields, out outBaselineContent, out outIshObjects);
                xmlObjectList = outIshObjects.ToString(requestedIshFields);
                // outBaselineContent is serialized with a plain ToString and without the requested
                // fields, which shape only the object list.
                string xmlOutBaseline = outBaselineContent.ToString();
                // Both XML strings are checked, object list first. The out parameter is already
                // assigned at this point, but if either check throws, the caller receives
                // RalreRaException instead of a return value.
                Schema.Validate(SchemaId.ISHObjectsBaseline, "xmlObjectList", xmlObjectList);
                Schema.Validate(SchemaId.ISHBaselineContent, "xmlBaseline", xmlOutBaseline);
                return xmlOutBaseline;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End GetBaseline

        /// <summary>
        /// Out-parameter form. It forwards all six arguments in order.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void GetReport(string baselineId, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport)
        {
            outXmlBaselineReport = GetReport(baselineId, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions);
        }

        /// <summary>
        /// Builds a report for a stored baseline. baselineId is conformed as a single element name.
        /// Only start resource ids are taken, with no start logical ids: they are parsed, conformed
        /// as content object ids and collected into a UniqueStringList. The four other lists are
        /// parsed as language or resolution LOV values. No XML comes in, so there is no input
        /// schema check.
        /// </summary>
        public string GetReport(string baselineId, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId", "startResourceLogicalIds", "languages", "illustrationLanguages", "resourceLanguages", "resolutions" }, new object[] { baselineId, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions }, true);
            InitializeMethod();
            try
            {
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                // Parsed with true, true and then conformed with false, true. This is the same
                // pattern every report method uses for its start-id lists.
                UniqueStringList resourceLogicalIds = StringStandard.ConformContentObjectId("startResourceLogicalIds",  StringParser.ParseStringList("startResourceLogicalIds", startResourceLogicalIds, true, true), false, true);
                // languages is parsed with false, while illustrationLanguages and
                // resourceLanguages pass true. That flag is the only difference between the three
                // language calls.
                IshLovValues inLanguages = LOVValueParser.ParseLanguage("languages", languages, false);
                IshLovValues inIllustrationLanguages = LOVValueParser.ParseLanguage("illustrationLanguages", illustrationLanguages, true);
                IshLovValues inResourceLanguages = LOVValueParser.ParseLanguage("resourceLanguages", resourceLanguages, true);
                // Resolutions have their own parser, ParseResolution, with the same name-plus-flag
                // shape as the language parser.
                IshLovValues inResolutions = LOVValueParser.ParseResolution("resolutions", resolutions, true);
                // This business call takes no level, unlike the expand, complete and extend calls
                // below.
                string result = _baseline.GetReport(baselineId, resourceLogicalIds, inLanguages, inIllustrationLanguages, inResourceLanguages, inResolutions).ToString();
                // Every report-producing method checks its result against this
                // ISHBaselineReport_Out schema, whichever business call built the report.
                Schema.Validate(SchemaId.ISHBaselineReport_Out, "outXmlBaselineReport", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                LogService.ErrorVariables("startResourceLogicalIds", startResourceLogicalIds);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("illustrationLanguages", illustrationLanguages);
                LogService.ErrorVariables("resourceLanguages", resourceLanguages);
                LogService.ErrorVariables("resolutions", resolutions);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End GetReport

        /// <summary>
        /// level keeps its default of -1 in this forwarder as well and is passed on by position
        /// after the lists.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void ExpandBaseline(string baselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1)
        {
            outXmlBaselineReport = this.ExpandBaseline(baselineId, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
        }

        /// <summary>
        /// Works like GetReport, but also takes start logical ids and a level. level defaults to -1
        /// and reaches the business call unchanged, because no range check is made on it here.
        /// </summary>
        public string ExpandBaseline(string baselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId", "startLogicalIds", "startResourceLogicalIds", "languages", "illustrationLanguages", "resourceLanguages", "resolutions", "level" }, new object[] { baselineId, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level }, true);
            InitializeMethod();
            try
            {
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                // startLogicalIds and startResourceLogicalIds go through identical parse and
                // conform calls. They differ only in the name used in messages and in which
                // business argument they fill.
                UniqueStringList outStartLogicalIds = StringStandard.ConformContentObjectId("startLogicalIds",  StringParser.ParseStringList("startLogicalIds", startLogicalIds, true, true), false, true);
                UniqueStringList outStartResourceLogicalIds = StringStandard.ConformContentObjectId("startResourceLogicalIds",  StringParser.ParseStringList("startResourceLogicalIds", startResourceLogicalIds, true, true), false, true);
                IshLovValues inLanguages = LOVValueParser.ParseLanguage("languages", languages, false);
                IshLovValues inIllustrationLanguages = LOVValueParser.ParseLanguage("illustrationLanguages", illustrationLanguages, true);
                IshLovValues inResourceLanguages = LOVValueParser.ParseLanguage("resourceLanguages", resourceLanguages, true);
                IshLovValues inResolutions = LOVValueParser.ParseResolution("resolutions", resolutions, true);

                // Both unique id lists, the four LOV sets and level reach the business call in the
                // order they were built above.
                string result = _baseline.ExpandBaseline(baselineId, outStartLogicalIds, outStartResourceLogicalIds, inLanguages, inIllustrationLanguages, inResourceLanguages, inResolutions, level).ToString();
                Schema.Validate(SchemaId.ISHBaselineReport_Out, "outXmlBaselineReport", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                LogService.ErrorVariables("startLogicalIds", startLogicalIds);
                LogService.ErrorVariables("startResourceLogicalIds", startResourceLogicalIds);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("illustrationLanguages", illustrationLanguages);
                LogService.ErrorVariables("resourceLanguages", resourceLanguages);
                LogService.ErrorVariables("resolutions", resolutions);
                // level is never reassigned, so the logged value is exactly what the business call
                // received, including the default -1 when the caller omitted it.
                LogService.ErrorVariables("level", level);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End ExpandBaseline

        /// <summary>
        /// Out-parameter form of ExpandReport. The report XML is the first argument, in place of a
        /// baseline id.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void ExpandReport(string xmlBaselineReport, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1)
        {
            outXmlBaselineReport = ExpandReport(xmlBaselineReport, startLogicalIds , startResourceLogicalIds, languages , illustrationLanguages , resourceLanguages , resolutions , level );
        }

        /// <summary>
        /// Same as ExpandBaseline, except that it starts from a report XML supplied by the caller
        /// instead of a stored baseline id. The plain arguments are parsed first. The report XML is
        /// validated last, against ISHBaselineReport_In with ref and false, and then wrapped in
        /// IshBaselineReport_In. A bad list argument therefore fails before the report is checked.
        /// </summary>
        public string ExpandReport(string xmlBaselineReport, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "xmlBaselineReport", "startLogicalIds", "startResourceLogicalIds", "languages", "illustrationLanguages", "resourceLanguages", "resolutions", "level" }, //ExpandReport
                                                 new object[] { xmlBaselineReport, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level }, true);

            InitializeMethod();
            try
            {
                // This method has no baselineId, so the start logical id list is the first thing
                // conformed.
                UniqueStringList outStartLogicalIds = StringStandard.ConformContentObjectId("startLogicalIds",  StringParser.ParseStringList("startLogicalIds", startLogicalIds, true, true), false, true);
                UniqueStringList outStartResourceLogicalIds = StringStandard.ConformContentObjectId("startResourceLogicalIds",  StringParser.ParseStringList("startResourceLogicalIds", startResourceLogicalIds, true, true), false, true);
                IshLovValues inLanguages = LOVValueParser.ParseLanguage("languages", languages, false);
                IshLovValues inIllustrationLanguages = LOVValueParser.ParseLanguage("illustrationLanguages", illustrationLanguages, true);
                IshLovValues inResourceLanguages = LOVValueParser.ParseLanguage("resourceLanguages", resourceLanguages, true);
                IshLovValues inResolutions = LOVValueParser.ParseResolution("resolutions", resolutions, true);

                // The incoming report and the outgoing report are checked against different
                // schemas: ISHBaselineReport_In here and ISHBaselineReport_Out for the result.
                Schema.Validate(SchemaId.ISHBaselineReport_In, "xmlBaselineReport", ref xmlBaselineReport, false);
                // The report object is built after validation, from the string that Validate may
                // have rewritten.
                IshBaselineReport_In inIshBaselineReport = new IshBaselineReport_In(xmlBaselineReport);

                // The business ExpandReport receives the parsed report in place of an id. The
                // remaining arguments match the ExpandBaseline call.
                string result = _baseline.ExpandReport(inIshBaselineReport, outStartLogicalIds, outStartResourceLogicalIds, inLanguages, inIllustrationLanguages, inResourceLanguages, inResolutions, level).ToString();
                Schema.Validate(SchemaId.ISHBaselineReport_Out, "outXmlBaselineReport", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("startLogicalIds", startLogicalIds);
                LogService.ErrorVariables("startResourceLogicalIds", startResourceLogicalIds);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("illustrationLanguages", illustrationLanguages);
                LogService.ErrorVariables("resourceLanguages", resourceLanguages);
                LogService.ErrorVariables("resolutions", resolutions);
                LogService.ErrorVariables("level", level);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End ExpandReport

        /// <summary>
        /// Out-parameter form. The mode enum is passed on unconverted and is mapped only inside the
        /// overload it calls.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void CompleteBaselineByMode(string baselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1)
        {
            outXmlBaselineReport = CompleteBaselineByMode(baselineId, autoCompleteMode, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
        }

        /// <summary>
        /// Auto-completes a stored baseline. Argument handling matches ExpandBaseline. The
        /// additional autoCompleteMode is traced as the enum value and mapped to the business enum
        /// only at the business call.
        /// </summary>
        public string CompleteBaselineByMode(string baselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId", "autoCompleteMode", "startLogicalIds", "startResourceLogicalIds", "languages", "illustrationLanguages", "resourceLanguages", "resolutions", "level" }, //CompleteBaselineByMode
                                                 new object[] { baselineId, autoCompleteMode, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level }, true);
            InitializeMethod();
            try
            {
                // baselineId is conformed before any list is parsed, so a bad id is the first
                // failure the caller sees.
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                UniqueStringList outStartLogicalIds = StringStandard.ConformContentObjectId("startLogicalIds",  StringParser.ParseStringList("startLogicalIds", startLogicalIds, true, true), false, true);
                UniqueStringList outStartResourceLogicalIds = StringStandard.ConformContentObjectId("startResourceLogicalIds",  StringParser.ParseStringList("startResourceLogicalIds", startResourceLogicalIds, true, true), false, true);
                IshLovValues inLanguages = LOVValueParser.ParseLanguage("languages", languages, false);
                IshLovValues inIllustrationLanguages = LOVValueParser.ParseLanguage("illustrationLanguages", illustrationLanguages, true);
                IshLovValues inResourceLanguages = LOVValueParser.ParseLanguage("resourceLanguages", resourceLanguages, true);
                IshLovValues inResolutions = LOVValueParser.ParseResolution("resolutions", resolutions, true);

                // The mode is translated inside the try, so an unmapped value ends up wrapped in
                // RalreRaException.
                string result = _baseline.CompleteBaselineByMode(baselineId, ToBusinessAutoCompleteMode(autoCompleteMode), outStartLogicalIds, outStartResourceLogicalIds, inLanguages, inIllustrationLanguages, inResourceLanguages, inResolutions, level).ToString();
                // Checked like every other report, after the mode has already been mapped and
                // used.
                Schema.Validate(SchemaId.ISHBaselineReport_Out, "outXmlBaselineReport", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                // The mode is logged through ToString. An enum value with no named member
                // therefore appears as its number, for example a mode cast from 7 logs as "7".
                LogService.ErrorVariables("autoCompleteMode", autoCompleteMode.ToString());
                LogService.ErrorVariables("startLogicalIds", startLogicalIds);
                LogService.ErrorVariables("startResourceLogicalIds", startResourceLogicalIds);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("illustrationLanguages", illustrationLanguages);
                LogService.ErrorVariables("resourceLanguages", resourceLanguages);
                LogService.ErrorVariables("resolutions", resolutions);
                LogService.ErrorVariables("level", level);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End  CompleteBaselineByMode


        /// <summary>
        /// Out-parameter form. level and the mode pass through to the value-returning overload
        /// unchanged.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void CompleteReportByMode(string xmlBaselineReport, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1)
        {
            outXmlBaselineReport = CompleteReportByMode(xmlBaselineReport, autoCompleteMode, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
        }

        /// <summary>
        /// Report-XML counterpart of CompleteBaselineByMode. The caller's report, validated against
        /// ISHBaselineReport_In after the lists are parsed, takes the place of the baseline id.
        /// </summary>
        public string CompleteReportByMode(string xmlBaselineReport, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1)
        {
            // The names array starts at autoCompleteMode, so the report XML is not among the
            // traced arguments.
            TimerToken perf = LogService.MethodEnter(new string[] { "autoCompleteMode", "startLogicalIds", "startResourceLogicalIds", "languages", "illustrationLanguages", "resourceLanguages", "resolutions", "level" }, //CompleteReportByMode
                                                 new object[] { autoCompleteMode, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level }, true);
            InitializeMethod();
            try
            {
                UniqueStringList outStartLogicalIds = StringStandard.ConformContentObjectId("startLogicalIds",  StringParser.ParseStringList("startLogicalIds", startLogicalIds, true, true), false, true);
                UniqueStringList outStartResourceLogicalIds = StringStandard.ConformContentObjectId("startResourceLogicalIds",  StringParser.ParseStringList("startResourceLogicalIds", startResourceLogicalIds, true, true), false, true);
                IshLovValues inLanguages = LOVValueParser.ParseLanguage("languages", languages, false);
                IshLovValues inIllustrationLanguages = LOVValueParser.ParseLanguage("illustrationLanguages", illustrationLanguages, true);
                IshLovValues inResourceLanguages = LOVValueParser.ParseLanguage("resourceLanguages", resourceLanguages, true);
                IshLovValues inResolutions = LOVValueParser.ParseResolution("resolutions", resolutions, true);

                // As in ExpandReport, the report XML is validated after all the lists have been
                // parsed.
                Schema.Validate(SchemaId.ISHBaselineReport_In, "xmlBaselineReport", ref xmlBaselineReport, false);
                IshBaselineReport_In inIshBaselineReport = new IshBaselineReport_In(xmlBaselineReport);
                // Same business call shape as CompleteBaselineByMode, with inIshBaselineReport in
                // place of the conformed id.
                string result = _baseline.CompleteReportByMode(inIshBaselineReport, ToBusinessAutoCompleteMode(autoCompleteMode), outStartLogicalIds, outStartResourceLogicalIds, inLanguages, inIllustrationLanguages, inResourceLanguages, inResolutions, level).ToString();
                Schema.Validate(SchemaId.ISHBaselineReport_Out, "outXmlBaselineReport", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("autoCompleteMode", autoCompleteMode.ToString());
                LogService.ErrorVariables("startLogicalIds", startLogicalIds);
                LogService.ErrorVariables("startResourceLogicalIds", startResourceLogicalIds);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("illustrationLanguages", illustrationLanguages);
                LogService.ErrorVariables("resourceLanguages", resourceLanguages);
                LogService.ErrorVariables("resolutions", resolutions);
                LogService.ErrorVariables("level", level);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End CompleteReportByMode


        /// <summary>
        /// Out-parameter form. It forwards extendBaselineId second, directly after baselineId.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void CompleteBaselineByCandidateAndMode(string baselineId, string extendBaselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1)
        {
            outXmlBaselineReport = CompleteBaselineByCandidateAndMode(baselineId, extendBaselineId, autoCompleteMode, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
        }

        /// <summary>
        /// Auto-completes a stored baseline using a second baseline id, extendBaselineId, as well
        /// as the mode. Both ids are conformed as element names but with different last flags:
        /// false for baselineId and true for extendBaselineId.
        /// </summary>
        public string CompleteBaselineByCandidateAndMode(string baselineId, string extendBaselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId", "extendBaselineId", "autoCompleteMode", "startLogicalIds", "startResourceLogicalIds", "languages", "illustrationLanguages", "resourceLanguages", "resolutions", "level" }, //CompleteBaselineByCandidateAndMode
                                                 new object[] { baselineId, extendBaselineId, autoCompleteMode, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level }, true);
            InitializeMethod();
            try
            {
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                // true here, whereas ExtendReportByBaseline and ExtendReportByCandidate pass false
                // for the same argument.
                extendBaselineId = StringStandard.ConformElementName("extendBaselineId", extendBaselineId, true);
                UniqueStringList outStartLogicalIds = StringStandard.ConformContentObjectId("startLogicalIds",  StringParser.ParseStringList("startLogicalIds", startLogicalIds, true, true), false, true);
                UniqueStringList outStartResourceLogicalIds = StringStandard.ConformContentObjectId("startResourceLogicalIds",  StringParser.ParseStringList("startResourceLogicalIds", startResourceLogicalIds, true, true), false, true);
                IshLovValues inLanguages = LOVValueParser.ParseLanguage("languages", languages, false);
                IshLovValues inIllustrationLanguages = LOVValueParser.ParseLanguage("illustrationLanguages", illustrationLanguages, true);
                IshLovValues inResourceLanguages = LOVValueParser.ParseLanguage("resourceLanguages", resourceLanguages, true);
                IshLovValues inResolutions = LOVValueParser.ParseResolution("resolutions", resolutions, true);

                // Both ids and the mapped mode come first in the argument list, followed by the id
                // lists, the LOV sets and level.
                string result = _baseline.CompleteBaselineByCandidateAndMode(baselineId,  extendBaselineId, ToBusinessAutoCompleteMode(autoCompleteMode), outStartLogicalIds, outStartResourceLogicalIds, inLanguages, inIllustrationLanguages, inResourceLanguages, inResolutions, level).ToString();
                Schema.Validate(SchemaId.ISHBaselineReport_Out, "outXmlBaselineReport", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                LogService.ErrorVariables("extendBaselineId", extendBaselineId);
                LogService.ErrorVariables("autoCompleteMode", autoCompleteMode.ToString());
                LogService.ErrorVariables("startLogicalIds", startLogicalIds);
                LogService.ErrorVariables("startResourceLogicalIds", startResourceLogicalIds);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("illustrationLanguages", illustrationLanguages);
                LogService.ErrorVariables("resourceLanguages", resourceLanguages);
                LogService.ErrorVariables("resolutions", resolutions);
                LogService.ErrorVariables("level", level);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End CompleteBaselineByCandidateAndMode

        /// <summary>
        /// Out-parameter form of CompleteReportByCandidateAndMode.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void CompleteReportByCandidateAndMode(string xmlBaselineReport, string extendBaselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1)
        {
            outXmlBaselineReport = CompleteReportByCandidateAndMode(xmlBaselineReport, extendBaselineId, autoCompleteMode, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
        }

        /// <summary>
        /// Report-XML form of CompleteBaselineByCandidateAndMode. extendBaselineId is conformed
        /// with true, as in that method, and the lists are parsed. The report XML is validated and
        /// wrapped before the business call, whose result is checked against ISHBaselineReport_Out.
        /// </summary>
        public string CompleteReportByCandidateAndMode(string xmlBaselineReport, string extendBaselineId, BaselineAutoCompleteMode autoCompleteMode, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "extendBaselineId", "autoCompleteMode", "startLogicalIds", "startResourceLogicalIds", "languages", "illustrationLanguages", "resourceLanguages", "resolutions", "level" }, //CompleteReportByCandidateAndMode
                                                 new object[] { extendBaselineId, autoCompleteMode, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level }, true);
            InitializeMethod();
            try
            {
                // Conformed with true, matching CompleteBaselineByCandidateAndMode.
                extendBaselineId = StringStandard.ConformElementName("extendBaselineId", extendBaselineId, true);
                UniqueStringList outStartLogicalIds = StringStandard.ConformContentObjectId("startLogicalIds",  StringParser.ParseStringList("startLogicalIds", startLogicalIds, true, true), false, true);
                UniqueStringList outStartResourceLogicalIds = StringStandard.ConformContentObjectId("startResourceLogicalIds",  StringParser.ParseStringList("startResourceLogicalIds", startResourceLogicalIds, true, true), false, true);
                IshLovValues inLanguages = LOVValueParser.ParseLanguage("languages", languages, false);
                IshLovValues inIllustrationLanguages = LOVValueParser.ParseLanguage("illustrationLanguages", illustrationLanguages, true);
                IshLovValues inResourceLanguages = LOVValueParser.ParseLanguage("resourceLanguages", resourceLanguages, true);
                IshLovValues inResolutions = LOVValueParser.ParseResolution("resolutions", resolutions, true);

                // The report XML is the last input checked, so a bad extendBaselineId or a bad
                // list fails before it.
                Schema.Validate(SchemaId.ISHBaselineReport_In, "xmlBaselineReport", ref xmlBaselineReport, false);
                IshBaselineReport_In inIshBaselineReport = new IshBaselineReport_In(xmlBaselineReport);
                string result = _baseline.CompleteReportByCandidateAndMode(inIshBaselineReport, extendBaselineId, ToBusinessAutoCompleteMode(autoCompleteMode), outStartLogicalIds, outStartResourceLogicalIds, inLanguages, inIllustrationLanguages, inResourceLanguages, inResolutions, level).ToString();
                Schema.Validate(SchemaId.ISHBaselineReport_Out, "outXmlBaselineReport", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("extendBaselineId", extendBaselineId);
                LogService.ErrorVariables("autoCompleteMode", autoCompleteMode.ToString());
                LogService.ErrorVariables("startLogicalIds", startLogicalIds);
                LogService.ErrorVariables("startResourceLogicalIds", startResourceLogicalIds);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("illustrationLanguages", illustrationLanguages);
                LogService.ErrorVariables("resourceLanguages", resourceLanguages);
                LogService.ErrorVariables("resolutions", resolutions);
                LogService.ErrorVariables("level", level);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End CompleteReportByCandidateAndMode

        /// <summary>
        /// Out-parameter form. It forwards every argument in order, with level last.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void ExtendReportByBaseline(string xmlBaselineReport, string extendBaselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1)
        {
            outXmlBaselineReport = ExtendReportByBaseline(xmlBaselineReport, extendBaselineId, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
        }

        /// <summary>
        /// Passes a caller's report and the baseline named by extendBaselineId to the business
        /// ExtendReportByBaseline. There is no auto-complete mode. Otherwise the steps match the
        /// report-based complete methods: lists first, then report validation, then the business
        /// call and the output check.
        /// </summary>
        public string ExtendReportByBaseline(string xmlBaselineReport, string extendBaselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "xmlBaselineReport", "extendBaselineId", "startLogicalIds", "startResourceLogicalIds", "languages", "illustrationLanguages", "resourceLanguages", "resolutions", "level" }, //ExtendReportByBaseline
                                                 new object[] { xmlBaselineReport, extendBaselineId, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level }, true);
            InitializeMethod();
            try
            {
                // false here, unlike the candidate-and-mode methods, which pass true for
                // extendBaselineId.
                extendBaselineId = StringStandard.ConformElementName("extendBaselineId", extendBaselineId, false);
                UniqueStringList outStartLogicalIds = StringStandard.ConformContentObjectId("startLogicalIds",  StringParser.ParseStringList("startLogicalIds", startLogicalIds, true, true), false, true);
                UniqueStringList outStartResourceLogicalIds = StringStandard.ConformContentObjectId("startResourceLogicalIds",  StringParser.ParseStringList("startResourceLogicalIds", startResourceLogicalIds, true, true), false, true);
                IshLovValues inLanguages = LOVValueParser.ParseLanguage("languages", languages, false);
                IshLovValues inIllustrationLanguages = LOVValueParser.ParseLanguage("illustrationLanguages", illustrationLanguages, true);
                IshLovValues inResourceLanguages = LOVValueParser.ParseLanguage("resourceLanguages", resourceLanguages, true);
                IshLovValues inResolutions = LOVValueParser.ParseResolution("resolutions", resolutions, true);

                Schema.Validate(SchemaId.ISHBaselineReport_In, "xmlBaselineReport", ref xmlBaselineReport, false);
                IshBaselineReport_In inIshBaselineReport = new IshBaselineReport_In(xmlBaselineReport);
                // No mode mapping takes place. The business call receives the parsed report and
                // extendBaselineId directly.
                string result = _baseline.ExtendReportByBaseline(inIshBaselineReport, extendBaselineId, outStartLogicalIds, outStartResourceLogicalIds, inLanguages, inIllustrationLanguages, inResourceLanguages, inResolutions, level).ToString();
                Schema.Validate(SchemaId.ISHBaselineReport_Out, "outXmlBaselineReport", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("extendBaselineId", extendBaselineId);
                LogService.ErrorVariables("startLogicalIds", startLogicalIds);
                LogService.ErrorVariables("startResourceLogicalIds", startResourceLogicalIds);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("illustrationLanguages", illustrationLanguages);
                LogService.ErrorVariables("resourceLanguages", resourceLanguages);
                LogService.ErrorVariables("resolutions", resolutions);
                LogService.ErrorVariables("level", level);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End ExtendReportByBaseline

        /// <summary>
        /// Out-parameter form of ExtendReportByCandidate.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void ExtendReportByCandidate(string xmlBaselineReport, string extendBaselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, out string outXmlBaselineReport, int level = -1)
        {
            outXmlBaselineReport = ExtendReportByCandidate(xmlBaselineReport, extendBaselineId, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level);
        }

        /// <summary>
        /// Has the same signature and the same steps as ExtendReportByBaseline. The only difference
        /// is the business call it ends with, ExtendReportByCandidate.
        /// </summary>
        public string ExtendReportByCandidate(string xmlBaselineReport, string extendBaselineId, List<string> startLogicalIds, List<string> startResourceLogicalIds, List<string> languages, List<string> illustrationLanguages, List<string> resourceLanguages, List<string> resolutions, int level = -1)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "xmlBaselineReport", "extendBaselineId", "startLogicalIds", "startResourceLogicalIds", "languages", "illustrationLanguages", "resourceLanguages", "resolutions", "level" }, //ExtendReportByCandidate
                                                 new object[] { xmlBaselineReport, extendBaselineId, startLogicalIds, startResourceLogicalIds, languages, illustrationLanguages, resourceLanguages, resolutions, level }, true);
            InitializeMethod();
            try
            {
                // extendBaselineId is conformed with false, as in ExtendReportByBaseline.
                extendBaselineId = StringStandard.ConformElementName("extendBaselineId", extendBaselineId, false);
                UniqueStringList outStartLogicalIds = StringStandard.ConformContentObjectId("startLogicalIds",  StringParser.ParseStringList("startLogicalIds", startLogicalIds, true, true), false, true);
                UniqueStringList outStartResourceLogicalIds = StringStandard.ConformContentObjectId("startResourceLogicalIds",  StringParser.ParseStringList("startResourceLogicalIds", startResourceLogicalIds, true, true), false, true);
                IshLovValues inLanguages = LOVValueParser.ParseLanguage("languages", languages, false);
                IshLovValues inIllustrationLanguages = LOVValueParser.ParseLanguage("illustrationLanguages", illustrationLanguages, true);
                IshLovValues inResourceLanguages = LOVValueParser.ParseLanguage("resourceLanguages", resourceLanguages, true);
                IshLovValues inResolutions = LOVValueParser.ParseResolution("resolutions", resolutions, true);

                Schema.Validate(SchemaId.ISHBaselineReport_In, "xmlBaselineReport", ref xmlBaselineReport, false);
                IshBaselineReport_In inIshBaselineReport = new IshBaselineReport_In(xmlBaselineReport);
                string result = _baseline.ExtendReportByCandidate(inIshBaselineReport, extendBaselineId, outStartLogicalIds, outStartResourceLogicalIds, inLanguages, inIllustrationLanguages, inResourceLanguages, inResolutions, level).ToString();
                Schema.Validate(SchemaId.ISHBaselineReport_Out, "outXmlBaselineReport", result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("extendBaselineId", extendBaselineId);
                LogService.ErrorVariables("startLogicalIds", startLogicalIds);
                LogService.ErrorVariables("startResourceLogicalIds", startResourceLogicalIds);
                LogService.ErrorVariables("languages", languages);
                LogService.ErrorVariables("illustrationLanguages", illustrationLanguages);
                LogService.ErrorVariables("resourceLanguages", resourceLanguages);
                LogService.ErrorVariables("resolutions", resolutions);
                LogService.ErrorVariables("level", level);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        }//End ExtendReportByCandidate

        #endregion Baseline report and baseline viewing

        #region Baseline stuff

        /// <summary>
        /// Creates a baseline from a name and a user group. Only userGroup is parsed here.
        /// baselineName goes to the business layer as given. The string the business Create returns
        /// is passed back unchanged, with no schema check.
        /// </summary>
        public string Create(string baselineName, string userGroup)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineName", "userGroup" }, new object[] { baselineName, userGroup }, true);
            InitializeMethod();
            try
            {
                // ParseWriteAccess turns the single group string into one IshLovValue, not a list.
                // Any exception it throws stops the method before the business Create runs.
                IshLovValue ishLovValue = LOVValueParser.ParseWriteAccess("userGroup", userGroup);
                return _baseline.Create(baselineName, ishLovValue);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineName", baselineName);
                LogService.ErrorVariables("userGroup", userGroup);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        } // End Create

        /// <summary>
        /// userGroup is parsed before sourceBaselineId is conformed, so when both are bad the
        /// caller's error comes from the user group. baselineName is passed as given, as in Create.
        /// </summary>
        public string Copy(string baselineName, string userGroup, string sourceBaselineId)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineName", "userGroup", "sourceBaselineId" }, new object[] { baselineName, userGroup, sourceBaselineId }, true);
            InitializeMethod();
            try
            {
                IshLovValue ishLovValue = LOVValueParser.ParseWriteAccess("userGroup", userGroup);
                sourceBaselineId = StringStandard.ConformElementName("sourceBaselineId", sourceBaselineId, false);
                return _baseline.Copy(baselineName, ishLovValue, sourceBaselineId);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineName", baselineName);
                LogService.ErrorVariables("userGroup", userGroup);
                LogService.ErrorVariables("sourceBaselineId", sourceBaselineId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        } // End Copy

        /// <summary>
        /// Applies a change document to one baseline. The id is conformed first. xmlChanges is then
        /// validated against ISHBaselineModifications with ref and false and turned into
        /// IshBaselineModifications. Nothing is returned, so success shows only as the absence of
        /// an exception. xmlChanges is not traced on entry and is logged only by the catch.
        /// </summary>
        public void Update(string baselineId, string xmlChanges)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId" }, new object[] { baselineId }, true);
            InitializeMethod();
            try
            {
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                Schema.Validate(SchemaId.ISHBaselineModifications, "xmlChanges", ref xmlChanges, false);
                // IshBaselineModifications is built from the validated string, which Validate may
                // have rewritten.
                IshBaselineModifications ishBaselineModifications = new IshBaselineModifications(xmlChanges);
                _baseline.Update(baselineId, ishBaselineModifications);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                LogService.ErrorVariables("xmlChanges", xmlChanges);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        } // End Update

        /// <summary>
        /// Writes metadata fields of one baseline. Unlike the read methods, it validates against
        /// ISHGeneralFields instead of the filter or requested-field schemas, and it builds
        /// IshFields through CreateIshFields.
        /// </summary>
        public void SetMetadata(string baselineId, string xmlMetadata)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId" }, new object[] { baselineId }, true);
            LogService.TraceVariables("xmlMetadata", xmlMetadata);
            InitializeMethod();
            try
            {
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, false);
                IshFields ishFields = CreateIshFields(xmlMetadata);
                // The system-field check runs in Update mode here. The read methods call it
                // without a mode.
                _baseline.CheckSystemFields(ishFields, crudMode.Update);
                // The conform mode comes from this class's override, which asks the business
                // object, so names follow the rule the business layer reports.
                StringConformMode defaultConformMode = this.GetNameStringConformMode();
                // NAME and FISHDOCUMENTRELEASE are the only fields conformed, both at
                // ISHLevel.None with the same mode. Both steps run after CheckSystemFields, so the
                // system-field check sees the fields before they are conformed.
                StringStandard.Conform("xmlMetadata", ishFields, "NAME", ISHLevel.None, defaultConformMode);
                StringStandard.Conform("xmlMetadata", ishFields, "FISHDOCUMENTRELEASE", ISHLevel.None, defaultConformMode);
                // The business SetMetadata receives the field set after the system-field check and
                // both conform steps.
                _baseline.SetMetadata(baselineId, ishFields);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        } // End SetMetadata

        /// <summary>
        /// Deletes one baseline by its conformed id. Nothing is returned.
        /// </summary>
        public void Delete(string baselineId)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId" }, new object[] { baselineId }, true);
            InitializeMethod();
            try
            {
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                _baseline.Delete(baselineId);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        } // End Delete

        /// <summary>
        /// Freezes a baseline and reports on it. The caller gets back the bool from the business
        /// Freeze. The report object is turned into XML with GetXml and validated by ref, so the
        /// string handed out is the one Validate leaves in it.
        /// </summary>
        public bool Freeze(string baselineId, out string xmlBaselineFreezeReport)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId" }, new object[] { baselineId }, true);
            InitializeMethod();
            try
            {
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                IshBaselineFreezeReport outXmlBaselineFreezeReport;
                bool result = _baseline.Freeze(baselineId, out outXmlBaselineFreezeReport);
                // The report is serialized with GetXml, while the other outputs in this class use
                // ToString.
                xmlBaselineFreezeReport = outXmlBaselineFreezeReport.GetXml();
                // This check runs after the business Freeze has returned. A report that fails it
                // therefore ends in RalreRaException even though the business Freeze call itself
                // returned.
                Schema.Validate(SchemaId.ISHBaselineFreezeReport, "xmlBaselineFreezeReport", ref xmlBaselineFreezeReport, false);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        } // End Freeze

        /// <summary>
        /// Same flow as Freeze, but calls CanBeFrozen. Both fill xmlBaselineFreezeReport from the
        /// business report and check it against ISHBaselineFreezeReport.
        /// </summary>
        public bool CanBeFrozen(string baselineId, out string xmlBaselineFreezeReport)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId" }, new object[] { baselineId }, true);
            InitializeMethod();
            try
            {
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                IshBaselineFreezeReport outXmlBaselineFreezeReport;
                bool result = _baseline.CanBeFrozen(baselineId, out outXmlBaselineFreezeReport);
                // As in Freeze, the XML is validated by ref, so the out value is the string
                // Validate leaves.
                xmlBaselineFreezeReport = outXmlBaselineFreezeReport.GetXml();
                Schema.Validate(SchemaId.ISHBaselineFreezeReport, "xmlBaselineFreezeReport", ref xmlBaselineFreezeReport, false);
                return result;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        } // End CanBeFrozen

        /// <summary>
        /// Passes a conformed id to the business CleanUp. There is no result and no XML to check.
        /// </summary>
        public void CleanUp(string baselineId)
        {
            TimerToken perf = LogService.MethodEnter(new string[] { "baselineId" }, new object[] { baselineId }, true);
            InitializeMethod();
            try
            {
                baselineId = StringStandard.ConformElementName("baselineId", baselineId, false);
                _baseline.CleanUp(baselineId);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("baselineId", baselineId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(perf);
            }
        } // End CleanUp

        /// <summary>
        /// Maps the API auto-complete enum to the business enum one-to-one (API ISHNone is business
        /// None). A new API member must get its own case here.
        /// </summary>
        internal static Dalvovia.RalreRa.Business.Baseline.AutoCompleteMode ToBusinessAutoCompleteMode(BaselineAutoCompleteMode autoCompleteMode)
        {
            // For example, BaselineAutoCompleteMode.ISHLatestAvailable returns the business
            // ISHLatestAvailable. Every other case in the switch is mapped the same way, by its
            // own name.
            switch (autoCompleteMode)
            {
                case BaselineAutoCompleteMode.ISHNone:
                    return Dalvovia.RalreRa.Business.Baseline.AutoCompleteMode.None;
                case BaselineAutoCompleteMode.ISHFirstVersion:
                    return Dalvovia.RalreRa.Business.Baseline.AutoCompleteMode.ISHFirstVersion;
                case BaselineAutoCompleteMode.ISHLatestReleased:
                    return Dalvovia.RalreRa.Business.Baseline.AutoCompleteMode.ISHLatestReleased;
                case BaselineAutoCompleteMode.ISHLatestAvailable:
                    return Dalvovia.RalreRa.Business.Baseline.AutoCompleteMode.ISHLatestAvailable;
                // Any value not listed, including a number cast to the enum, throws
                // NotImplementedException. The public callers wrap it in RalreRaException.
                default:
                    throw new NotImplementedException("Unknown BaselineAutoCompleteMode");
            }
        }
        #endregion Baseline stuff

        /// <summary>
        /// Overrides the APIClass member by delegating to _baseline, so the name conform mode
        /// always follows the business object. SetMetadata reads it through this override.
        /// </summary>
        protected override StringConformMode GetNameStringConformMode()
        {
            return _baseline.GetNameStringConformMode();
        }
    }
}
