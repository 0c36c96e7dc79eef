using System;

using System.Xml.Linq;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common;
using IshValueType = Dalvovia.RalreRa.Configuration.IshValueType;

namespace Dalvovia.RalreRa.Business.Helpers
{
    using User = Dalvovia.RalreRa.Components.User;

    /// <summary>PublishEventData holds context details and documentobject/resource information</summary>

    public class PublishEventData
    {
        #region Fields
        /// <summary>
        /// Data node root element name
        /// </summary>
        public const string RootNodeName = "data";
        /// <summary>
        /// Logicaluri node element name
        /// </summary>
        public const string LogicalIdNodeName = "ishref";
        /// <summary>
        /// isHType node element name
        /// </summary>
        public const string IshTypeNodeName = "ishtype";
        /// <summary>
        /// isHlevel node element name
        /// </summary>
        public const string IshLevelNodeName = "ishlevel";
        /// <summary>
        /// version node element name
        /// </summary>
        public const string VersionNodeName = "version";
        /// <summary>
        /// Publisher node element name
        /// </summary>
        public const string PublisherNodeName = "publisher";
        /// <summary>
        /// Output format node element name
        /// </summary>
        public const string OutputFormatNodeName = "outputformat";
        /// <summary>
        /// Languages node element name
        /// </summary>
        public const string LanguagesNodeName = "languages";
        /// <summary>
        /// Root documentobject node element name
        /// </summary>
        public const string RootDocumentObjectNodeName = "rootdocumentobjectishref";
        /// <summary>
        /// Resources node element name
        /// </summary>
        public const string ResourcesNodeName = "resources";
        /// <summary>
        /// Fallback languages node element name
        /// </summary>
        public const string FallBackLanguagesNodeName = "fallbacklanguages";
        /// <summary>
        /// Illustration fallback languages node element name
        /// </summary>
        public const string IllustrationFallBackLanguagesNodeName = "illustrationfallbacklanguages";
        /// <summary>
        /// Resource fallback languages node element name
        /// </summary>
        public const string ResourceFallBackLanguagesNodeName = "resourcefallbacklanguages";
        /// <summary>
        /// Baseline node element name
        /// </summary>
        public const string BaselineNodeName = "baseline";
        /// <summary>
        /// Baseline auto completemode node element name
        /// </summary>
        public const string BaselineCompleteModeNodeName = "baselinecompletemode";
        /// <summary>
        /// Working language node element name
        /// </summary>
        public const string WorkingLanguageNodeName = "workinglanguage";
        /// <summary>
        /// Working resolution node element name
        /// </summary>
        public const string WorkingResolutionNodeName = "workingresolution";
        /// <summary>
        /// Product definition node element name
        /// </summary>
        public const string ProductDefinitionNodeName = "xmlproductdefinition";
        /// <summary>
        /// Compare version node element name
        /// </summary>
        public const string CompareVersionNodeName = "compareversion";
        /// <summary>
        /// Compare version logical id node element name
        /// </summary>
        public const string CompareVersionLogicalIdNodeName = "compareversionrootdocumentobjectishref";
        /// <summary>
        /// Compare version resources node element name
        /// </summary>
        public const string CompareVersionResourcesNodeName = "compareversionresources";
        /// <summary>
        /// Compare version baseline node element name
        /// </summary>
        public const string CompareVersionBaselineNodeName = "compareversionbaseline";
        /// <summary>
        /// Compare version product definition node element name
        /// </summary>
        public const string CompareVersionProductDefinitionNodeName = "compareversionxmlproductdefinition";
        #endregion

