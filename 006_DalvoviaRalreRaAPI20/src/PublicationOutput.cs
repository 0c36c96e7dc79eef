/*
 * Implements the publication output API. Each public method logs its entry, refreshes the cache
 * and conforms its inputs, then calls a business object. On any failure it logs the exception and
 * the inputs and rethrows the exception wrapped in RalreRaException. Exit is logged in the finally
 * block. The logical-id report methods resolve the publication output to its language card id and
 * then delegate to the ByIshLngRef methods. Reading returns the stored report as XML text through
 * a ref parameter, assembled from fixed-size chunks. Writing parses the given XML and hands it on
 * as a stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.API.Enumerations.API20;
using Dalvovia.RalreRa.API.Interfaces.API20;
using Dalvovia.RalreRa.API20.Base;

namespace Dalvovia.RalreRa.API20 {
    /// <summary>
    /// This class implements the interface IPublicationOutput20.
    /// </summary>
    public class PublicationOutput : APIClass, IPublicationOutput20 {
        /// <summary>
        /// This is the byte count of one report chunk (131072, 128 KiB). The read loop in
        /// GetReportByIshLngRef keeps calling while the business call reports back this same size.
        /// </summary>
        private const int PublishReportChunkSize = 131072;
        /// <summary>
        /// Created once in the constructor and used by every method here except GetInitialStatuses,
        /// which uses a new Business.Settings object instead.
        /// </summary>
        private Dalvovia.RalreRa.Business.PublicationOutput _publicationOutput;

        /// <summary>
        /// Creating the business object can fail. That failure is logged and rethrown as
        /// RalreRaException, the same as in the API methods.
        /// </summary>
        public PublicationOutput()
            : base() {
            try {
                _publicationOutput = new Dalvovia.RalreRa.Business.PublicationOutput();
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            }
        }

        public void GetPossibleTargetStatuses(long lngRef, StatusValueOption statusValueOption, out string[] statusList) {
            var methodLogToken = LogService.MethodEnter(new[] {"lngRef", "statusValueOption"}, new object[] {lngRef, statusValueOption}, true);
            // RefreshCache runs before the try block. If it throws, neither the catch nor the
            // finally with MethodExit runs. The same holds in every method of this class.
            RefreshCache();
            try {
                NumericStandard.ConformCardId("lngRef", lngRef);
                IshLovs ishLovs = _publicationOutput.GetPossibleTargetStatuses(lngRef, ActivityFilter.Active);
                statusList = ConvertToStringArray(ishLovs, statusValueOption);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("statusValueOption", statusValueOption);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(methodLogToken);
            }
        }

        public void GetInitialStatuses(List<string> userRoles, StatusValueOption statusValueOption, out string[] statusList) {
            var methodLogToken = LogService.MethodEnter(new[] {"userRoles", "statusValueOption"}, new object[] {userRoles, statusValueOption}, true);
            RefreshCache();
            try {
                var ishType = new IshType("ishObjectType", String.Empty, true, null);
                UniqueStringList roles = StringParser.ParseStringList("userRoles", userRoles, true, true);
                // Initial statuses come from Settings for TargetStatus.Publication, not from
                // _publicationOutput, and no card id is involved. On failure only
                // statusValueOption is logged, not userRoles.
                IshLovs ishLovs = new Business.Settings().GetPossibleTargetStatuses(TargetStatus.Publication, ishType, roles, null, ActivityFilter.Active);
                statusList = ConvertToStringArray(ishLovs, statusValueOption);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("statusValueOption", statusValueOption);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(methodLogToken);
            }
        }

        public string GetReport(string logicalId, string version, string outputFormat, string languageCombination, ref string xmlReport) {
            var methodLogToken = LogService.MethodEnter(new[] {"logicalId", "version", "outputFormat", "languageCombination"}, new object[] {logicalId, version, outputFormat, languageCombination}, true);
            RefreshCache();
            try {
                // The conformed id overwrites the parameter. Once this line has run, the catch
                // therefore logs the conformed value, not the raw one.
                logicalId = StringStandard.ConformPublicationOutputId("logicalId", logicalId, false, false);
                IshVersion ishVersion = VersionParser.ConformExactVersion("version", version);
                IshLovValue ishOutputFormat = LOVValueParser.ParseOutputFormat("outputFormat", outputFormat, false);
                IshLanguageCombination ishLanguageCombination = new IshLanguageCombination("languageCombination", languageCombination, false, null);
                // GetMetadata takes the version by ref. Only the first returned object is used,
                // cast to IshObjectPublicationOutput, and its LanguageCardId picks the report.
                IshObjectPublicationOutput publicationObject = (IshObjectPublicationOutput) _publicationOutput.GetMetadata(logicalId, ref ishVersion, ishOutputFormat, ishLanguageCombination, new IshRequestedFields(), false)[0];
                // The delegate runs its own RefreshCache, logging and wrapping. A failure inside
                // it is therefore logged again here and wrapped in a second RalreRaException.
                return GetReportByIshLngRef(publicationObject.LanguageCardId, ref xmlReport);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("outputFormat", outputFormat);
                LogService.ErrorVariables("languageCombination", languageCombination);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(methodLogToken);
            }
        }

        public string GetReportByIshLngRef(long lngRef, ref string xmlReport) {
            var methodLogToken = LogService.MethodEnter(new[] {"lngRef"}, new object[] {lngRef}, true);
            RefreshCache();
            try {
                long cardId = NumericStandard.ConformCardId("lngRef", lngRef);
                var publishReportInfoList = _publicationOutput.GetPublishReportInfoByIshLngRef(cardId);
                // If no report entry is found for this card id, the code skips past this block and
                // returns a warning log instead of a report.
                if (publishReportInfoList.TryGet(cardId, out IshPublishReportDataObject ishPublishReportDataObject)) {
                    XmlDocument reportDocument = new XmlDocument();
                    // With a null resolver, XmlDocument does not fetch external resources, such as
                    // a DTD, that the report refers to.
                    reportDocument.XmlResolver = null;
                    using (MemoryStream report = new MemoryStream((int)ishPublishReportDataObject.Size)) {
                        long nextPublishReportOffset = 0;
                        int chunkSize = PublishReportChunkSize;
                        byte[] nextPublishReportChunk;
                        // Offset and chunkSize are passed by ref, and the loop depends on the call
                        // moving the offset forward and setting the size just read. Example: a
                        // 300000-byte report returned as chunks of 131072, 131072 and 37856 bytes
                        // ends the loop after the third call.
                        while (chunkSize == PublishReportChunkSize) {
                            _publicationOutput.GetNextPublishReportChunkByIshLngRef(lngRef, ishPublishReportDataObject.IshPublishReportRef, ref nextPublishReportOffset, ref chunkSize, out nextPublishReportChunk);
                            // The whole returned array is written, using its own length rather
                            // than chunkSize.
                            report.Write(nextPublishReportChunk, 0, nextPublishReportChunk.Length);
                        }
                        // Rewinding is needed because otherwise Load would start reading at the
                        // end of the stream and find nothing.
                        report.Position = 0;
                        reportDocument.Load(report);
                    }

                    // The report reaches the caller through xmlReport as re-serialized XML. The
                    // method's return value is an empty string on both normal paths.
                    xmlReport = reportDocument.OuterXml;
                    return string.Empty;
                }

                // A missing report is not treated as an error. xmlReport instead receives the text
                // of a LogObject holding a single warning entry built from
                // PublicationContainsNoStatusReportException, and the method returns normally.
                var logObject = new LogObject();
                logObject.Add(new LogEntry(LogType.warning, new PublicationContainsNoStatusReportException()));
                xmlReport = logObject.ToString();
                return string.Empty;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(methodLogToken);
            }
        }

        public string SetReport(string logicalId, string version, string outputFormat, string languageCombination, string xmlRequiredCurrentMetadata, string xmlReport) {
            var methodLogToken = LogService.MethodEnter(new[] {"logicalId", "version", "outputFormat", "languageCombination"}, new object[] {logicalId, version, outputFormat, languageCombination}, true);
            RefreshCache();
            try {
                logicalId = StringStandard.ConformPublicationOutputId("logicalId", logicalId, false, false);
                IshVersion ishVersion = VersionParser.ConformExactVersion("version", version);
                IshLovValue ishOutputFormat = LOVValueParser.ParseOutputFormat("outputFormat", outputFormat, false);
                IshLanguageCombination ishLanguageCombination = new IshLanguageCombination("languageCombination", languageCombination, false, null);
                IshObjectPublicationOutput publicationObject = (IshObjectPublicationOutput) _publicationOutput.GetMetadata(logicalId, ref ishVersion, ishOutputFormat, ishLanguageCombination, new IshRequestedFields(), false)[0];
                // SetReport resolves the publication output the same way as GetReport, then
                // delegates the write by language card id. A failure in the delegate is likewise
                // logged twice and wrapped twice.
                return SetReportByIshLngRef(publicationObject.LanguageCardId, xmlRequiredCurrentMetadata, xmlReport);
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("logicalId", logicalId);
                LogService.ErrorVariables("version", version);
                LogService.ErrorVariables("outputFormat", outputFormat);
                LogService.ErrorVariables("languageCombination", languageCombination);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(methodLogToken);
            }
        }

        public string SetReportByIshLngRef(long lngRef, string xmlRequiredCurrentMetadata, string xmlReport) {
            var methodLogToken = LogService.MethodEnter(new[] {"lngRef"}, new object[] {lngRef}, true);
            RefreshCache();
            try {
                long cardId = NumericStandard.ConformCardId("lngRef", lngRef);
                // The metadata is validated against the ISHGeneralFields schema before parsing. It
                // is passed by ref, so the string parsed on the next line is whatever Validate
                // leaves in it.
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlRequiredCurrentMetadata", ref xmlRequiredCurrentMetadata, true);
                IshRequiredCurrentFields ishRequiredCurrentFields = new IshRequiredCurrentFields(xmlRequiredCurrentMetadata);
                XmlDocument reportDocument = new XmlDocument();
                reportDocument.XmlResolver = null;
                // The report must be well-formed XML. If LoadXml throws, the exception is logged
                // and wrapped like any other failure, and nothing is stored.
                reportDocument.LoadXml(xmlReport);
                using (var reportStream = new MemoryStream()) {
                    reportDocument.Save(reportStream);
                    // Save re-serializes the parsed document into the stream. Rewinding lets the
                    // business call read it from the first byte rather than from the end.
                    reportStream.Position = 0;
                    _publicationOutput.SetPublishReportByIshLngRef(cardId, reportStream, ishRequiredCurrentFields);
                }

                return string.Empty;
            } catch (Exception ex) {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lngRef", lngRef);
                LogService.ErrorVariables("xmlRequiredCurrentMetadata", xmlRequiredCurrentMetadata);
                throw new RalreRaException(ex);
            } finally {
                LogService.MethodExit(methodLogToken);
            }
        }

        #region Private helper methods
        /// <summary>
        /// Flattens every value of every LOV, in enumeration order, into one array. It takes
        /// Element when statusValueOption is Element and Value otherwise. Example: two LOVs with
        /// two and one values give three strings, and an empty IshLovs gives an empty array.
        /// </summary>
        private string[] ConvertToStringArray(IshLovs ishLovs, StatusValueOption statusValueOption) {
            List<string> statusValueList = new List<string>();
            foreach (IshLov ishLov in ishLovs) {
                foreach (IshLovValue ishLovValue in ishLov.Values) {
                    statusValueList.Add(statusValueOption == StatusValueOption.Element ? ishLovValue.Element : ishLovValue.Value);
                }
            }

            return statusValueList.ToArray();
        }
        #endregion
    }
}
