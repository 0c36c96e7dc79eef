using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Connect.SolrLucene;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Configuration.Setup.Search
{
    /// <summary>
    /// Class doing all the Search preparation and handling, to allow bootstrap functionality to be split away from the middletier.
    /// </summary>
    public class SearchSetup : ISearchSetup
    {
        /// <summary>
        /// Fallback language code returned when a document language cannot be converted to one the
        /// index supports.
        /// </summary>
        private const string DefaultLanguage = "EN";
        readonly IProjectConfiguration _projectConfiguration;
        readonly ICardTypeFieldSetup _cardTypeFieldSetup;

        /// <summary>
        /// Set once by whichever constructor runs; both build it from the same four values: base
        /// URL, HTTP timeout in seconds, retry count and maximum boolean clauses.
        /// </summary>
        public Settings SolrLuceneSettings { get; private set; }
        public CrawlerIndexEngineType CrawlerIndexEngineType { get; private set; }
        public SupportedLanguage SupportedLanguage { get; private set; }
        public string DefaultContentLanguage { get { return DefaultLanguage; } }
        public string SearchFieldUniqueKey { get { return "ID"; } }
        public string SearchFieldIshType { get { return "ISHTYPE"; } }
        public string SearchFieldLogicalCardId { get { return "LOG_CARD_ID"; } }
        public string SearchFieldVersionCardId { get { return "VER_CARD_ID"; } }
        public string SearchFieldLanguageCardId { get { return "LNG_CARD_ID"; } }
        public string SearchFieldReadSecurity { get { return "READ-ACCESS"; } }
        public string SearchFieldLogicalId { get { return "FMAPID"; } }
        public string SearchFieldScore { get { return "ISHSCORE"; } }
        /// <summary>
        /// Holds upper-cased, trimmed, de-duplicated codes when filled from the registry; the
        /// options constructor replaces it with the options list as given.
        /// </summary>
        public List<string> SolrLuceneSchemaConfiguredExtraLanguageCodes { get; } = new List<string>();

        /// <summary>
        /// Registry-driven construction; _cardTypeFieldSetup stays null here, so field definitions
        /// come from the project configuration.
        /// </summary>
        internal SearchSetup(IProjectConfiguration projectConfiguration)
        {
            _projectConfiguration = projectConfiguration;

            Initialize();
        }

        /// <summary>
        /// Options-driven construction; _projectConfiguration stays null, so field definitions must
        /// come from cardTypeFieldSetup.
        /// </summary>
        public SearchSetup(Microsoft.Extensions.Options.IOptionsMonitor<Options.SolrLuceneOptions> solrLuceneOptionsMonitor, ICardTypeFieldSetup cardTypeFieldSetup)
        {
            _cardTypeFieldSetup = cardTypeFieldSetup;
            Options.SolrLuceneOptions slo = solrLuceneOptionsMonitor.CurrentValue;
            // TimeSpan.TotalSeconds is the whole duration, so a timeout of 1 minute 30 seconds
            // gives 90 here.
            SolrLuceneSettings = new Settings(slo.BaseUrl, (int)slo.HttpTimeout.TotalSeconds, slo.HttpRetries, slo.MaxBooleanClauses);
            CrawlerIndexEngineType = slo.CrawlerIndexEngineType;
            // Must be assigned before SupportedLanguageSolrLucene is built, because that
            // constructor reads this list once to build its lookup.
            SolrLuceneSchemaConfiguredExtraLanguageCodes = slo.SchemaConfiguredExtraLanguageCodes;
            switch (CrawlerIndexEngineType)
            {
                // SolrLucene is the only engine handled; any other value fails construction.
                case CrawlerIndexEngineType.ApacheSolrLucene:
                    SupportedLanguage = new SupportedLanguageSolrLucene(this);
                    break;
                default:
                    throw new NotImplementedException("Invalid CrawlerIndexEngineType");
            }
        }

        /// <summary>
        /// Generation of a <see cref="SolrLuceneField"/> via a give <see cref="IFieldDefinition"/> but for a dedicated <see cref="ISHLevel"/>. 
        /// This is needed because ISHType and FISHANYWHERE are only one/two, but we need to query the fields on multi levels.
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="ishLevel"></param>
        /// <returns></returns>
        public SolrLuceneField GetSolrLuceneField(IFieldDefinition fieldDefinition, ISHLevel ishLevel)
        {
            return new SolrLuceneField(GenerateLevelFieldElement(ishLevel, fieldDefinition.Element), fieldDefinition.Type.ToString(), fieldDefinition.IsMultiValue());
        }

        /// <summary>
        /// Generation of a <see cref="SolrLuceneField"/> via a given fieldElement (name). This method works as hardcoded set, for most needed fields, but is also dynamic and grab the <see cref="FieldDefinition"/> from the <see cref="ProjectConfiguration"/> if needed.
        /// Caution: the <see cref="ISHLevel"/> is partially-needed, because we need to query the fields on multi levels. For example: the ISHTYPE, that has only one value (because logical). Also the FISHANYWHERE, that has two values. 
        /// Other specified fields will get the ishLevel prefixed.
        /// </summary>
        /// <param name="fieldElement"></param>
        /// <param name="ishLevel"></param>
        /// <returns></returns>
        public SolrLuceneField GetSolrLuceneField(string fieldElement, ISHLevel ishLevel)
        {
            // Core fields are stored without a level prefix, so they keep their bare name whatever
            // ishLevel is passed.
            switch (fieldElement)
            {
                case "ISHTYPE":
                case "ID":
                case "LOG_CARD_ID":
                case "LNG_CARD_ID":
                case "VER_CARD_ID":
                case "READ-ACCESS":
                case "ISHANYWHERE":
                case "ISHANYWHEREINCONTENT":
                case "ISHSCORE":
                    return new SolrLuceneField(fieldElement);
                // FMAPID always lives at language level, so the passed ishLevel is ignored and the
                // name becomes "LNG_FMAPID".
                case "FMAPID":
                    IFieldDefinition fmapDefinition = GetFieldDefinition(fieldElement);
                    return new SolrLuceneField(GenerateLevelFieldElement(ISHLevel.Language, fieldElement), fmapDefinition.Type.ToString(), fmapDefinition.IsMultiValue());
                default:
                    // Any other element is prefixed by the requested level, for example "FTITLE"
                    // at version level becomes "VER_FTITLE", and typed from its field definition.
                    IFieldDefinition otherDefinition = GetFieldDefinition(fieldElement);
                    return new SolrLuceneField(GenerateLevelFieldElement(ishLevel, fieldElement), otherDefinition.Type.ToString(), otherDefinition.IsMultiValue());
            }
        }

        /// <summary>
        /// Level-less variant: only fields whose level is fixed are accepted; anything else needs a
        /// level and throws.
        /// </summary>
        public SolrLuceneField GetSolrLuceneField(string fieldElement)
        {
            switch (fieldElement)
            {
                // Unlike the level-aware overload, "ID" is not listed here, so it falls through to
                // the exception.
                case "ISHTYPE":
                case "LOG_CARD_ID":
                case "LNG_CARD_ID":
                case "VER_CARD_ID":
                case "READ-ACCESS":
                case "ISHANYWHERE":
                case "ISHANYWHEREINCONTENT":
                case "ISHSCORE":
                    return new SolrLuceneField(fieldElement);
                case "FMAPID":
                    IFieldDefinition fmapDefinition = GetFieldDefinition(fieldElement);
                    return new SolrLuceneField(GenerateLevelFieldElement(ISHLevel.Language, fieldElement), fmapDefinition.Type.ToString(), fmapDefinition.IsMultiValue());
                default:
                    throw new RequiredParameterNotFoundException("ISHLevel","");
            }
        }

        /// <summary>
        /// Builds the read-security tokens a user matches: "ISRALL" is always included so
        /// unrestricted objects stay visible, plus "ISR" + id per right, e.g. rights 12 and 40 give
        /// ISRALL, ISR12, ISR40.
        /// </summary>
        public List<string> GetSearchReadSecurity(LOVValues userRights)
        {
            List<string> solrLuceneTokens = new List<string>() { "ISRALL" };

            foreach (LOVValue lovValue in userRights)
            {
                solrLuceneTokens.Add("ISR" + lovValue.Id.ToString());
            }

            return solrLuceneTokens;
        }

        /// <summary>
        /// Generate List of Privileges(LovValue representing the PER_xxx values)
        /// </summary>
        /// <param name="readSecurity">PER_xxx values, if null or empty collection then return ISRALL</param>
        /// <returns></returns>
        public List<string> GetObjectReadSecurity(LOVValues readSecurity)
        {
            // An object with no read restriction gets "ISRALL" instead, which every user's token
            // list from GetSearchReadSecurity contains.
            List<string> r = new List<string>();
            if (readSecurity != null)
                foreach (LOVValue lovValue in readSecurity)
                    r.Add("ISR" + lovValue.Id.ToString());
            if (r.Count == 0)
                r.Add("ISRALL");
            return r;
        }

        /// <summary>
        /// Toolbox method to initialize a QueryBuilder with the totally needed Fields. This way the queries will run at its best.
        /// </summary>
        /// <param name="queryBuilder">Reference to a querybuilder </param>
        public void InitializeSearchResultFields(ref QueryBuilder queryBuilder)
        {
            //Totally-Needed-Fields-At-Language-Level
            queryBuilder.AddResultField(new SolrLuceneField(SearchFieldIshType));
            queryBuilder.AddResultField(new SolrLuceneField(SearchFieldLogicalCardId));
            queryBuilder.AddResultField(new SolrLuceneField(SearchFieldVersionCardId));
            queryBuilder.AddResultField(new SolrLuceneField(SearchFieldLanguageCardId));
            queryBuilder.AddResultField(new SolrLuceneField(SearchFieldScore));
            // The logical ID is requested at language level, giving "LNG_FMAPID" as in the FMAPID
            // branch above.
            IFieldDefinition fieldDefinition = GetFieldDefinition(SearchFieldLogicalId);
            queryBuilder.AddResultField(GetSolrLuceneField(fieldDefinition, ISHLevel.Language));
        }

        /// <summary>
        /// Convert FieldElement to a lucene formatted field element reference, taking into account the ISHLevel:
        /// - Unspecified/all FishField need to get copied and translated at the highest level needed, most of time logical as that's the SolrLucene table where searching starts
        /// </summary>
        /// <param name="ishLevel"></param>
        /// <param name="fieldElement"></param>
        /// <returns>Lucene field reference LOG_xx | VER_xxx | LNG_xx</returns>
        public string GenerateLevelFieldElement(ISHLevel ishLevel, string fieldElement)
        {
            // Prefix must match the index schema naming; e.g. Logical with "FSTATUS" gives
            // "LOG_FSTATUS".
            switch (ishLevel)
            {
                case ISHLevel.Logical:
                    return "LOG_" + fieldElement;
                case ISHLevel.Version:
                    return "VER_" + fieldElement;
                case ISHLevel.Language:
                    return "LNG_" + fieldElement;
                default:
                    throw new NotImplementedException("Unsupported ISHLevel '" + ishLevel.ToString() + "'");
            }
        }

        #region Private methods

        private void Initialize()
        {
            //SolrLucene register settings
            string solrLuceneBaseUrl = _projectConfiguration.RegistrySetup["SolrLuceneBaseUrl", ""];
            // Guarantees a trailing slash so relative paths can be appended to the base URL.
            if (!solrLuceneBaseUrl.EndsWith("/"))
            {
                solrLuceneBaseUrl = solrLuceneBaseUrl + "/";
            }
            // Registry values are strings; Convert.ToInt32 throws FormatException on non-numeric
            // text, which stops initialization.
            string solrLuceneHTTPTimeout = _projectConfiguration.RegistrySetup["SolrLuceneHTTPTimeout", "30"];
            string solrLuceneHTTPRetries = _projectConfiguration.RegistrySetup["SolrLuceneHTTPRetries", "3"];
            string solrLuceneMaxBooleanClauses = _projectConfiguration.RegistrySetup["SolrLuceneMaxBooleanClauses", "10000"];
            SolrLuceneSettings = new Settings(solrLuceneBaseUrl, Convert.ToInt32(solrLuceneHTTPTimeout), Convert.ToInt32(solrLuceneHTTPRetries), Convert.ToInt32(solrLuceneMaxBooleanClauses));

            //SubSetting, which indexEngine type is being used?
            string indexEngine = _projectConfiguration.RegistrySetup["CrawlerIndexEngineType", ""];
            // Any parse failure is rethrown as a configuration error naming the key and the bad
            // value.
            try
            {
                CrawlerIndexEngineType = Enumerations.ToCrawlerIndexEngineType(indexEngine);
            }
            catch
            {
                throw new ConfigurationRequiredParameterValueNotCorrectException("CrawlerIndexEngineType", indexEngine, "");
            }

            //SolrLuceneSchemaConfiguredExtraLanguageCodes
            string schemaConfiguredExtraLanguageCodes = _projectConfiguration.RegistrySetup["SolrLuceneSchemaConfiguredExtraLanguageCodes", string.Empty];
            // Comma-separated list, e.g. " de-ch,PT_BR,de-CH" becomes DE-CH and PT_BR; duplicates
            // after upper-casing and trimming are dropped.
            if (schemaConfiguredExtraLanguageCodes != string.Empty)
            {
                string[] languageCodeArray = schemaConfiguredExtraLanguageCodes.Split(",".ToCharArray());
                foreach (string languageCode in languageCodeArray)
                {
                    string languageCodeTrimmed = languageCode.ToUpper().Trim();
                    if (!SolrLuceneSchemaConfiguredExtraLanguageCodes.Contains(languageCodeTrimmed))
                    {
                        SolrLuceneSchemaConfiguredExtraLanguageCodes.Add(languageCodeTrimmed);
                    }
                }
            }

            // Must run after the extra language codes are loaded, because the SupportedLanguage
            // constructor reads them.
            switch (CrawlerIndexEngineType)
            {
                case CrawlerIndexEngineType.ApacheSolrLucene:
                    SupportedLanguage = new SupportedLanguageSolrLucene(this);
                    break;
                default:
                    throw new NotImplementedException("Invalid CrawlerIndexEngineType");
            }

        }

        // Gets the field definition
        private IFieldDefinition GetFieldDefinition(string elementName)
        {
            // The card type field setup takes precedence; the project configuration is only the
            // fallback for the registry-driven constructor.
            if (_cardTypeFieldSetup != null)
            {
                return _cardTypeFieldSetup.FieldDefinitions[elementName];
            }
            
            if (_projectConfiguration == null)
            {
                throw new InvalidOperationException("Project configuration is not initialized.");
            }

            return _projectConfiguration.GetFieldDefinition(elementName);
        }

        #endregion

    }

    #region SupportedLanguage (abstract & derived)

    /// <summary>
    /// Indexed document are not always in a logical 2 or 3 character language ID. This class converts certain languages to supported languages according to http://id.loc.gov/vocabulary/iso639-2.html.
    /// SearchSetup.SolrLuceneSchemaConfiguredExtraLanguageCodes well control what extra results pop-up.
    /// </summary>
    public abstract class SupportedLanguage
    {
        /// <summary>
        /// Maps a document language code to the code the index uses; results are cached per exact
        /// input string.
        /// </summary>
        protected abstract string ConvertToSupportedLanguage(string documentLanguage);
        protected SearchSetup SearchSetup { get; }
        protected Dictionary<string, string> Languages { get; }

        /// <summary>
        /// Cached lookup: the dictionary is read under the lock, and a miss converts outside the
        /// lock, so concurrent misses may convert the same language twice.
        /// </summary>
        public string this[string documentLanguage]
        {
            get 
            {
                string language;
                // Try to retrieve from memory
                lock (Languages)
                {
                    if (Languages.TryGetValue(documentLanguage, out language))
                    {
                        return language;
                    }
                }
                
                // Apply conversion logic
                language = ConvertToSupportedLanguage(documentLanguage); 

                // No cache yet, build it non-blocking
                lock (Languages)
                {
                    // Another thread may have added the key meanwhile; the double check avoids the
                    // duplicate-key exception from Dictionary.Add.
                    if (Languages.ContainsKey(documentLanguage))
                    { 
                        return language; 
                    }
                    
                    LogService.Create((string)null).Info($"Adding supported language '{language}'");
                    Languages.Add(documentLanguage, language);
                }
                return language;

            }
        }
        
        protected SupportedLanguage(SearchSetup searchSetup)
        {
            SearchSetup = searchSetup;
            Languages = new Dictionary<string, string>();
        }
        
    }
    
    /// <summary>
    /// SolrLuceneSchemaConfiguredExtraLanguageCodes well control the extra additional languages that will indexed and hence be available for indirect searches/results 
    /// </summary>
    public class SupportedLanguageSolrLucene : SupportedLanguage
    {
        /// <summary>
        /// Key is the letters-only form of a configured code, value its trimmed upper-case form;
        /// e.g. "de-ch" has key "DECH" and value "DE-CH".
        /// </summary>
        private Dictionary<string, string> _normalizedConfiguredExtraLanguageCodes;

        public SupportedLanguageSolrLucene(SearchSetup searchSetup) : base(searchSetup)
        {
            Initialize();
        }

        private void Initialize()
        {
            _normalizedConfiguredExtraLanguageCodes = new Dictionary<string, string>();
            foreach (string extraLanguageCode in SearchSetup.SolrLuceneSchemaConfiguredExtraLanguageCodes)
            {
                // Dictionary.Add throws if two configured codes reduce to the same key, e.g.
                // "DE-CH" and "DE_CH".
                _normalizedConfiguredExtraLanguageCodes.Add(ConvertToKey(extraLanguageCode), NormalizeLanguage(extraLanguageCode));
            }
        }
        
        /// <summary>
        /// Configured extra languages win and keep their full form; otherwise the code is cut to
        /// its first two letters, e.g. "de_DE" becomes "DE". Any failure, such as a null input,
        /// falls back to the default language.
        /// </summary>
        protected override string ConvertToSupportedLanguage(string documentLanguage)
        {
            try
            {
                string normalizedExtraLanguageCode;
                if (_normalizedConfiguredExtraLanguageCodes.TryGetValue(ConvertToKey(documentLanguage), out normalizedExtraLanguageCode))
                {
                    return normalizedExtraLanguageCode;
                }
                string normalizedLanguageCode = NormalizeLanguage(documentLanguage);
                if (normalizedLanguageCode.Length > 2)
                {
                    // Current indexing process is writing: FLNG_LANGUAGE: de_DE
                    // The caller method expects the two "iso 639-1 language codes"
                    return normalizedLanguageCode.Substring(0, 2);
                }
                return normalizedLanguageCode;
            }
            catch
            {
                return SearchSetup.DefaultContentLanguage;
            }
        }
        
        private static string NormalizeLanguage(string language)
        {
            return language.Trim().ToUpper();
        }

        /// <summary>
        /// slug the lanague to contain only alpha characters and 
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        private static string ConvertToKey(string language)
        {
            // Non-letters are stripped after upper-casing, so "pt-BR" and "PT_br" both become
            // "PTBR".
            Regex rgx = new Regex("[^A-Z]");
            return rgx.Replace(language.ToUpper(), "");
        }
    }

    #endregion


}
