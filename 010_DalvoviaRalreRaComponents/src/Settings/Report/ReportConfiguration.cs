/*
 * Wraps the report configuration XML held in a field value and checks the list-of-values
 * references inside it against the DRESOLUTION and DSTATUS lists. Create builds an instance and
 * validates it at once. Get reads the instance from the configuration card, and fills the
 * FISHREPORTCONFIGURATION field first when the card lacks it. Validate runs the base checks, then
 * stops if the instance is already marked validated. Otherwise it matches every baselineResolution
 * ref, and every status or nextStatus ref, against the current list values. IsUsed asks the same
 * question in reverse for a single value.
 */
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.Components.Settings.Report {
    public class ReportConfiguration : XmlConfiguration {
        /// <summary>
        /// Handed to the base constructor as the version this configuration expects.
        /// </summary>
        public const string ExpectedVersion = "1.0";

        private const string BaselineResolutionElementName = "baselineResolution";
        private const string StatusElementName = "status";
        private const string NextStatusElementName = "nextStatus";

        public ReportConfiguration(FieldValue fieldValue, IProjectConfiguration configuration) : base(ConfigurationType.IshReportConfiguration, fieldValue, ExpectedVersion, configuration) {
        }

        /// <summary>
        /// The list definition found from the value's LovId picks which elements to search. A match
        /// is an exact ref equal to the value's Element: a DSTATUS value with Element "S1" is in
        /// use if any status or nextStatus element at any depth has ref="S1". Values from any other
        /// list return false.
        /// </summary>
        public override bool IsUsed(LovValue lovValue) {
            LOVDefinition lovDefinition = GetLOVDefinition(lovValue.LovId);
            switch (lovDefinition.Element) {
                case "DRESOLUTION":
                    return Xml.Descendants(BaselineResolutionElementName).Any(element => element.Attribute("ref")?.Value == lovValue.Element);
                case "DSTATUS":
                    return Xml.Descendants().Any(element => (element.Name == StatusElementName || element.Name == NextStatusElementName) && element.Attribute("ref")?.Value == lovValue.Element);
                default:
                    return false;
            }
        }

        public override void AddValue(LovValue lovValue) {
        }

        public override void SetValue(LovValue lovValue) {
        }

        public override void RemoveValue(LovValue lovValue) {
        }

        /// <summary>
        /// Resolutions are checked before statuses, so a bad resolution ref is reported first. Each
        /// run fetches the full current DRESOLUTION and DSTATUS lists through a new
        /// LOVValueManagement.
        /// </summary>
        public override void Validate() {
            base.Validate();
            if (Validated == true) { return; }
            LOVValueManagement lovValueManagement = new LOVValueManagement();
            LOVValues resolutions = lovValueManagement.GetLOVValues(GetLOVDefinition("DRESOLUTION").Id);
            ValidateBaselineResolutions(resolutions);

            LOVValues statuses = lovValueManagement.GetLOVValues(GetLOVDefinition("DSTATUS").Id);
            ValidateStatuses(statuses);
        }

        protected override string GetSchema() {
            return Resources.Schema_IshReportConfiguration;
        }

        private void ValidateBaselineResolutions(LOVValues resolutions) {
            // The XPath covers the same elements as Descendants in IsUsed. An empty result skips
            // the lookup entirely.
            List<XElement> baselineResolutionElements = Xml.XPathSelectElements($"//{BaselineResolutionElementName}").ToList();
            if (baselineResolutionElements.Count == 0) { return; }
            var baselineRefs = from baselineResolution in baselineResolutionElements
                               select baselineResolution.Attribute("ref")?.Value;
            foreach (var baselineRef in baselineRefs) {
                // The first ref not found among the resolutions throws, and no later elements are
                // checked. The message carries the ref that failed.
                if (!resolutions.TryGetValue(baselineRef, true, out LOVValue lovValue)) {
                    throw new XMLParseErrorException(Type.ToString(), $"Element '{BaselineResolutionElementName}' with attribute ref='{baselineRef}' is invalid.");
                }
            }
        }

        private void ValidateStatuses(LOVValues statuses) {
            // Both status and nextStatus elements at any depth are checked against DSTATUS.
            List<XElement> statusElements = Xml.XPathSelectElements($"//*[self::{StatusElementName}|self::{NextStatusElementName}]").ToList();
            if (statusElements.Count == 0) { return; }
            foreach (var statusElement in statusElements) {
                String statusClaim = statusElement.Attribute("ref")?.Value;
                // The message uses the element's own name, so it tells a bad status apart from a
                // bad nextStatus.
                if (!statuses.TryGetValue(statusClaim, true, out LOVValue lovValue)) {
                    throw new XMLParseErrorException(Type.ToString(), $"Element '{statusElement.Name}' with attribute ref='{statusClaim}' is invalid.");
                }
            }
        }

        /// <summary>
        /// The caller gets either a validated instance or the XMLParseErrorException. A null
        /// configuration is passed through to the base unchanged.
        /// </summary>
        public static ReportConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null) {
            ReportConfiguration result = new ReportConfiguration(fieldValue, configuration);
            result.Validate();
            return result;
        }

        /// <summary>
        /// ConfigurationCard.Get also returns the transactional information set. When the card has
        /// no FISHREPORTCONFIGURATION value, the populator fills that one field for the
        /// CTCONFIGURATION card type into that set. Only then is the ReportConfiguration property
        /// read.
        /// </summary>
        public static ReportConfiguration Get() {
            InformationSet transactionalInformationSet;
            ConfigurationCard configurationCard = ConfigurationCard.Get(out transactionalInformationSet);
            if (!configurationCard.FieldValues.ContainsKey("FISHREPORTCONFIGURATION")) {
                FieldSet populatedFieldSet = new FieldSet();
                populatedFieldSet.Add(CardTypeElement.CTCONFIGURATION, "FISHREPORTCONFIGURATION", true);
                new PopulatorService().Fill(transactionalInformationSet, populatedFieldSet);
            }
            return configurationCard.ReportConfiguration;
        }
    }
}
