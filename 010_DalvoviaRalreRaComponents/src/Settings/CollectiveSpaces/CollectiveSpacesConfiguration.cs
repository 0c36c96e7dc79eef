/*
 * Configuration for collective spaces that refers to resolution and status list-of-values entries
 * from XML elements. Each reference carries an ishvaluetype of id, element or value, which decides
 * whether it is matched against a LOV value's id, element name or display value. IsUsed reports
 * whether a resolution or status value is referenced, and SetValue rewrites value-typed references
 * when a LOV value is renamed. Validate checks every reference against the current LOV values and
 * restricts condition names to UserRole. Get makes sure the field is loaded on the configuration
 * card before returning its configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.CollectiveSpaces
{
    public class CollectiveSpacesConfiguration : XmlConfiguration
    {
        /// <summary>
        /// Required version; stored XML with another version is offered to the transform passed to
        /// Create.
        /// </summary>
        public const string ExpectedVersion = "1.1";

        private const string PreferredResolutionElementName = "preferredresolution";

        internal const string ReviewResolutionElementName = "reviewresolution";

        internal const string CommonSettingsElementName = "commonsettings";

        private const string StatusesElementName = "status";

        /// <summary>
        /// Validate rejects any condition name outside this list.
        /// </summary>
        private readonly List<string> _allowedConditionNames = new List<string> {"UserRole"};

        private CollectiveSpacesConfiguration(FieldValue fieldValue, IProjectConfiguration configuration, IXmlConfigurationTransform xmlConfigurationTransform = null)
            : base(ConfigurationType.IshCollectiveSpacesConfiguration,
                fieldValue, ExpectedVersion,
                configuration, xmlConfigurationTransform)
        {
        }

        public override bool IsUsed(LovValue lovValue)
        {
            bool result;
            // Dispatches on the LOV list's element name; only DRESOLUTION and DSTATUS values can
            // be in use, and any other list returns false.
            switch (GetLOVDefinition(lovValue.LovId).Element)
            {
                case "DRESOLUTION":
                    result = false;
                    // The // path returns the first matching element anywhere in the document, so
                    // only one preferred resolution and one review resolution are consulted.
                    XElement preferredResolution = Xml.XPathSelectElement("//" + PreferredResolutionElementName);
                    if (preferredResolution != null)
                    {
                        switch (preferredResolution.Attribute("ishvaluetype")?.Value)
                        {
                            // The comparison follows the element's ishvaluetype: value against the
                            // display value, id against the id converted to a string, and element
                            // against the element name; for example, type id with text 42 matches
                            // the LOV value whose Id is 42.
                            case "value":
                                result = preferredResolution.Value == lovValue.Value;
                                break;
                            case "id":
                                result = preferredResolution.Value == IshConverter.ToString(lovValue.Id);
                                break;
                            case "element":
                                result = preferredResolution.Value == lovValue.Element;
                                break;
                            default:
                                return false;
                        }
                    }

                    XElement reviewResolution = Xml.XPathSelectElement("//" + ReviewResolutionElementName);
                    if (reviewResolution != null)
                    {
                        switch (reviewResolution.Attribute("ishvaluetype")?.Value)
                        {
                            case "value":
                                // The review resolution is ORed onto the preferred result, so a
                                // match in either element marks the value as used; an unrecognized
                                // type here leaves the result unchanged.
                                result = result || reviewResolution.Value == lovValue.Value;
                                break;
                            case "id":
                                result = result || reviewResolution.Value == IshConverter.ToString(lovValue.Id);
                                break;
                            case "element":
                                result = result || reviewResolution.Value == lovValue.Element;
                                break;
                        }
                    }

                    break;
                case "DSTATUS":
                    // Any x/status == lovdefinition/lovvalue
                    List<XElement> statuses = Xml.XPathSelectElements("//" + StatusesElementName).ToList(); 
                    // With no status elements, no status value can be in use.
                    if (statuses.Count == 0)
                    {
                        return false;
                    }
                    result = false;
                    // Every status element is checked with the same per-type comparison as
                    // resolutions, and one match is enough.
                    foreach (XElement ishValue in statuses)
                    {
                        switch (ishValue.Attribute("ishvaluetype")?.Value)
                        {
                            case "value":
                                result = result || ishValue.Value == lovValue.Value;
                                break;
                            case "id":
                                result = result || ishValue.Value == IshConverter.ToString(lovValue.Id);
                                break;
                            case "element":
                                result = result || ishValue.Value == lovValue.Element;
                                break;
                        }
                    }

                    break;
                default:
                    return false;
            }

            return result;
        }

        public override void AddValue(LovValue lovValue)
        {
        }

        public override void SetValue(LovValue lovValue)
        {
            // If LovValue in any x/status or x/preferredResolution or x/reviewResolution exists...
            LOVDefinition definition = ProjectConfiguration.Current.GetLOVDefinition(lovValue.LovId);
            switch (definition.Element)
            {
                case "DRESOLUTION":
                    XElement preferredResolution = Xml.XPathSelectElement("//" + PreferredResolutionElementName);
                    if (preferredResolution != null)
                    {
                        // Only value-typed references that still hold the old display value are
                        // rewritten, and id and element references stay unchanged; renaming Low to
                        // Small turns a value-typed preferredresolution containing Low into Small.
                        if (preferredResolution.Attribute("ishvaluetype")?.Value == "value" &&
                            preferredResolution.Value == lovValue.OriginalValue)
                        {
                            preferredResolution.Value = lovValue.Value;
                            // Clearing Validated makes the next Validate call check the edited
                            // document against the LOV values again.
                            Validated = false;
                        }
                    }

                    XElement reviewResolution = Xml.XPathSelectElement("//" + ReviewResolutionElementName);
                    if (reviewResolution != null)
                    {
                        if (reviewResolution.Attribute("ishvaluetype")?.Value == "value" &&
                            reviewResolution.Value == lovValue.OriginalValue)
                        {
                            reviewResolution.Value = lovValue.Value;
                            Validated = false;
                        }
                    }

                    break;
                case "DSTATUS":
                    IEnumerable<XElement> statuses = Xml.XPathSelectElements("//" + StatusesElementName);
                    // Every matching status element is rewritten, not just the first.
                    foreach (XElement ishValue in statuses)
                    {
                        if (ishValue.Attribute("ishvaluetype")?.Value == "value" && ishValue.Value == lovValue.OriginalValue)
                        {
                            ishValue.Value = lovValue.Value;
                            Validated = false;
                        }
                    }

                    break;
            }
        }

        public override void RemoveValue(LovValue lovValue)
        {
        }

        public override void Validate()
        {
            // The base runs first for the version check; stored, unedited configurations then
            // return early.
            base.Validate();

            if (Validated)
            {
                return;
            }

            // LOV values for both lists are loaded fresh on each call that gets past the early
            // return.
            var lovValueManagement = new LOVValueManagement();

            LOVDefinition resolutionDefinition = GetLOVDefinition("DRESOLUTION");
            LOVValues resolutions = lovValueManagement.GetLOVValues(resolutionDefinition.Id);
            // Review is checked before preferred, so when both are invalid the review error is the
            // one reported.
            ValidateUploadResolution(resolutions, ReviewResolutionElementName);
            ValidateUploadResolution(resolutions, PreferredResolutionElementName);

            LOVDefinition statusDefinition = GetLOVDefinition("DSTATUS");
            LOVValues statuses = lovValueManagement.GetLOVValues(statusDefinition.Id);
            ValidateToBeFocusedStatuses(statuses);

            // Condition names are checked last, only after all LOV references pass.
            CheckUsedConditionNamesAreAllowed(_allowedConditionNames);
        }

        protected override string GetSchema()
        {
            return Resources.Schema_IshCollectiveSpacesConfiguration;
        }

        #region Validation

        /// <summary>
        /// Check whether the upload Resolutions exist in the metadata object.
        /// </summary>
        /// <param name="resolutions">The valid resolution values</param>
        /// <param name="resolutionElementName">The resolution element name: review/preferred</param>
        private void ValidateUploadResolution(LOVValues resolutions, string resolutionElementName)
        {
            // A missing resolution element is allowed; only a present one is checked.
            XElement resolutionElement = Xml.XPathSelectElement("//" + resolutionElementName);
            if (resolutionElement != null)
            {
                LOVValue resolutionValue;
                switch (resolutionElement.Attribute("ishvaluetype")?.Value)
                {
                    case "id":
                        // For id references, IshConverter.ToLong parses the text before the lookup
                        // and is given the element name.
                        if (!resolutions.TryGetValue(IshConverter.ToLong(resolutionElementName, resolutionElement.Value),
                            out resolutionValue))
                        {
                            throw new XMLParseErrorException(Type.ToString(),
                                $"'{resolutionElementName}' '{resolutionElement.Value}' is invalid");
                        }

                        break;
                    case "element":
                        // Element lookups pass true and value lookups pass false to TryGetValue.
                        if (!resolutions.TryGetValue(resolutionElement.Value, true, out resolutionValue))
                        {
                            throw new XMLParseErrorException(Type.ToString(),
                                $"'{resolutionElementName}' '{resolutionElement.Value}' is invalid");
                        }

                        break;
                    case "value":
                        if (!resolutions.TryGetValue(resolutionElement.Value, false, out resolutionValue))
                        {
                            throw new XMLParseErrorException(Type.ToString(),
                                $"'{resolutionElementName}' '{resolutionElement.Value}' is invalid");
                        }
                        break;
                    default:
                        // Any other or missing ishvaluetype throws, so a present resolution
                        // element must declare one of the three types.
                        throw new XMLParseErrorException(Type.ToString(),
                            $"'{resolutionElementName}' ishvaluetype '{resolutionElement.Attribute("ishvaluetype")?.Value}' is invalid");
                }
            }
        }

        /// <summary>
        /// Same checks as the resolution check, applied to every status element against the DSTATUS
        /// values.
        /// </summary>
        private void ValidateToBeFocusedStatuses(LOVValues statusLovValues)
        {
            // Every status element is checked, and a document with no status elements passes.
            IEnumerable<XElement> statuses = Xml.XPathSelectElements("//" + StatusesElementName);
            foreach (XElement statusElement in statuses)
            {
                LOVValue statusValue;
                switch (statusElement.Attribute("ishvaluetype")?.Value)
                {
                    case "id":
                        if (!statusLovValues.TryGetValue(IshConverter.ToLong(StatusesElementName, statusElement.Value),
                            out statusValue))
                        {
                            throw new XMLParseErrorException(Type.ToString(),
                                $"'{StatusesElementName}' '{statusElement.Value}' is invalid");
                        }

                        break;
                    case "element":
                        if (!statusLovValues.TryGetValue(statusElement.Value, true, out statusValue))
                        {
                            throw new XMLParseErrorException(Type.ToString(),
                                $"'{StatusesElementName}' '{statusElement.Value}' is invalid");
                        }

                        break;
                    case "value":
                        if (!statusLovValues.TryGetValue(statusElement.Value, false, out statusValue))
                        {
                            throw new XMLParseErrorException(Type.ToString(),
                                $"'{StatusesElementName}' '{statusElement.Value}' is invalid");
                        }

                        break;
                    default:
                        throw new XMLParseErrorException(Type.ToString(),
                            $"'{StatusesElementName}' ishvaluetype '{statusElement.Attribute("ishvaluetype")?.Value}' is invalid");
                }
            }
        }

        #endregion

        #region Factory methods

        /// <summary>
        /// Create validates immediately, so a returned instance has passed the checks or holds an
        /// already stored value.
        /// </summary>
        public static CollectiveSpacesConfiguration Create(FieldValue fieldValue,
            IProjectConfiguration configuration = null, IXmlConfigurationTransform xmlConfigTransform = null)
        {
            var result = new CollectiveSpacesConfiguration(fieldValue, configuration, xmlConfigTransform);
            result.Validate();

            return result;
        }

        public static CollectiveSpacesConfiguration Get()
        {
            ConfigurationCard configCard = ConfigurationCard.Get(out var informationSet);
            // The collective-spaces field is populated into the card's information set only when
            // the card has not loaded it yet, so repeated calls do not fill it again.
            if (!configCard.FieldValues.ContainsKey("FISHCOLLECTIVESPACESCFG"))
            {
                var fieldSet = new Core.FieldSet();
                fieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHCOLLECTIVESPACESCFG", true);
                new PopulatorService().Fill(informationSet, fieldSet);
            }
            return configCard.CollectiveSpacesConfiguration;
        }

        /// <summary>
        /// Static access to the same schema resource that GetSchema returns, available without an
        /// instance.
        /// </summary>
        public static string GetConfigurationSchema()
        {
            return Resources.Schema_IshCollectiveSpacesConfiguration;
        }

        #endregion
    }
}
