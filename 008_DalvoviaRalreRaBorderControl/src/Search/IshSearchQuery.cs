/*
 * Builds a search query from either an XML fragment or already-built parts, holding a token tree
 * of conditions, a sort, and language, type, version and resolution filters. The XML path reads
 * the fragment once in Initialize. Initialize hands each 'and'/'or' element to
 * InitializeSearchQueryRecursive to build the tree, and hands the 'ishsort' and 'ishobjectfilters'
 * elements to their own readers. The token path appends the resolution filter as an extra
 * condition. Both paths then normalize the tree and add a score sort when none was given. The
 * static Create methods use the private constructor with object initializers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    /// <summary>
    /// Class representing an search query for an equivalent XML fragment(s).
    /// </summary>
    public class IshSearchQuery
    {
        /// <summary>
        /// Shared by all instances; used only to log the normalized token tree at debug level after
        /// XML parsing.
        /// </summary>
        private static readonly ILogService _logService = LogService.Create();
        private readonly IProjectConfiguration _configuration;
        /// <summary>
        /// The raw XML fragment; set only by the XML constructor and read once by Initialize.
        /// </summary>
        private readonly string              _xmlSearchQuery;

        public IshSearchToken IshSearchToken { get; private set; }
        public IshSearchSort  IshSort        { get; private set; }

        /// <summary>
        /// The filter lists start empty so the XML readers can append to them; the token
        /// constructors and factory methods replace them with the caller's lists.
        /// </summary>
        public List<string>   IshLanguageFilter { get; private set; } = new List<string>();
        /// <summary>
        /// Holds the default passed to the XML constructor until an 'ishversionfilter' element
        /// overrides it.
        /// </summary>
        public IshVersionFilter IshVersionFilter { get; private set; }
        /// <summary>
        /// Either given by the caller or taken from the last language-level FRESOLUTION field in
        /// the XML that uses the equal or contains operator.
        /// </summary>
        public List<string>   ResolutionFilter { get; private set; } = new List<string>();
        public List<string>   IshTypeFilter     { get; private set; } = new List<string>();

        /// <summary>
        /// Parses the fragment with the latest-version filter as the default.
        /// </summary>
        public IshSearchQuery(string xmlSearchQuery)
            : this(xmlSearchQuery, IshVersionFilter.LatestVersion)
        {
        }

        /// <summary>
        /// Initialize must run before AddDefaultSort so that a sort read from an 'ishsort' element
        /// is kept, and the score sort is only added when none was found.
        /// </summary>
        public IshSearchQuery(string xmlSearchQuery, IshVersionFilter defaultIshVersionFilter)
        {
            this._xmlSearchQuery = xmlSearchQuery;
            this.IshVersionFilter = defaultIshVersionFilter;
            Initialize();
            AddDefaultSort();
        }

        /// <summary>
        /// Uses the current project configuration for the resolution condition.
        /// </summary>
        public IshSearchQuery(IshSearchToken ishSearchToken, IshSearchSort ishSearchSorts, List<string> languagesFilter,
            List<string> typeFilter, IshVersionFilter versionFilter, List<string> resolutionFilter)
            : this(ishSearchToken, ishSearchSorts, languagesFilter, typeFilter, versionFilter, resolutionFilter, ProjectConfiguration.Current)
        {
        }

        /// <summary>
        /// The lists are stored as given, not copied. AddResolution runs before Normalize so the
        /// resolution condition it appends is normalized together with the caller's token tree.
        /// </summary>
        public IshSearchQuery(IshSearchToken ishSearchToken, IshSearchSort ishSearchSorts, List<string> languagesFilter, List<string> typeFilter,
            IshVersionFilter versionFilter, List<string> resolutionFilter, IProjectConfiguration configuration)
        {
            this.IshSearchToken   = ishSearchToken;
            this.IshSort         = ishSearchSorts;
            this.IshLanguageFilter = languagesFilter;
            this.IshTypeFilter   = typeFilter;
            this.IshVersionFilter = versionFilter;
            this.ResolutionFilter = resolutionFilter;
            this._configuration     = configuration;

            AddResolution(resolutionFilter, this.IshSearchToken, this._configuration);
            AddDefaultSort();
            this.IshSearchToken = IshSearchTokenGenerator.Normalize(this.IshSearchToken);
        }

        /// <summary>
        /// Used only by the static factory methods, which fill the properties through object
        /// initializers.
        /// </summary>
        private IshSearchQuery()
        {
        }

        /// <summary>
        /// Walks every node of the fragment and reacts only to four element names, compared in
        /// lower case. A top-level 'or' or 'and' element becomes the root token and its children
        /// are read recursively; if the fragment holds more than one such element at top level, the
        /// last one read becomes the root. Each nested reader consumes the children of its element,
        /// so this loop mostly sees top-level elements.
        /// </summary>
        private void Initialize()
        {
            using (XmlReader xmlReader = IshXmlHelper.CreateXmlReader(this._xmlSearchQuery))
            {
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        switch (xmlReader.Name.ToLower())
                        {
                            // search query or
                            case "or":
                                IshSearchToken = new IshSearchOperatorOR();
                                this.InitializeSearchQueryRecursive(xmlReader, IshSearchToken);
                                break;
                            // search query and
                            case "and":
                                IshSearchToken = new IshSearchOperatorAND();
                                this.InitializeSearchQueryRecursive(xmlReader, IshSearchToken);
                                break;
                            // IshSort
                            case "ishsort":
                                this.InitializeSort(xmlReader);
                                break;
                            // IshObjectFilters
                            case "ishobjectfilters":
                                this.InitializeIshObjectFilters(xmlReader);
                                break;
                        }
                    }
                }
            }
            // Normalization runs after the whole fragment is read, so it sees the complete tree;
            // the debug line logs the normalized form through the token's XML serialization.
            IshSearchToken = IshSearchTokenGenerator.Normalize(IshSearchToken);
            IshSearchQuery._logService.Debug(IshSearchToken.ToString());
        }

        /// <summary>
        /// Adds the child elements of the current 'and'/'or' element to the given token, descending
        /// for nested operators. It first moves off the opening tag and returns at the first end
        /// tag it meets, which for nested known elements is the parent's own closing tag. Elements
        /// with other names are skipped.
        /// </summary>
        private void InitializeSearchQueryRecursive(XmlReader xmlReader, IshSearchToken ishSearchToken)
        {
            // An empty operator element such as <and/> has no children and no end tag, so the
            // token stays empty.
            if (xmlReader.IsEmptyElement)
                return; // exist current element

            if (!xmlReader.Read())
                return;

            do
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                    {
                        switch (xmlReader.Name.ToLower())
                        {
                            // and
                            case "and":
                                IshSearchOperatorAND ishANDNext = new IshSearchOperatorAND();
                                ishSearchToken.Add(ishANDNext);
                                this.InitializeSearchQueryRecursive(xmlReader, ishANDNext); //recursive with direct children
                                break;

                            // or
                            case "or":
                                IshSearchOperatorOR ishORNext = new IshSearchOperatorOR();
                                ishSearchToken.Add(ishORNext);
                                this.InitializeSearchQueryRecursive(xmlReader, ishORNext); //recursive with direct children
                                break;

                            // IshField 
                            case "ishfield":
                                // Attributes are read before ReadString because ReadString moves
                                // the reader off the start tag, after which GetAttribute no longer
                                // sees the field's attributes.
                                string fieldElement = StringParser.ParseString("name", xmlReader.GetAttribute("name"), false);
                                string ishLevel    = StringParser.ParseString("level", xmlReader.GetAttribute("level"), true);
                                string ishOperator   = StringParser.ParseString("ishoperator", xmlReader.GetAttribute("ishoperator"), true);
                                string ishValueType  = StringParser.ParseString("ishvaluetype", xmlReader.GetAttribute("ishvaluetype"), true);
                                string value = xmlReader.ReadString();
                                
                                if (!xmlReader.IsEmptyElement && xmlReader.NodeType != XmlNodeType.EndElement)
                                    xmlReader.ReadEndElement();

                                // The generator builds the field token from the string parts; it
                                // is added to the current operator in document order.
                                IshSearchToken ishSearchField = IshSearchTokenGenerator.Generate(fieldElement, ishLevel, ishOperator, value, ishValueType);
                                ishSearchToken.Add(ishSearchField);

                                // get ResolutionFilter via query
                                if (fieldElement == "FRESOLUTION")
                                {
                                    IshSearchFieldValue ishSearchFieldValue = ishSearchField as IshSearchFieldValue;
                                    if (ishSearchFieldValue != null && ishSearchFieldValue.IshLevel == ISHLevel.Language)
                                    {
                                        if (ishSearchFieldValue.IshSearchOperator == IshSearchOperator.equal || ishSearchFieldValue.IshSearchOperator == IshSearchOperator.contains)
                                        {
                                            ResolutionFilter = ishSearchFieldValue.Values;
                                        }
                                    }
                                }

                                break;
                        }

                        break;
                    }
                    // The closing tag at this depth ends the operator's children and returns
                    // control to the caller.
                    case XmlNodeType.EndElement: return;
                }
            } while (xmlReader.Read());
        }

        /// <summary>
        /// Starts a new sort even if one exists, so a second 'ishsort' element replaces the first.
        /// The loop begins on the 'ishsort' start tag itself, which matches no case, and returns at
        /// the first end tag.
        /// </summary>
        private void InitializeSort(XmlReader xmlReader)
        {
            this.IshSort = new IshSearchSort();

            if (xmlReader.IsEmptyElement)
                return; // exist current element

            do
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (xmlReader.Name.ToLower())
                        {
                            // IshSortField
                            case "ishsortfield":
                                string fieldElement = StringParser.ParseString("name", xmlReader.GetAttribute("name"), false);
                                string ishLevel    = StringParser.ParseString("level", xmlReader.GetAttribute("level"), true);
                                string ishSortOrder = StringParser.ParseString("ishorder", xmlReader.GetAttribute("ishorder"), true);
                        
                                if (!xmlReader.IsEmptyElement && xmlReader.NodeType != XmlNodeType.EndElement)
                                    xmlReader.ReadEndElement();
                        
                                // Sort fields are added in document order.
                                this.IshSort.Add(IshSearchFieldFactory.GenerateIshSearchSortField(fieldElement, ishLevel, ishSortOrder));
                        
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement: return;
                }
            } while (xmlReader.Read()); // next element
        }

        /// <summary>
        /// Reads the language, version and type filters inside 'ishobjectfilters'; empty filter
        /// elements are skipped and leave the current values. Like InitializeSort, it starts on the
        /// container's own start tag and stops at the first end tag.
        /// </summary>
        private void InitializeIshObjectFilters(XmlReader xmlReader)
        {
            if (xmlReader.IsEmptyElement)
                return; // exist current element
            do
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        string elementNode = xmlReader.Name.ToLower();
                        switch (elementNode)
                        {
                            case "ishlanguagefilter":
                                //If IshEmptyElement, just move forward
                                if (xmlReader.IsEmptyElement) break;

                                // The text is split on the configured multi-value separator,
                                // dropping empty pieces. Each language is added only once, so
                                // repeated values or repeated elements do not create duplicate
                                // entries. For example, with a comma separator, 'en,,fr,en' yields
                                // en and fr.
                                string[] languages = xmlReader.ReadString().Split(new string[] { Authorization.Current.MultiValueSeparator }, StringSplitOptions.RemoveEmptyEntries);
                                
                                for (int index = 0; index < languages.Length; index++)
                                {
                                    string element = languages[index];
                                    if (!IshLanguageFilter.Contains(element))
                                        IshLanguageFilter.Add(element);
                                }

                                if (xmlReader.NodeType != XmlNodeType.EndElement)
                                    xmlReader.ReadEndElement();
                                    break;
                            case "ishversionfilter":

                                //If IshEmptyElement, just move forward
                                if (xmlReader.IsEmptyElement) break;
                                // Overrides the default version filter from the constructor; if
                                // several such elements appear, the last one wins.
                                this.IshVersionFilter = Enumerations.ToIshVersionFilter(xmlReader.ReadString());

                                //If IshEmptyElement, just move forward
                                if (xmlReader.NodeType == XmlNodeType.EndElement) break;

                                xmlReader.ReadEndElement();
                                break;
                            case "ishtypefilter":

                                //If IshEmptyElement, just move forward
                                if (xmlReader.IsEmptyElement) break;

                                // Each element adds its whole text as one type, with no splitting
                                // or duplicate check, unlike the language filter.
                                this.IshTypeFilter.Add(xmlReader.ReadString());

                                //If IshEmptyElement, just move forward
                                if (xmlReader.NodeType == XmlNodeType.EndElement) break;

                                xmlReader.ReadEndElement();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement: return;
                }
            } while (xmlReader.Read());
        }

        /// <summary>
        /// Adds an ascending score sort only when no sort was set, so an explicit sort from the XML
        /// or from the caller is kept. It reads the score field name from the current project
        /// configuration.
        /// </summary>
        private void AddDefaultSort()
        {
            if (this.IshSort == null)
            {
                this.IshSort = new IshSearchSort();
                this.IshSort.Add(new IshSearchScoreSortField(ProjectConfiguration.Current.SearchSetup.SearchFieldScore,
                                                               ISHLevel.None.ToString(),
                                                               IshSearchSortOrder.asc.ToString()));
            }
        }

        /// <summary>
        /// Overload for the static factories, which have no configuration instance; it uses the
        /// current project configuration.
        /// </summary>
        private static void AddResolution(List<string> resolutionFilter, IshSearchToken ishSearchToken)
        {
            AddResolution(resolutionFilter, ishSearchToken, ProjectConfiguration.Current);
        }

        /// <summary>
        /// Does nothing for a null or empty list. Otherwise it joins all resolutions with ', ' into
        /// one language-level contains condition on FRESOLUTION, wraps it in an OR and appends it
        /// to the token. For example, the list ['a','b'] becomes the single value 'a, b'.
        /// </summary>
        private static void AddResolution(List<string> resolutionFilter, IshSearchToken ishSearchToken, IProjectConfiguration configuration)
        {
            if (resolutionFilter != null
                && resolutionFilter.Count > 0)
            {
                IshSearchOperatorOR ishOR = new IshSearchOperatorOR();
                ishOR.Add(IshSearchTokenGenerator.Generate("FRESOLUTION",
                    ISHLevel.Language, IshSearchOperator.contains, string.Join(", ", resolutionFilter), IshValueType.value, configuration));
                ishSearchToken.Add(ishOR);
            }
        }

        /// <summary>
        /// Builds an AND of an optional full-text ISHANYWHERE condition and the resolution
        /// condition; with an empty value and no resolutions, the AND has no children before
        /// normalization.
        /// </summary>
        public static IshSearchQuery CreateAnywhere(string value, List<string> languagesFilter, List<string> typeFilter,
            IshVersionFilter versionFilter, List<string> resolutionFilter)
        {
            IshSearchOperatorAND ishSearchQuery = new IshSearchOperatorAND();

            // add ISO query
            if (!string.IsNullOrEmpty(value))
            {
                //Looks at all searchable fields
                ishSearchQuery.Add(IshSearchTokenGenerator.Generate("ISHANYWHERE", ISHLevel.None, IshSearchOperator.contains, value, IshValueType.value));
            }

            // add ResolutionFilter
            AddResolution(resolutionFilter, ishSearchQuery); 

            IshSearchQuery result =  new IshSearchQuery { IshSearchToken = IshSearchTokenGenerator.Normalize(ishSearchQuery), IshLanguageFilter = languagesFilter, IshTypeFilter = typeFilter, IshVersionFilter = versionFilter, ResolutionFilter = resolutionFilter};

            // apply relevancy based sort
            if (result.IshSort == null)
            {
                result.IshSort = new IshSearchSort();
                result.IshSort.Add(new IshSearchScoreSortField(IshSearchSortOrder.desc.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Works like CreateAnywhere but searches ISHANYWHEREINCONTENT. It takes no version or
        /// resolution filters and sets no sort, so IshSort stays null and IshVersionFilter keeps
        /// the enum's default value.
        /// </summary>
        public static IshSearchQuery CreateInContent(string value, List<string> typeFilter, List<string> languageFilter)
        {
            IshSearchOperatorAND ishSearchQuery = new IshSearchOperatorAND();

            // add ISO query
            if (!string.IsNullOrEmpty(value))
            {
                //Looks at all searchable fields
                ishSearchQuery.Add(IshSearchTokenGenerator.Generate("ISHANYWHEREINCONTENT", ISHLevel.None, IshSearchOperator.contains, value, IshValueType.value));
            }

            return new IshSearchQuery { IshSearchToken = IshSearchTokenGenerator.Normalize(ishSearchQuery), IshTypeFilter = typeFilter , IshLanguageFilter = languageFilter };
        }
    }
}