        #region Whole data import/export
        /// <summary>
        /// Gets publishevent data to export
        /// </summary>
        public override string ToString()
        {
            // This separator is never used in this method; the writer helpers read it again
            // themselves.
            string separator = Authorization.Current.MultiValueSeparator;
            XDocument returnValue = new XDocument(new XElement(RootNodeName));
            returnValue.Root.Add(new XElement(LogicalIdNodeName, LogicalId),
                                 new XElement(IshTypeNodeName, IshType),
                                 new XElement(IshLevelNodeName, VersionNodeName), new XElement(VersionNodeName, Version.ToString()));
            WriteElement(returnValue, PublisherNodeName, Publisher);
            WriteElement(returnValue, OutputFormatNodeName, OutputFormat);
            WriteElement(returnValue, LanguagesNodeName, Languages);
            // The root document reference repeats the logical id and is written in its own element
            // as well as under ishref.
            WriteElement(returnValue, RootDocumentObjectNodeName, LogicalId);
            WriteElement(returnValue, ResourcesNodeName, Resources);
            WriteElement(returnValue, FallBackLanguagesNodeName, FallbackLanguages);
            WriteElement(returnValue, IllustrationFallBackLanguagesNodeName, IllustrationFallbackLanguages);
            WriteElement(returnValue, ResourceFallBackLanguagesNodeName, ResourceFallbackLanguages);
            WriteElement(returnValue, BaselineNodeName, Baseline);
            WriteElement(returnValue, BaselineCompleteModeNodeName, BaselineCompleteMode);
            WriteElement(returnValue, WorkingLanguageNodeName, WorkingLanguage);
            WriteElement(returnValue, WorkingResolutionNodeName, WorkingResolution);
            WriteElement(returnValue, ProductDefinitionNodeName, XmlProductDefinition);
            // Without a compare version the element is still written, just empty, so the payload
            // keeps the same set of elements.
            if (Compare)
            {
                WriteElement(returnValue, CompareVersionNodeName, CompareVersion.ToString());
            }
            else
            {
                WriteElement(returnValue, CompareVersionNodeName, "");
            }
            WriteElement(returnValue, CompareVersionLogicalIdNodeName, CompareVersionStartDocument);
            WriteElement(returnValue, CompareVersionResourcesNodeName, CompareVersionResources);
            WriteElement(returnValue, CompareVersionBaselineNodeName, CompareVersionBaseline);
            WriteElement(returnValue, CompareVersionProductDefinitionNodeName, CompareVersionXmlProductDefinition);
            // Ishparameters
            IshParameters.WriteIshParameters(returnValue.Root);
            return returnValue.ToString();
        }

        private IshLovValue GetPublisher()
        {
            // The publisher is taken from the current user when the payload data is built, not
            // when the payload is written out.
            var user = User.Get(out _);
            return new IshLovValue(new LovValue(user.UserName.Value));
        }

        #region WriteElement helper methods
        private void WriteElement(XDocument eventData, string elementName, string value, string comment)
        {
            // Null and empty values both give an empty element, so every named element is always
            // present.
            if (string.IsNullOrEmpty(value))
            {
                eventData.Root.Add(new XElement(elementName));
            }
            else
            {
                // The comment holds a readable form next to the stored value.
                eventData.Root.Add(new XComment(elementName + "='" + comment + "'"), new XElement(elementName, value));
            }
        }
        private void WriteElement(XDocument eventData, string elementName, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                eventData.Root.Add(new XElement(elementName));
            }
            else
            {
                eventData.Root.Add(new XElement(elementName, value));
            }
        }
        private void WriteElement(XDocument eventData, string elementName, UniqueStringList value)
        {
            // A null list would throw here; only an empty list gives an empty element.
            if(value.Count == 0)
            {
                eventData.Root.Add(new XElement(elementName));
            }
            else
            {
                string multiValueSeparator = Authorization.Current.MultiValueSeparator;
                eventData.Root.Add(
                    new XElement(elementName,value.ToString(multiValueSeparator))
                );
            }
            
        }
        private void WriteElement(XDocument eventData, string elementName, IshLovValue value)
        {
            // For list values the readable value goes in a comment while the element holds the
            // element form.
            if (value.IsEmpty())
            {
                eventData.Root.Add(new XElement(elementName));
            }
            else
            {
                eventData.Root.Add(
                    new XComment(elementName + "='" + value.Value + "'"), 
                    new XElement(elementName, value.Element)
                );
            }

        }
        private void WriteElement(XDocument eventData, string elementName, IshLovValues value)
        {
            if (value.Count == 0)
            {
                eventData.Root.Add(new XElement(elementName));
            }
            else
            {
                string multiValueSeparator = Authorization.Current.MultiValueSeparator;
                eventData.Root.Add(
                    new XComment(elementName + "= " + value.LovValues.ToString(multiValueSeparator, IshValueType.@default)), 
                    new XElement(elementName, value.LovValues.ToString(multiValueSeparator, IshValueType.element))
                );
            }

        }
        #endregion

