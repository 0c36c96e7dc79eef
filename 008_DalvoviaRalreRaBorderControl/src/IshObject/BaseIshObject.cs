/*
 * Turns repository objects (annotations, baselines, components, configuration cards, EDTs and
 * folder locations) into `ishobject` XML elements, written through an IshXmlWriter. BaseIshObject
 * fixes the writing order. The subclass's InitializeXml opens the element and writes its
 * attributes. The fields are then appended either in full or filtered by requested metadata.
 * Finally GetXml closes the element, and ToString wraps that sequence in a fresh writer.
 * Annotation and component objects rebuild their field collection on every read by merging the
 * field values of their underlying cards, each tagged with its level. Component objects also write
 * an `ishdata` section with revision content and can emit revision history as `ishchanges`.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;

using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// Base class for objects that are written as <c>ishobject</c> xml.
    /// </summary>
    public abstract class BaseIshObject : IBaseIshObject
    {
        #region C'tor/D'tor

        /// <summary>
        /// Takes ishref and ishtype from attributes of the navigator's current node;
        /// XPathNavigator.GetAttribute yields an empty string for an absent attribute, so a missing
        /// ishref leaves IshRef empty rather than null.
        /// </summary>
        protected BaseIshObject(XPathNavigator documentNavigator)
        {
            IshRef = documentNavigator.GetAttribute("ishref", string.Empty);
            IshType = Dalvovia.RalreRa.Configuration.Enumerations.ToISHTypeEnum(documentNavigator.GetAttribute("ishtype", string.Empty));
        }

        /// <summary>
        /// Produces an object with no type and an empty reference; subclasses or callers set the
        /// protected setters later if needed.
        /// </summary>
        protected BaseIshObject()
        {
            IshType = ISHType.ISHNone;
            IshRef = string.Empty;
        }

        protected BaseIshObject(ISHType ishType)
        {
            IshType = ishType;
            IshRef = string.Empty;
        }

        /// <summary>
        /// The reference is stored as given, so a null ishRef stays null and is later written as
        /// the ishref attribute value.
        /// </summary>
        protected BaseIshObject(ISHType ishType, string ishRef)
        {
            IshType = ishType;
            IshRef = ishRef;
        }
        #endregion C'tor/D'tor

        /// <summary>
        /// The IshFields for the underlying object
        /// </summary>
        public abstract Fields.IshFields IshFields { get; }

        /// <summary>
        /// Get a title for the object
        /// </summary>
        public abstract string ObjectTitle { get; }

        public string IshRef { get; protected set; }

        public ISHType IshType { get; protected set; }

        /// <summary>
        /// <c>true</c> returned when the underlying object is read only.
        /// </summary>
        public bool IsReadOnly { get => GetReadOnly(); }

        /// <summary>
        /// Not assigned by any class here; it stays null until a caller sets it.
        /// </summary>
        public IList<IshAction> AvailableActions { get; set; }

        /// <summary>
        /// Get boolean value indicating whether or not the Object is read only
        /// </summary>
        /// <returns><c>True</c> when read only, <c>False</c> when not.</returns>
        protected abstract bool GetReadOnly();

        /// <summary>
        /// Writes the opening <c>ishobject</c> element with its attributes, the element is left open
        /// </summary>
        /// <param name="xmlWriter"></param>
        public abstract void InitializeXml(ref IshXmlWriter xmlWriter);

        /// <summary>
        /// InitializeXml leaves `ishobject` open, so the fields land inside it; the closing
        /// WriteEndElement matches that open element, and dropping it would leave later output
        /// nested inside this object.
        /// </summary>
        public virtual void GetXml(ref IshXmlWriter xmlWriter)
        {
            InitializeXml(ref xmlWriter);
            AppendIshFieldsXml(ref xmlWriter);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// When requestedMetadata is null or empty, no `ishfields` element is written at all,
        /// unlike the parameterless overload which always delegates to IshFields.GetXml.
        /// </summary>
        public virtual void GetXml(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata, IFieldValueResolver valueResolver)
        {
            InitializeXml(ref xmlWriter);
            if (requestedMetadata != null && requestedMetadata.Count > 0)
            {
                AppendIshFieldsXml(ref xmlWriter, requestedMetadata, valueResolver);
            }
            xmlWriter.WriteEndElement();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Uses a new writer per call, so the result contains only this object's XML; the
            // writer is closed before its text is read.
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        public string ToString(IshRequestedFields requestedMetadata, IFieldValueResolver valueResolver)
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter, requestedMetadata, valueResolver);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        public string GetFieldValue(string fieldElement, ISHLevel ishLevel, IshValueType ishValueType)
        {
            // Looks the field up by element name and level together, so the same element at two
            // levels returns different values.
            return IshFields[fieldElement, ishLevel].FieldValue.ToString(ishValueType, false);
        }

        public virtual void AppendIshFieldsXml(ref IshXmlWriter xmlWriter)
        {
            IshFields.GetXml(ref xmlWriter);
        }

        /// <summary>
        /// Walks the requested fields in request order and silently skips any not present at the
        /// requested level. For example, requesting FTITLE at logical level and FSTATUS at language
        /// level on an object built only from a logical card yields at most one entry.
        /// </summary>
        public List<IshMetadataField> GetResolvedFieldValues(IshRequestedFields requestedMetadata, IFieldValueResolver valueResolver = null)
        {
            var resolvedFields = new List<IshMetadataField>();
            foreach (IshRequestedField requestedField in requestedMetadata)
            {
                if (IshFields.TryGetValue(requestedField.Element, requestedField.IshLevel, out IshField ishField))
                {
                    // GetValue reports the CLR type of the value it produced through valueType,
                    // which is kept with the value so callers can interpret it without
                    // re-inspecting the field.
                    var value = ishField.GetValue(requestedField.IshValueType, valueResolver, out Type valueType);
                    resolvedFields.Add(new IshMetadataField { IshField = ishField, Value = value, IshValueType = requestedField.IshValueType, ValueType = valueType });
                }
            }
            return resolvedFields;
        }

        /// <summary>
        /// The `ishfields` wrapper is written even if no requested field matches, giving an empty
        /// element; the GetXml overloads only call this when at least one field was requested.
        /// </summary>
        public virtual void AppendIshFieldsXml(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata, IFieldValueResolver valueResolver = null)
        {
            xmlWriter.WriteStartElement("ishfields");
            foreach (IshRequestedField requestedField in requestedMetadata)
            {
                if (IshFields.TryGetValue(requestedField.Element, requestedField.IshLevel, out IshField ishField))
                {
                    ishField.GetXml(ref xmlWriter, requestedField.IshValueType, valueResolver);
                }
            }
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// IshObjectAnnotation represents an annotation or an annotation reply.
    /// </summary>
    public class IshObjectAnnotation : BaseIshObject
    {
        #region Fields
        /// <summary>
        /// Always the root annotation, also when this object stands for a reply.
        /// </summary>
        private readonly Components.AnnotationObjects.Annotation _annotation;
        /// <summary>
        /// Null for a root annotation; its presence switches on the reply-level fields and the
        /// ishreplyref attribute.
        /// </summary>
        private readonly Components.AnnotationObjects.Reply _reply;
        #endregion

        #region Properties
        public override string ObjectTitle => string.Empty;

        /// <summary>
        /// Null for root annotations; for a reply it holds the reply card id, the same value
        /// written as ishreplyref.
        /// </summary>
        public long? ReplyReference { get; private set; }

        /// <summary>
        /// Every read builds a new collection through GetIshFields, so edits made to one returned
        /// collection are not seen by the next read.
        /// </summary>
        public override Fields.IshFields IshFields => GetIshFields();

        #endregion Properties

        #region C'tor/D'tor

        public IshObjectAnnotation(Components.AnnotationObjects.Annotation annotation)
            : base(ISHType.ISHAnnotation, annotation.Element)
        {
            _annotation = annotation;
        }

        /// <summary>
        /// The ishref is the parent annotation's element, not the reply's; the reply is identified
        /// only by ReplyReference and the ishreplyref attribute.
        /// </summary>
        public IshObjectAnnotation(Components.AnnotationObjects.AnnotationReply annotationReply)
            : base(ISHType.ISHAnnotation, annotationReply.Annotation.Element)
        {
            _annotation = annotationReply.Annotation;
            _reply = annotationReply.Reply;
            ReplyReference = _reply.CardId;
        }

        #endregion C'tor/D'tor

        #region Methods

        /// <summary>
        /// A reply takes its read-only state from its parent annotation, since only _annotation is
        /// consulted.
        /// </summary>
        protected override bool GetReadOnly() => _annotation.ReadOnly();

        /// <summary>
        /// Leaves `ishobject` open for the fields and closing step in GetXml.
        /// </summary>
        public override void InitializeXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishobject");
            xmlWriter.WriteAttributeString("ishref", IshRef);
            xmlWriter.WriteAttributeString("ishtype", Dalvovia.RalreRa.Configuration.Enumerations.ToStringFast(IshType));
            xmlWriter.WriteAttributeString("ishannotationref", _annotation.CardId.ToString());
            if (_reply != null) // only applicable for replies, not root annotations
            {
                xmlWriter.WriteAttributeString("ishreplyref", _reply.CardId.ToString());
            }
        }

        /// <summary>
        /// Annotation values go in at Annotation level and reply values at Reply level. A field
        /// name shared by both is therefore told apart by the level used in lookups.
        /// </summary>
        protected Fields.IshFields GetIshFields()
        {
            Fields.IshFields combinedIshFields = new Fields.IshFields();
            combinedIshFields.Add(_annotation.FieldValues, ISHLevel.Annotation);
            if (_reply != null)
            {
                combinedIshFields.Add(_reply.FieldValues, ISHLevel.Reply);
            }
            return combinedIshFields;
        }

        #endregion Methods
    }

    /// <summary>
    /// IshObjectBaseline represents a Baseline object.
    /// </summary>
    public class IshObjectBaseline : IshObjectNone
    {
        #region Properties
        /// <summary>
        /// The title is the baseline's list-of-values entry, read from NoneCard cast to Baseline.
        /// </summary>
        public override string ObjectTitle => ((Components.BaselineObjects.Baseline)NoneCard).BaselineLovValue.ToString();
        #endregion Properties

        #region C'tor/D'tor

        public IshObjectBaseline(Components.BaselineObjects.Baseline baseline) : base(baseline) { }

        #endregion C'tor/D'tor

        #region Methods

        /// <summary>
        /// The baseline card id goes out under the ishbaselineref attribute name.
        /// </summary>
        protected override void AddCardIdAttribute(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteAttributeString("ishbaselineref", IshConverter.ToString(NoneCard.CardId));
        }

        #endregion Methods
    }

    /// <summary>
    /// IshObjectComponent represents a component object on logical, version or language level, optionally with a revision.
    /// </summary>
    public abstract class IshObjectComponent : IshObjectLogicalVersionLngCard
    {
        #region Fields
        /// <summary>
        /// Shared by all component objects; used only to time how long revision content takes to
        /// load.
        /// </summary>
        private static readonly ILogService logService = LogService.Create(default(string));
        /// <summary>
        /// The three -1 values are fallbacks used only when no card object is held. The navigator
        /// constructor overwrites them when the matching attribute parses as a number.
        /// </summary>
        private readonly long _logicalCardId = -1;
        private readonly long _versionCardId = -1;
        private readonly long _languageCardId = -1;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Component objects use the ishref as their logical id.
        /// </summary>
        public override string LogicalId => IshRef;

        public override string ObjectTitle => GetObjectTitle();

        public Components.ComponentObjects.Base.ComponentLogical ComponentLogical { get; }

        public Components.ComponentObjects.Base.ComponentVersion ComponentVersion { get; }

        public Components.ComponentObjects.Base.ComponentLanguage ComponentLanguage { get; }

        /// <summary>
        /// The revision, only set when constructed from a revision object, otherwise <c>null</c>.
        /// It is used to write the <c>&lt;ishdata&gt;</c> xml section from the document content.
        /// </summary>
        public Components.ComponentObjects.Revision Revision { get; }

        /// <summary>
        /// The version object.
        /// </summary>
        public Components.ComponentObjects.Base.ComponentVersionObject ComponentVersionObject { get; }

        /// <summary>
        /// The language object.
        /// </summary>
        public Components.ComponentObjects.Base.ComponentObject ComponentObject { get; }

        /// <summary>
        /// The revision object, only set when constructed from a revision object, otherwise <c>null</c>.
        /// </summary>
        public Components.ComponentObjects.Base.ComponentRevisionObject ComponentRevisionObject { get; }

        public override Fields.IshFields IshFields => GetIshFields();

        /// <summary>
        /// The held card's id wins; otherwise the value parsed from XML, or -1, is used. The next
        /// two properties follow the same rule.
        /// </summary>
        public override long LogicalCardId => ComponentLogical?.CardId ?? _logicalCardId;

        public override long VersionCardId => ComponentVersion?.CardId ?? _versionCardId;

        public override long LanguageCardId => ComponentLanguage?.CardId ?? _languageCardId;

        /// <summary>
        /// Holds the object name in the form of: [Ref] v.[Version] [LNG] [RES]
        /// </summary>
        public virtual string ObjectName { get; }

        #region Static Methods

        /// <summary>
        /// Holds the object name in the form of: [Ref] v.[Version] [LNG] [RES]
        /// </summary>
        public static string GetObjectName(string logicalId, IshVersion version, IshLovValue language, IshLovValue resolution)
        {
            // A null version becomes an empty string, while a null language or resolution is
            // passed on as null.
            return Components.ComponentObjects.Base.ComponentLanguage.GetObjectName(logicalId,
                                                                         version?.ToString() ?? string.Empty,
                                                                         language?.LovValue,
                                                                         resolution?.LovValue);
        }

        #endregion Static Methods

        #endregion Properties

        #region C'tor/D'tor

        /// <summary>
        /// Holds no cards and keeps all three fallback ids at -1, so InitializeXml writes none of
        /// the level reference attributes.
        /// </summary>
        protected IshObjectComponent(ISHType ishType, string ishRef) : base(ishType, ishRef) { }

        /// <summary>
        /// Each reference is parsed on its own; a missing or non-numeric attribute leaves that id
        /// at -1. For example ishlogicalref="123" with no ishversionref gives LogicalCardId 123 and
        /// VersionCardId -1. No card objects are set, so ObjectName and the field collection stay
        /// empty.
        /// </summary>
        protected IshObjectComponent(XPathNavigator documentNavigator) : base(documentNavigator)
        {
            if (long.TryParse(documentNavigator.GetAttribute("ishlogicalref", string.Empty), out long parsedValue))
            {
                _logicalCardId = parsedValue;
            }

            if (long.TryParse(documentNavigator.GetAttribute("ishversionref", string.Empty), out parsedValue))
            {
                _versionCardId = parsedValue;
            }

            if (long.TryParse(documentNavigator.GetAttribute("ishlngref", string.Empty), out parsedValue))
            {
                _languageCardId = parsedValue;
            }
        }

        /// <param name="componentLogical"></param>
        protected IshObjectComponent(Components.ComponentObjects.Base.ComponentLogical componentLogical) : base(componentLogical.IshType, componentLogical.Element)
        {
            // Logical-level object only: version, language and revision members stay null, and the
            // name comes from the logical card.
            ComponentLogical = componentLogical;
            ObjectName = ComponentLogical.ObjectName;
        }

        /// <param name="componentVersionObject"></param>
        protected IshObjectComponent(Components.ComponentObjects.Base.ComponentVersionObject componentVersionObject) : base(componentVersionObject.IshType, componentVersionObject.LogicalId)
        {
            // Version-level object: the logical card comes from the version object, and the name
            // from the version card.
            ComponentVersionObject = componentVersionObject;
            ComponentLogical = ComponentVersionObject.Logical;
            ComponentVersion = ComponentVersionObject.Version;
            ObjectName = ComponentVersion.ObjectName;
        }

        /// <param name="componentObject"></param>
        protected IshObjectComponent(Components.ComponentObjects.Base.ComponentObject componentObject) : base(componentObject.IshType, componentObject.LogicalId)
        {
            // Language-level object: the whole chain is filled from the language object upward,
            // and the name is the language card's.
            ComponentObject = componentObject;
            ComponentVersionObject = ComponentObject.VersionObject;
            ComponentLogical = ComponentVersionObject.Logical;
            ComponentVersion = ComponentVersionObject.Version;
            ComponentLanguage = ComponentObject.Language;
            ObjectName = ComponentLanguage.ObjectName;
        }

        /// <param name="componentRevisionObject"></param>
        protected IshObjectComponent(Components.ComponentObjects.Base.ComponentRevisionObject componentRevisionObject) : base(componentRevisionObject.IshType, componentRevisionObject.LogicalId)
        {
            // Revision-level object: the only constructor that sets Revision, which turns on the
            // revisionid attribute and the `ishdata` section.
            ComponentRevisionObject = componentRevisionObject;
            ComponentObject = ComponentRevisionObject.ComponentObject;
            ComponentVersionObject = ComponentObject.VersionObject;
            ComponentLogical = ComponentVersionObject.Logical;
            ComponentVersion = ComponentVersionObject.Version;
            ComponentLanguage = ComponentObject.Language;
            Revision = ComponentRevisionObject.Revision;
            ObjectName = ComponentLanguage.ObjectName;
        }

        #endregion C'tor/D'tor

        #region Methods

        /// <summary>
        /// The data section is written after the fields and before closing, so `ishdata` follows
        /// `ishfields` inside `ishobject`.
        /// </summary>
        public override void GetXml(ref IshXmlWriter xmlWriter)
        {
            InitializeXml(ref xmlWriter);
            AppendIshFieldsXml(ref xmlWriter);
            AppendDataSection(ref xmlWriter);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Unlike the fields, the data section does not depend on requestedMetadata; it is written
        /// whenever a revision is held.
        /// </summary>
        public override void GetXml(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata, IFieldValueResolver valueResolver = null)
        {
            InitializeXml(ref xmlWriter);
            if (requestedMetadata != null && requestedMetadata.Count > 0)
            {
                AppendIshFieldsXml(ref xmlWriter, requestedMetadata, valueResolver);
            }
            AppendDataSection(ref xmlWriter);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// A reference attribute is only written for an id above zero, so the -1 fallback and zero
        /// are both left out. For example, a version-level object writes ishlogicalref and
        /// ishversionref but no ishlngref.
        /// </summary>
        public override void InitializeXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishobject");
            xmlWriter.WriteAttributeString("ishref", IshRef);
            xmlWriter.WriteAttributeString("ishtype", Dalvovia.RalreRa.Configuration.Enumerations.ToStringFast(IshType));
            long logicalCardId = LogicalCardId;
            if (logicalCardId > 0) { xmlWriter.WriteAttributeString("ishlogicalref", IshConverter.ToString(logicalCardId)); }
            long versionCardId = VersionCardId;
            if (versionCardId > 0) { xmlWriter.WriteAttributeString("ishversionref", IshConverter.ToString(versionCardId)); }
            long languageCardId = LanguageCardId;
            if (languageCardId > 0) { xmlWriter.WriteAttributeString("ishlngref", IshConverter.ToString(languageCardId)); }
            if (Revision != null) xmlWriter.WriteAttributeString("revisionid", Revision.Element);
        }

        /// <summary>
        /// Does nothing unless a revision is held. Otherwise it writes `ishdata` with the EDT name,
        /// MIME type and file extension, then the document content.
        /// </summary>
        internal void AppendDataSection(ref IshXmlWriter xmlWriter)
        {
            if (Revision != null)
            {
                xmlWriter.WriteStartElement("ishdata");
                xmlWriter.WriteAttributeString("edt", Revision.EDT.Element);
                xmlWriter.WriteAttributeString("mimetype", Revision.EDT.MimeType);
                xmlWriter.WriteAttributeString("fileextension", Revision.EDT.FileExtension);
                {
                    // The content is first collected fully in a memory stream, timed through the
                    // logger, then handed to the writer; the stream is disposed once written.
                    using (var returnMemoryStream = new System.IO.MemoryStream())
                    {
                        var watch = logService.TimerBegin("Get document content for " + ObjectName + " (l:" + IshConverter.ToString(ComponentLanguage.CardId) + ")");
                        Revision.AppendContentToStream(returnMemoryStream);
                        logService.TimerEnd(watch, "Get document content for " + ObjectName + " (l:" + IshConverter.ToString(ComponentLanguage.CardId) + ")");
                        xmlWriter.WriteData(returnMemoryStream);
                    }
                }
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the revision information as xml elements <c>ishchange</c> in e.g. 
        /// <code>
        /// <![CDATA[
        /// <ishchanges>
        ///		<ishchange revisionid="revision.review" sequence="3" on="2018-04-20T12:06:08.106" by="SYSTEM" / >
        ///		<ishchange revisionid="revision.review" sequence="2" on="2018-04-20T12:05:08.106" by="dita" / >
        ///		<ishchange revisionid="revision.working" sequence="1" on="2018-04-20T12:02:08.106" by="dita">
        ///			<ishfieldchange name="FSTATUS" level="language">Draft</ishfieldchange>
        ///		</ishchange>
        ///	</ishchanges>
        ///	]]>
        ///	</code>
        /// </summary>
        internal void AppendRevisionInfoXml(ref IshXmlWriter xmlWriter)
        {
            // The display format is read once, before the loop, and applied to every change date
            // as local time.
            var dateTimeFormat = Authorization.Current.DisplayDateTimeFormat;
            try
            {
                xmlWriter.WriteStartElement("ishchanges");
                {
                    // One `ishchange` per revision information item, in the order the language
                    // card returns them.
                    foreach (var item in ComponentLanguage.RevisionInformation)
                    {
                        xmlWriter.WriteStartElement("ishchange");
                        xmlWriter.WriteAttributeString("revisionid", item.RevisionId);
                        xmlWriter.WriteAttributeString("sequence", IshConverter.ToString(item.Sequence));
                        xmlWriter.WriteAttributeString("on", IshConverter.ToString(item.DateTime, dateTimeFormat, DateTimeKind.Local));
                        xmlWriter.WriteAttributeString("by", item.UserName);
                        // Status is preferred; FromStatus is written only when Status is empty,
                        // and with both empty no `ishfieldchange` is written. Either way the field
                        // is FSTATUS at language level.
                        if (!string.IsNullOrEmpty(item.Status))
                        {
                            xmlWriter.WriteStartElement("ishfieldchange");
                            xmlWriter.WriteAttributeString("name", "FSTATUS");
                            xmlWriter.WriteAttributeString("level", Dalvovia.RalreRa.Configuration.Enumerations.GetISHLevelAttribute(ISHLevel.Language));
                            xmlWriter.WriteString(item.Status);
                            xmlWriter.WriteEndElement();
                        }
                        else if (!string.IsNullOrEmpty(item.FromStatus))
                        {
                            xmlWriter.WriteStartElement("ishfieldchange");
                            xmlWriter.WriteAttributeString("name", "FSTATUS");
                            xmlWriter.WriteAttributeString("level", Dalvovia.RalreRa.Configuration.Enumerations.GetISHLevelAttribute(ISHLevel.Language));
                            xmlWriter.WriteString(item.FromStatus);
                            xmlWriter.WriteEndElement();
                        }
                        xmlWriter.WriteEndElement();
                    }
                }
                xmlWriter.WriteEndElement();
            }
            catch (DalvoviaException te)
            {
                // Adds the object name to the exception's parameters and rethrows with `throw;`,
                // which keeps the original stack trace.
                te.Parameters.Add("ObjectName", ObjectName);
                throw;
            }
            catch (System.Exception err)
            {
                // Other exceptions become a SystemFailureException whose message carries the
                // object name and the original message text.
                throw new Dalvovia.Utilities.Common.Exceptions.SystemFailureException(
                    "Appending the revision information for '" + ObjectName + "' failed with: " + err.Message);
            }
        }

        /// <summary>
        /// Each call builds a new IshRevisionInformation over this object and returns its items.
        /// </summary>
        public virtual IList<IshRevisionInformationItem> GetIshRevisionInformationItems()
        {
            return new IshRevisionInformation(this).Items;
        }

        /// <summary>
        /// Read-only state is decided at logical level for objects of every level.
        /// </summary>
        protected override bool GetReadOnly() => ComponentLogical.ReadOnly();

        /// <summary>
        /// Only the levels whose card is held are merged, each tagged with that card's own level,
        /// so an object built from a navigator yields an empty collection.
        /// </summary>
        protected virtual Fields.IshFields GetIshFields()
        {
            Fields.IshFields combinedIshFields = new Fields.IshFields();
            if (ComponentLogical != null) combinedIshFields.Add(ComponentLogical.FieldValues, ComponentLogical.IshLevel);
            if (ComponentVersion != null) combinedIshFields.Add(ComponentVersion.FieldValues, ComponentVersion.IshLevel);
            if (ComponentLanguage != null) combinedIshFields.Add(ComponentLanguage.FieldValues, ComponentLanguage.IshLevel);
            return combinedIshFields;
        }

        /// <summary>
        /// Builds the title from FTITLE at logical level, returning null when that field is absent.
        /// The version and language are then appended when held. For example, FTITLE "Intro" with
        /// version rendered as "2" and language "en" gives "Intro v.2 - en".
        /// </summary>
        protected virtual string GetObjectTitle()
        {
            if (!ComponentLogical.FieldValues.TryGetValue("FTITLE", out var fieldValue)) { return null; }

            string objectTitle = fieldValue.ToString();
            if (ComponentVersion != null) { objectTitle += $" v.{ComponentVersion.Version}"; }
            if (ComponentLanguage != null) { objectTitle += $" - {ComponentLanguage.DocumentLanguage}"; }
            return objectTitle;
        }

        #endregion Methods
    }

    /// <summary>
    /// IshObjectConfiguration represents a configuration card.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1508:OpeningBracesMustNotBePrecededByBlankLine", Justification = "Reviewed.")]
    public class IshObjectConfiguration : IshObjectNone
    {
        #region Properties
        /// <summary>
        /// The title of a configuration card is its element name.
        /// </summary>
        public override string ObjectTitle => ((Components.Settings.ConfigurationCard)NoneCard).Element;
        #endregion Properties

        #region C'tor/D'tor

        public IshObjectConfiguration(Components.Settings.ConfigurationCard configurationCard) : base(configurationCard) { }

        #endregion C'tor/D'tor

        #region Methods

        /// <summary>
        /// Leaving this empty means the configuration object's `ishobject` element carries no
        /// card-id attribute.
        /// </summary>
        protected override void AddCardIdAttribute(ref IshXmlWriter xmlWriter)
        {
            // no cardid required for IshObjectConfiguration
        }

        #endregion Methods
    }

    /// <summary>
    /// IshObjectEDT represents an EDT object.
    /// </summary>
    public class IshObjectEDT : IshObjectNone
    {
        #region Properties
        /// <summary>
        /// The title is the EDT's name.
        /// </summary>
        public override string ObjectTitle => ((Components.EDT)NoneCard).EDTName.ToString();
        #endregion Properties

        #region C'tor/D'tor

        public IshObjectEDT(Components.EDT edt) : base(edt) { }

        #endregion C'tor/D'tor

        #region Methods

        protected override void AddCardIdAttribute(ref IshXmlWriter xmlWriter)
        {
            // The EDT card id goes out under the ishedtref attribute name.
            xmlWriter.WriteAttributeString("ishedtref", IshConverter.ToString(NoneCard.CardId));
        }

        #endregion Methods
    }

    /// <summary>
    /// Object where logicalid refers to the folder card
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1508:OpeningBracesMustNotBePrecededByBlankLine", Justification = "Reviewed.")]
    public class IshObjectFolderLocation
    {
        #region Fields
        /// <summary>
        /// Stands apart from BaseIshObject; every attribute it writes comes from this object's
        /// logical card.
        /// </summary>
        private readonly Components.FolderObjects.FolderLogicalObject _folderLogicalObject;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Same value as the ishref attribute written by InitializeXml.
        /// </summary>
        public string LogicalId => _folderLogicalObject.Logical.Element;

        public IshFolder IshFolder { get; }

        public Components.FolderObjects.Folder Folder => _folderLogicalObject.Folder;
        #endregion Properties

        #region C'tor/D'tor
        public IshObjectFolderLocation(Components.FolderObjects.FolderLogicalObject folderLogicalObject)
        {
            _folderLogicalObject = folderLogicalObject;
            // Built once here and reused for each GetXml call to write the folder path.
            IshFolder = new IshFolder(_folderLogicalObject.Folder);
        }
        #endregion C'tor/D'tor

        #region Methods
        /// <summary>
        /// Create a xml representation of the folder location with its folder path
        /// </summary>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            // The element's content is the folder path, not field values.
            InitializeXml(ref xmlWriter);
            IshFolder.GetFolderPathXml(ref xmlWriter);
            xmlWriter.WriteEndElement();
        }
        /// <inheritdoc />
        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// ishlogicalref is written unconditionally here, unlike component objects, which only
        /// write ids above zero.
        /// </summary>
        private void InitializeXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishobject");
            xmlWriter.WriteAttributeString("ishref", _folderLogicalObject.Logical.Element);
            xmlWriter.WriteAttributeString("ishtype", Dalvovia.RalreRa.Configuration.Enumerations.ToStringFast(_folderLogicalObject.Logical.IshType));
            xmlWriter.WriteAttributeString("ishlogicalref", IshConverter.ToString(_folderLogicalObject.Logical.CardId));
        }
        #endregion Methods
    }
}
