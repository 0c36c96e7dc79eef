using System;

using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Search;
using API25Enumerations = Dalvovia.RalreRa.API.Enumerations.API25;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    /// This class offers the search services of the repository.
    /// </summary>
    /// <seealso cref="ISearch25"/>
    public class Search : APIClass, ISearch25
    {
        private Dalvovia.RalreRa.Business.Search _search;

        /// <summary>
        /// Initializes a new instance of the <see cref="Search"/> class.
        /// </summary>
        public Search() : this(true) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Search" /> class.
        /// </summary>
        /// <param name="initializeCallContext">if set to <c>true</c> the call context is initialized by itself, if false you will have to initialized.</param>
        public Search(bool initializeCallContext) : base(initializeCallContext)
        {
            try
            {
                _search = new Dalvovia.RalreRa.Business.Search();
            }
            catch (Exception e)
            {
                RalreRaException transformedException = new RalreRaException(e);
                LogService.ErrorException(null, e);
                throw transformedException;
            }
        }

        #region ISearch members
        /// <summary>
        /// Returns the search results (xml format) in the server.
        /// </summary>
        /// <param name="xmlSearchQuery">The search request in xml format.
        /// [IncludeSchema(EnumSchema.SearchQuery)]
        /// [RemarksTitle(EnumSchema.SearchQuery)]
        /// </param>
        /// <param name="maxHitsToReturn">The max hits to return.</param>
        /// <param name="totalHitsFound">The total hits found.</param>
        /// <param name="xmlSearchResults">Result of your xml based search as a xml string.</param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void PerformSearch(string xmlSearchQuery, long maxHitsToReturn, out long totalHitsFound, out string xmlSearchResults)
        {
            xmlSearchResults = PerformSearch(xmlSearchQuery, maxHitsToReturn, out totalHitsFound);
        }

        /// <summary>
        /// Returns the search results (xml format) in the server.
        /// </summary>
        /// <param name="xmlSearchQuery">The search request in xml format.
        /// [IncludeSchema(EnumSchema.SearchQuery)]
        /// [RemarksTitle(EnumSchema.SearchQuery)]
        /// </param>
        /// <param name="maxHitsToReturn">The max hits to return.</param>
        /// <param name="totalHitsFound">The total hits found.</param>
        /// <returns>Result of your xml based search as a xml string.</returns>
        public string PerformSearch(string xmlSearchQuery, long maxHitsToReturn, out long totalHitsFound)
        {
            // The query is flattened to one line before anything else so the entry log and the
            // catch block can log it; this also means a null query throws NullReferenceException
            // here, before the try, so it is not wrapped in RalreRaException or logged by the
            // catch.
            var oneLineXmlSearchQuery = xmlSearchQuery.Replace(Environment.NewLine, "");
            var timer = LogService.MethodEnter(new string[] { "maxHitsToReturn", "xmlSearchQuery" }, new Object[] { maxHitsToReturn, oneLineXmlSearchQuery }, true);
            InitializeMethod();
            // The out parameter must be assigned before the try so the finally block can log it
            // even when validation or the search throws; on failure it is logged as 0.
            totalHitsFound = 0;
            try
            {
                // Validation may rewrite the query through the ref argument, so everything below
                // uses the validated text rather than the caller's original.
                Schema.Validate(SchemaId.ISHSearchQuery, "xmlSearchQuery", ref xmlSearchQuery, false);
                Dalvovia.RalreRa.BorderControl.Helpers.NumericStandard.Conform("maxHitsToReturn", maxHitsToReturn, false, true);

                // This second flattening is taken after validation, so it traces the query as
                // validation left it, which can differ from the one-line form logged on entry.
                var oneLineXmlSearchEnhancedQuery = xmlSearchQuery.Replace(Environment.NewLine, "");
                LogService.Debug("Search query enhance completed");
                LogService.TraceVariables("xmlSearchEnhancedQuery", oneLineXmlSearchEnhancedQuery);

                var ishSearchQuery = new IshSearchQuery(xmlSearchQuery);
                // The raw search result is turned into text here and checked against the results
                // schema before it is returned, so a result that does not fit the schema surfaces
                // as an exception instead of a reply.
                var xmlSearchResults = _search.PerformSearch(ishSearchQuery, maxHitsToReturn, out totalHitsFound).ToString();
                Schema.Validate(SchemaId.ISHSearchResults, "xmlSearchResults", ref xmlSearchResults, true);
                LogService.TraceVariables("xmlSearchResults", xmlSearchResults);
                return xmlSearchResults;
            }
            catch (Exception exception)
            {
                // Errors are logged with the flattened query captured at entry, because the
                // validated query may be the thing that failed.
                LogService.ErrorException(null, exception);
                LogService.ErrorVariables("maxHitsToReturn", maxHitsToReturn.ToString());
                LogService.ErrorVariables("xmlSearchQuery", oneLineXmlSearchQuery);
                // Every failure, including validation failures, reaches the caller wrapped in
                // RalreRaException.
                throw new RalreRaException(exception);
            }
            finally
            {
                LogService.MethodExit("totalHitsFound", totalHitsFound, timer);
            }
        }

        /// <summary>
        /// Returns the search results (xml format) in the server.
        /// </summary>
        /// <param name="logicalId">The logical id.</param>
        /// <param name="version">The version.</param>
        /// <param name="autoCompleteMode">The auto complete mode.</param>
        /// <param name="xmlSearchQuery">The search request in xml format.
        /// [IncludeSchema(EnumSchema.SearchQuery)]
        /// [RemarksTitle(EnumSchema.SearchQuery)]
        /// </param>
        /// <param name="maxHitsToReturn">The max hits to return.</param>
        /// <param name="totalHitsFound">The total hits found.</param>
        /// <param name="xmlSearchResults">Result of your xml based search as a xml string.</param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void PerformSearchInPublication(string logicalId, ref string version, API25Enumerations.BaselineAutoCompleteMode autoCompleteMode, string xmlSearchQuery, long maxHitsToReturn, out long totalHitsFound, out string xmlSearchResults)
        {
            // The obsolete overload only forwards, so the version passed by ref is updated the
            // same way as in the returning overload.
            xmlSearchResults = PerformSearchInPublication(logicalId, ref version, autoCompleteMode, xmlSearchQuery, maxHitsToReturn, out totalHitsFound);
        }

        /// <summary>
        /// Returns the search results (xml format) in the server.
        /// </summary>
        /// <param name="logicalId">The logical id.</param>
        /// <param name="version">The version.</param>
        /// <param name="autoCompleteMode">The auto complete mode.</param>
        /// <param name="xmlSearchQuery">The search request in xml format.
        /// [IncludeSchema(EnumSchema.SearchQuery)]
        /// [RemarksTitle(EnumSchema.SearchQuery)]
        /// </param>
        /// <param name="maxHitsToReturn">The max hits to return.</param>
        /// <param name="totalHitsFound">The total hits found.</param>
        /// <returns>Result of your xml based search as a xml string.</returns>
        public string PerformSearchInPublication(string logicalId, ref string version, API25Enumerations.BaselineAutoCompleteMode autoCompleteMode, string xmlSearchQuery, long maxHitsToReturn, out long totalHitsFound)
        {
            // As in PerformSearch, a null query fails here, outside the try, so it is neither
            // wrapped nor logged by the catch.
            var oneLineXmlSearchQuery = xmlSearchQuery.Replace(Environment.NewLine, "");
            var timer = LogService.MethodEnter(new string[] { "logicalId", "version", "autoCompleteMode", "maxHitsToReturn", "xmlSearchQuery" }, new object[] { logicalId, version, autoCompleteMode, maxHitsToReturn, oneLineXmlSearchQuery }, true);
            InitializeMethod();
            // Assigned before the try so the finally block can always log it; it stays 0 when any
            // step fails.
            totalHitsFound = 0;
            
            try
            {
                // The conformed id replaces the caller's value, so the business call receives the
                // normalized id.
                logicalId = Dalvovia.RalreRa.BorderControl.Helpers.StringStandard.ConformPublicationOutputId("logicalId", logicalId, false, false);
                // The text version is parsed into an IshVersion that the business call may change
                // through ref; the caller's string is only updated on success.
                IshVersion versionEnum = Dalvovia.RalreRa.BorderControl.Helpers.VersionParser.ParseVersion("version", version, true, false, true, true);
                Schema.Validate(SchemaId.ISHSearchQuery, "xmlSearchQuery", ref xmlSearchQuery, false);
                Dalvovia.RalreRa.BorderControl.Helpers.NumericStandard.Conform("maxHitsToReturn", maxHitsToReturn, false, true);
                var oneLineXmlSearchEnhancedQuery = xmlSearchQuery.Replace(Environment.NewLine, "");
                LogService.Debug("Search query enhance completed");
                LogService.TraceVariables("xmlSearchEnhancedQuery", oneLineXmlSearchEnhancedQuery);

                // The version filter is left at all versions because the publication version is
                // passed separately to the business call.
                var ishSearchQuery = new IshSearchQuery(xmlSearchQuery, IshVersionFilter.AllVersions);
                var xmlSearchResults = _search.PerformSearchInPublication(logicalId, ref versionEnum, Baseline.ToBusinessAutoCompleteMode(autoCompleteMode), ishSearchQuery, maxHitsToReturn, out totalHitsFound).ToString();

                // Writes the version the business layer resolved back to the caller, for example
                // when auto-complete picked a concrete version; if the search throws, the caller's
                // version string stays as passed in.
                version = versionEnum.ToString(); // Parsed out parameter
                Schema.Validate(SchemaId.ISHSearchResults, "xmlSearchResults", ref xmlSearchResults, true);
                LogService.TraceVariables("xmlSearchResults", xmlSearchResults);
                return xmlSearchResults;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                LogService.ErrorVariables("maxHitsToReturn", maxHitsToReturn.ToString());
                LogService.ErrorVariables("xmlSearchQuery", oneLineXmlSearchQuery);
                throw new RalreRaException(exception);
            }
            finally
            {
                LogService.MethodExit("totalHitsFound", totalHitsFound, timer);
            }
        }
        #endregion ISearch members
    }
}
