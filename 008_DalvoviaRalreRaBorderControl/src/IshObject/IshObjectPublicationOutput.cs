/*
 * Represents a publication as an ISH object at three depths: logical only, logical plus version,
 * or a full publication output with its language combination and output format. Each constructor
 * fills the properties for its depth and leaves the deeper ones null. The title, field set and XML
 * attributes each add a part only when its level exists, and missing version or language card ids
 * are reported as -1.
 */
using System;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public class IshObjectPublicationOutput : IshObjectLogicalVersionLngCard
    {
        /// <summary>
        /// Normalises the optional parts before delegating. A null version or language combination
        /// becomes an empty string, while a null output format is passed on as null.
        /// </summary>
        public static string GetObjectName(string logicalId, IshVersion version, IshLovValue outputFormat = null, IshLanguageCombination languageCombination = null)
        {
            var localVersion = version?.ToString() ?? string.Empty;
            var localOutputFormat = outputFormat?.LovValue;
            var localLanguageCombination = languageCombination?.ToString() ?? string.Empty;

            return PublicationOutput.GetObjectName(logicalId, localVersion, localOutputFormat, localLanguageCombination);
        }

        public string ObjectName { get; }
        /// <summary>
        /// Null when the logical lacks FTITLE. For example, FTITLE "Guide", version "3", output
        /// format "PDF" and language combination "en" give "Guide v.3 - PDF en".
        /// </summary>
        public override string ObjectTitle
        {
            get
            {
                if (!Logical.FieldValues.TryGetValue("FTITLE", out FieldValue title))
                    return null;

                var objectName = title.ToString();
                if (Version != null)
                    objectName += string.Format(" v.{0}", Version.Version);
                if (PublicationOutput != null)
                    objectName +=
                        $" - {PublicationOutput.OutputFormatFieldValue} {PublicationOutput.LanguageCombination}";

                return objectName;
            }
        }

        public PublicationLogical Logical { get; }
        public PublicationVersion Version { get; }
        /// <summary>
        /// -1 when the object was built without a publication output, matching the -1 that
        /// VersionCardId gives for a missing version.
        /// </summary>
        public override long LanguageCardId => PublicationOutput?.CardId ?? -1;
        public PublicationOutput PublicationOutput { get; }
        public PublicationObject PublicationObject { get; }
        public PublicationOutputObject PublicationOutputObject { get; }
        /// <summary>
        /// A new set is built on each read, adding logical, version and language values in that
        /// order, each only if present.
        /// </summary>
        public override IshFields IshFields
        {
            get
            {
                var ishFields = new IshFields();
                if (Logical != null)
                    ishFields.Add(Logical.FieldValues, ISHLevel.Logical);
                if (Version != null)
                    ishFields.Add(Version.FieldValues, ISHLevel.Version);
                if (PublicationOutput != null)
                    ishFields.Add(PublicationOutput.FieldValues, ISHLevel.Language);
                return ishFields;
            }
        }
        public override long LogicalCardId => Logical.CardId;
        public override long VersionCardId => Version?.CardId ?? -1;
        public override string LogicalId => Logical.Element;
        public IshLanguageCombination LanguageCombination { get; }
        public CardValue OutputFormat { get; }

        /// <summary>
        /// Bare FTITLE value, without the version and output suffixes that ObjectTitle appends.
        /// </summary>
        public string Title
        {
            get
            {
                if (!Logical.FieldValues.TryGetValue("FTITLE", out FieldValue title))
                    return null;

                return title.ToString();
            }
        }

        /// <summary>
        /// At logical-only depth, version, publication output and output format stay null, and the
        /// language combination is Empty.
        /// </summary>
        public IshObjectPublicationOutput(PublicationLogical publicationLogical) :
            base(ISHType.ISHPublication, publicationLogical.Element)
        {
            Logical = publicationLogical;
            ObjectName = Logical.ObjectName;
            LanguageCombination = IshLanguageCombination.Empty;
        }

        public IshObjectPublicationOutput(PublicationObject publicationObject) :
            base(ISHType.ISHPublication, publicationObject.LogicalId)
        {
            PublicationObject = publicationObject;
            Logical = PublicationObject.Logical;
            Version = PublicationObject.Version;
            ObjectName = Version.ObjectName;
            LanguageCombination = IshLanguageCombination.Empty;
        }

        /// <summary>
        /// Splits the output's language combination on '+' and resolves each part against DLANGUAGE
        /// through the parser, so "en+fr" yields two LOV values. A default LOVValueParser is
        /// created when none is passed.
        /// </summary>
        public IshObjectPublicationOutput(PublicationOutputObject publicationOutputObject, ILOVValueParser lovValueParser = null) :
            base(ISHType.ISHPublication, publicationOutputObject.LogicalId)
        {
            lovValueParser = lovValueParser ?? new LOVValueParser();

            PublicationOutputObject = publicationOutputObject;
            PublicationObject = PublicationOutputObject.PublicationObject;
            Logical = PublicationOutputObject.Logical;
            Version = PublicationOutputObject.Version;
            PublicationOutput = PublicationOutputObject.PublicationOutput;
            ObjectName = PublicationOutput.ObjectName;

            var languageCombination = new IshLovValues();
            foreach (var part in publicationOutputObject.LanguageCombination.Split("+".ToCharArray()))
                languageCombination.Add(lovValueParser.GetIshLovValue("LanguageCombination", "DLANGUAGE", part, false));
            LanguageCombination = new IshLanguageCombination("IshLanguageCombination", languageCombination, false);
            OutputFormat = publicationOutputObject.OutputFormat.Value;
        }

        /// <summary>
        /// Read-only state follows the logical alone, whatever the depth.
        /// </summary>
        protected override bool GetReadOnly()
        {
            return Logical.ReadOnly();
        }

        /// <summary>
        /// Adds logical, version and language card refs only for the levels present and leaves the
        /// element open.
        /// </summary>
        public override void InitializeXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishobject");
            xmlWriter.WriteAttributeString("ishref", IshRef);
            xmlWriter.WriteAttributeString("ishtype", IshType.ToStringFast());
            if (Logical != null)
                xmlWriter.WriteAttributeString("ishlogicalref", IshConverter.ToString(Logical.CardId));
            if (Version != null)
                xmlWriter.WriteAttributeString("ishversionref", IshConverter.ToString(Version.CardId));
            if (PublicationOutput != null)
                xmlWriter.WriteAttributeString("ishlngref", IshConverter.ToString(PublicationOutput.CardId));
        }
    }
}