        #endregion
        #region Properties
        /// <summary>Gets the document logical id</summary>
        public string LogicalId { get; }
        public IshVersion Version { get; }
        public string IshType { get; }

        /// <summary>Gets the output format <seealso cref="IshObjects.OutputFormat"/></summary>
        public IshLovValue OutputFormat { get; }

        /// <summary>Gets and opt. sets the languages to publish the document</summary>
        public IshLovValues Languages { get; }

        /// <summary>Gets the included resources to publish with the document</summary>
        public UniqueStringList Resources { get; }
        
        /// <summary>Gets and opt. sets changeset id which acts as the baseline to search for resources</summary>
        public IshLovValue Baseline { get; }

        /// <summary>Gets the baseline auto complete mode</summary>
        public IshLovValue BaselineCompleteMode { get; }

        /// <summary>Working language</summary>
        public IshLovValue WorkingLanguage { get; }

        /// <summary>Working resolution</summary>
        public IshLovValue WorkingResolution { get; }
        /// <summary>Gets and opt. sets the language fallback option</summary>
        public IshLovValues FallbackLanguages { get; }

        public IshLovValues ResourceFallbackLanguages { get; }

        public IshLovValues IllustrationFallbackLanguages { get; }

        /// <summary>Gets the xml product definition</summary>
        public string XmlProductDefinition { get; }

        /// <summary>Whether this publication is a compare publication.</summary>
        public bool Compare { get; }
        /// <summary>
        /// In a delta publication this should be set to the version we compare against
        /// </summary>
        public IshVersion CompareVersion { get; }
        /// <summary>Gets and opt. sets the document to start with</summary>
        public string CompareVersionStartDocument { get; }
        /// <summary>Gets the included resources to publish with the document</summary>
        public UniqueStringList CompareVersionResources { get; }
        /// <summary>Gets or sets the reference changeset id which acts as the baseline to search for resources</summary>
        public IshLovValue CompareVersionBaseline { get; }

        /// <summary>Gets the xml product definition</summary>
        public string  CompareVersionXmlProductDefinition{ get; }

        /// <summary> ishParameters</summary>
        public IshParameters IshParameters { get; }
        #endregion

        public IshLovValue Publisher { get; }

        public PublishEventData(string logicalId, IshVersion version, string ishType, IshLovValue outputFormat, IshLovValues languages, UniqueStringList resources, IshLovValue baseline, Baseline.AutoCompleteMode autoCompleteMode, IshLovValue workingLanguage, IshLovValue workingResolution, IshLovValues fallbackLanguages, IshLovValues resourceFallbackLanguages, IshLovValues illustrationFallbackLanguages, string xmlProductDefinition, IshVersion compareVersion, string compareVersionStartDocument, UniqueStringList compareVersionResources, IshLovValue compareVersionBaseline, string compareVersionXmlProductDefinition, IshParameters ishParameters)
        {
            LogicalId = logicalId;
            Version = version;
            IshType = ishType;
            OutputFormat = outputFormat;
            Languages = languages;
            Resources = resources;
            Baseline = baseline;
            // The auto complete mode enum is converted to a list value so that it is written like
            // the other list fields.
            BaselineCompleteMode = Business.Baseline.ConvertBaselineCompleteMode(autoCompleteMode);
            WorkingLanguage = workingLanguage;
            WorkingResolution = workingResolution;
            FallbackLanguages = fallbackLanguages;
            ResourceFallbackLanguages = resourceFallbackLanguages;
            IllustrationFallbackLanguages = illustrationFallbackLanguages;
            XmlProductDefinition = xmlProductDefinition;
            CompareVersion = compareVersion;
            Compare = false;
            // The compare flag is set only from whether the compare version is empty; the other
            // compare fields do not affect it.
            if (!compareVersion.IsEmpty())
            {
                Compare = true;
            }
            CompareVersionStartDocument = compareVersionStartDocument;
            CompareVersionResources = compareVersionResources;
            CompareVersionBaseline = compareVersionBaseline;
            CompareVersionXmlProductDefinition = compareVersionXmlProductDefinition;
            IshParameters = ishParameters;

            // Set last, after every other property, and resolved from the user current when the
            // object is constructed.
            Publisher = GetPublisher();
        }
    }
}
