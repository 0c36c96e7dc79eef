/*
 * Describes one item of a translation job as mapped under /translationjobitems/translationjobitem.
 * ItemId comes from the item node itself. Every other property selects an ishfield child by its
 * name, level and ishvaluetype attributes through an XPath predicate. Required fields carry
 * MandatoryField, and IshType and Status go through value converters.
 */
using System;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    [MappingXPath(@"/translationjobitems/translationjobitem", "", false)]
    public class TranslationJobItem : ISerializableModel
    {
        [MappingXPath(@"/translationjobitem", "ishitemref", false)]
        public long ItemId { get; set; }

        /// <summary>
        /// The predicate must match all three attributes, so a LOGICALID field with a different
        /// level or ishvaluetype is not selected.
        /// </summary>
        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='LOGICALID' and @level='none' and @ishvaluetype='value']", "", false)]
        [MandatoryField]
        public string LogicalId { get; set; }

        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='VERSIONNUMBER' and @level='none' and @ishvaluetype='value']", "", false)]
        [MandatoryField]
        public string VersionNumber { get; set; }

        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='TARGETLNG' and @level='none' and @ishvaluetype='value']", "", false)]
        [MandatoryField]
        public string TargetLanguage { get; set; }

        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='RESOLUTION' and @level='none' and @ishvaluetype='value']", "", false)]
        public string Resolution { get; set; }

        /// <summary>
        /// IshTypeConverter maps the ISHTYPE text to the ISHType enum.
        /// </summary>
        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='ISHTYPE' and @level='none' and @ishvaluetype='value']", "", false)]
        [ValueConvertor(typeof(IshTypeConverter))]
        [MandatoryField]
        public ISHType IshType { get; set; }

        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='EDT' and @level='none' and @ishvaluetype='value']", "", false)]
        public string ElectronicDocumentType { get; set; }

        /// <summary>
        /// ExternalJobId and Attempts are nullable, so they can hold null where ItemId can only
        /// default to 0.
        /// </summary>
        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='EXTERNALJOBID' and @level='none' and @ishvaluetype='value']", "", false)]
        public Int64? ExternalJobId { get; set; }

        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='EXTERNALREF' and @level='none' and @ishvaluetype='value']", "", false)]
        public string ExternalRef { get; set; }

        /// <summary>
        /// This is the only field selected with ishvaluetype='element';
        /// TranslationJobItemStatusConverter turns its text into the enum.
        /// </summary>
        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='STATUS' and @level='none' and @ishvaluetype='element']", "", false)]
        [ValueConvertor(typeof(TranslationJobItemStatusConverter))]
        [MandatoryField]
        public TranslationJobItemStatus Status { get; set; }

        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='ATTEMPTS' and @level='none' and @ishvaluetype='value']", "", false)]
        public Int64? Attempts { get; set; }

        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='ERROR' and @level='none' and @ishvaluetype='value']", "", false)]
        public string Error { get; set; }

        [MappingXPath(@"/translationjobitem/ishfields/ishfield[@name='EXTERNALSTATUS' and @level='none' and @ishvaluetype='value']", "", false)]
        public string ExternalStatus { get; set; }
    }
}
