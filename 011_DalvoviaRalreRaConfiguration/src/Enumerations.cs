/*
 * Defines ISHType and a static class that converts between the configuration enums and their text
 * forms: card type codes, level attributes, list-of-values codes, status numbers and table names.
 * Parsers normalise case with the invariant culture and then match a fixed table. Most of them
 * throw on unknown text, but ToCardTypeElement(string) and ToISHType fall back to None and
 * ISHNotFound. Writers such as ToStringFast, GetISHLevelAttribute and ToLevelAttribute turn enum
 * values back into text, and many parser and writer pairs round-trip for the values both sides
 * list. The only state is one shared read-only culture, so call order does not matter. ISHType
 * declares no explicit numbers, so ISHNone is 0 and is the default value of the type.
 */
using System;
using System.Globalization;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The ISHType.</summary>
   public enum ISHType
   {
      /// <summary>No function was called yet to detect the ishtype.</summary>
      ISHNone,

      /// <summary>The ISH type could not be determined.</summary>
      ISHNotFound,

      /// <summary>The ISH module type.</summary>
      ISHModule,

      /// <summary>The ISH master doc type.</summary>
      ISHMasterDoc,

      /// <summary>The ISH library type.</summary>
      ISHLibrary,

      /// <summary>The ISH template type.</summary>
      ISHTemplate,

      /// <summary>The ISH illustration type.</summary>
      ISHIllustration,

      /// <summary>The ISH reused obj type.</summary>
      ISHReusedObj,

      /// <summary>The ISH publication type.</summary>
      ISHPublication,

      /// <summary>The ISH user type.</summary>
      ISHUser,

      /// <summary>The ISH UserGroup type.</summary>
      ISHUserGroup,

      /// <summary>The ISH UserRole type.</summary>
      ISHUserRole,

      /// <summary>The ISH Baseline type.</summary>
      ISHBaseline,

      /// <summary>The ISH output format type.</summary>
      ISHOutputFormat,

      /// <summary>The ISH STSDocmap type.</summary>
      ISHEDT,

      /// <summary>The ISH event type.</summary>
      ISHEvent,

      /// <summary>The ISH Folder type.</summary>
      ISHFolder,

      /// <summary>The ISH TranslationJob type.</summary>
      ISHTranslationJob,

      /// <summary>The ISH Configuration type.</summary>
      ISHConfiguration,

      /// <summary>The ISH Revision type.</summary>
      ISHRevision,

      /// <summary>The ISH Annotation type.</summary>
      ISHAnnotation,

      /// <summary>The ISH Project type, existing of the Project and its associated ProjectAssignees and ProjectStatus (not yet used)</summary>
      ISHProject,

      /// <summary>The ISH event type progress.</summary>
      ISHEvent_Progress,

      /// <summary>The ISH event type progress detail.</summary>
      ISHEvent_ProgressDetail,

      /// <summary>The ISH event type progress data.</summary>
      ISHEvent_ProgressData,

      /// <summary>The ISH background task type.</summary>
      ISHBackgroundTask,

      /// <summary>The ISH background task history type.</summary>
      ISHBackgroundTaskHistory,

      /// <summary>A structure entry; it has no card type of its own.</summary>
      ISHStructureEntry,

      /// <summary>The document type of list-of-values objects.</summary>
      CT_LOVS,

      /// <summary>The XEP type.</summary>
      ISHXEP,

      /// <summary>The external publication type.</summary>
      ISHExternalPub
   }

   /// <summary>The Ralrera configuration Enumerations supporting extension methods.</summary>
   public static class Enumerations
   {
      /// <summary>
      /// Invariant culture shared by ToStatusType(int) and the ToUpper(Culture) parsers, so casing
      /// and number text do not follow the thread's culture. Under a Turkish culture, for example,
      /// "ctimg".ToUpper() would give a dotted capital İ and miss the "CTIMG" case, while the
      /// invariant form matches. Other methods get the same result by calling ToLowerInvariant or
      /// CultureInfo.InvariantCulture directly.
      /// </summary>
      private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

      #region StatusType

      /// <summary>Converts the <paramref name="value" /> to status type.</summary>
      /// <param name="value">The value.</param>
      /// <returns>A <see cref="StatusType" />.</returns>
      public static StatusType ToStatusType(this string value)
      {
         // Matches the exact text with no trimming or case folding. "10" gives Draft, while " 10",
         // "010" or "10.0" fall to the default and throw ArgumentOutOfRangeException. Null also
         // reaches the default, because a switch on a null string matches no case. The int and
         // decimal overloads below lead into this table, so it is the one place where the codes 5,
         // 10, 15, 20 and 30 are tied to StatusType members.
         switch (value)
         {
            case "5":
               return StatusType.OutOfDateDraft;
            case "10":
               return StatusType.Draft;
            case "15":
               return StatusType.ReleaseCandidate;
            case "20":
               return StatusType.Released;
            case "30":
               return StatusType.OutOfDate;
            default:
               throw new ArgumentOutOfRangeException("value", "Unknown StatusType '" + value + "' was requested.");
         }
      }
      #endregion

      /// <summary>Converts the <paramref name="value" /> to field type.</summary>
      /// <param name="value">The value.</param>
      /// <returns>A <see cref="FieldType" />.</returns>
      public static FieldType ToFieldTypeEnum(this string value)
      {
         // Reads the enum-style names such as "longtext" and "mltext", ignoring case, and the
         // other names "string", "longstring" and "mlstring". The storage codes "LONG",
         // "ML_STRING" and "DOMAIN" are read by ToFieldType and throw here. A null value throws
         // NullReferenceException.
         switch (value.ToLowerInvariant())
         {
            case "text":
            case "string":
               return FieldType.Text;
            case "number":
               return FieldType.Number;
            case "date":
               return FieldType.Date;
            case "longtext":
            case "longstring":
               return FieldType.LongText;
            case "card":
               return FieldType.Card;
            // The name must be written as one word: "card reference" or "card_reference" throw,
            // because no separators are stripped before matching.
            case "cardreference":
               return FieldType.CardReference;
            case "lov":
            case "ftcombo":
            // "ftcombo" and "lucene_type_ish_mul_lov" are accepted only by this parser.
            // ToFieldType has neither and throws NotImplementedException for both.
            case "lucene_type_ish_mul_lov":
               return FieldType.LOV;
            case "mltext":
            case "mlstring":
               return FieldType.MLText;
            case "document":
               return FieldType.Document;
            default:
               throw new ArgumentOutOfRangeException("value", "Unknown FieldType '" + value + "' was requested.");
         }
      }

      /// <summary>Converts the <paramref name="value" /> to CrawlerIndexEngineType.</summary>
      /// <param name="value">The value.</param>
      /// <returns>A <see cref="CrawlerIndexEngineType" />.</returns>
      public static CrawlerIndexEngineType ToCrawlerIndexEngineType(this string value)
      {
         // Both sides are lowered, so any casing of the member's own name, such as
         // "apachesolrlucene" or "APACHESOLRLUCENE", matches. ApacheSolrLucene is the only engine
         // accepted, and any other text throws ArgumentOutOfRangeException. A null value throws
         // NullReferenceException from ToLowerInvariant before the comparison is made.
         if (value.ToLowerInvariant() == CrawlerIndexEngineType.ApacheSolrLucene.ToString().ToLowerInvariant())
         {
            return CrawlerIndexEngineType.ApacheSolrLucene;
         }

         throw new ArgumentOutOfRangeException("value", "Unknown CrawlerIndexEngineType '" + value + "' was requested.");
      }

      /// <summary>Converts the <paramref name="value" /> to ISHEventMonitorLevel.</summary>
      /// <param name="value">The value.</param>
      /// <returns>A <see cref="ISHEventMonitorLevel" />.</returns>
      public static ISHEventMonitorLevel ToISHEventMonitorLevel(this string value)
      {
         // Reads the same lower-case words that ToLevelAttribute writes, so
         // ToISHEventMonitorLevel(level.ToLevelAttribute()) returns level for all three members.
         // The "Progress" form written by ToStringFast also parses, because the input is lowered
         // first. Unknown text throws ArgumentOutOfRangeException. ISHLevel parsing expects
         // "eventprogress" for the related level, where this method expects "progress".
         switch (value.ToLowerInvariant())
         {
            case "progress":
               return ISHEventMonitorLevel.Progress;
            case "detail":
               return ISHEventMonitorLevel.Detail;
            case "data":
               return ISHEventMonitorLevel.Data;
            default:
               throw new ArgumentOutOfRangeException("value", "Unknown ISHEventMonitorLevel '" + value + "' was requested.");
         }
      }

      /// <summary>Tos the type of the field.</summary>
      /// <param name="type">The type.</param>
      /// <returns>A FieldType.</returns>
      public static FieldType ToFieldType(string type)
      {
         // Upper-cases with the invariant culture and matches the storage codes, so "ml_string"
         // gives MLText and "domain" gives LOV. Unknown codes throw NotImplementedException, not
         // the ArgumentOutOfRangeException that ToFieldTypeEnum throws, which matters to callers
         // that catch only one of them. This is a plain static method, not an extension on string.
         switch (type.ToUpper(CultureInfo.InvariantCulture))
         {
            case "DOMAIN":
               return FieldType.LOV;
            case "CARD":
               return FieldType.Card;
            case "CARDREFERENCE":
               return FieldType.CardReference;
            case "DATE":
               return FieldType.Date;
            // LONG is the storage code for long text, while ToFieldTypeEnum reads "longtext" or
            // "longstring". After case folding, the two parsers share only NUMBER, DATE, CARD,
            // CARDREFERENCE, STRING and DOCUMENT.
            case "LONG":
               return FieldType.LongText;
            case "NUMBER":
               return FieldType.Number;
            case "STRING":
               return FieldType.Text;
            case "ML_STRING":
               return FieldType.MLText;
            case "DOCUMENT":
               return FieldType.Document;
            default:
               throw new NotImplementedException("Unknown field type");
         }
      }

      /// <summary>Converts the <paramref name="ishValueType" /> to string fast.</summary>
      /// <param name="ishValueType">The ishValueType.</param>
      /// <returns>A <see cref="string" /> object</returns>
      /// <exception cref="T:System.NotImplementedException"></exception>
      public static string ToStringFast(this IshValueType ishValueType)
      {
         // Writes the member's own name for five members, the same text Enum.ToString gives for
         // them. IshValueType.name and IshValueType.@default, which ToIshValueType can produce,
         // have no case here and throw NotImplementedException, so
         // ToIshValueType("name").ToStringFast() fails.
         switch (ishValueType)
         {
            case IshValueType.none:
               return "none";
            case IshValueType.id:
               return "id";
            case IshValueType.value:
               return "value";
            case IshValueType.element:
               return "element";
            case IshValueType.label:
               return "label";
            default:
               throw new NotImplementedException(string.Format("Unknown IshValueType value: '{0}'", ishValueType));
         }
      }

      /// <summary>Tos the ish type.</summary>
      /// <param name="value">The value.</param>
      /// <returns>A ISHType.</returns>
      public static ISHType ToISHTypeEnum(this string value)
      {
         // Matches the enum member names case-insensitively, so "IshModule" gives ISHModule. It
         // covers 23 members, the same 23 that ToStringFast(ISHType) writes, so those round-trip.
         // ISHEvent_Progress, ISHEvent_ProgressDetail, ISHEvent_ProgressData,
         // ISHBackgroundTaskHistory, ISHStructureEntry, CT_LOVS, ISHXEP and ISHExternalPub throw
         // ArgumentOutOfRangeException. This method reads member names, whereas ToISHType reads
         // card type codes such as "CTMAP".
         switch (value.ToLowerInvariant())
         {
            case "ishnone":
               return ISHType.ISHNone;
            case "ishnotfound":
               return ISHType.ISHNotFound;
            case "ishmodule":
               return ISHType.ISHModule;
            case "ishmasterdoc":
               return ISHType.ISHMasterDoc;
            case "ishlibrary":
               return ISHType.ISHLibrary;
            case "ishtemplate":
               return ISHType.ISHTemplate;
            case "ishillustration":
               return ISHType.ISHIllustration;
            case "ishreusedobj":
               return ISHType.ISHReusedObj;
            case "ishpublication":
               return ISHType.ISHPublication;
            case "ishuser":
               return ISHType.ISHUser;
            case "ishusergroup":
               return ISHType.ISHUserGroup;
            case "ishuserrole":
               return ISHType.ISHUserRole;
            case "ishbaseline":
               return ISHType.ISHBaseline;
            case "ishbackgroundtask":
               return ISHType.ISHBackgroundTask;
            case "ishoutputformat":
               return ISHType.ISHOutputFormat;
            case "ishedt":
               return ISHType.ISHEDT;
            case "ishevent":
               return ISHType.ISHEvent;
            case "ishfolder":
               return ISHType.ISHFolder;
            case "ishtranslationjob":
               return ISHType.ISHTranslationJob;
            case "ishconfiguration":
               return ISHType.ISHConfiguration;
            case "ishrevision":
               return ISHType.ISHRevision;
            case "ishannotation":
               return ISHType.ISHAnnotation;
            case "ishproject":
               return ISHType.ISHProject;
            default:
               throw new ArgumentOutOfRangeException("value", "ISHType " + value + "' is not supported");
         }
      }

      /// <summary>Converts the <paramref name="ishValueType" /> to ish value type.</summary>
      /// <param name="ishValueType">The ish value type.</param>
      /// <returns>A IshValueType.</returns>
      public static IshValueType ToIshValueType(this string ishValueType)
      {
         // Lowers the input with the invariant culture and maps eight spellings onto seven
         // members. "key" is an alias that yields element, the same as "element". The member
         // @default needs the verbatim prefix because default is a C# keyword, but its text form
         // here is plain "default". Unknown text throws ArgumentOutOfRangeException naming the
         // ishValueType parameter.
         switch (ishValueType.ToLower(CultureInfo.InvariantCulture))
         {
            case "none":
               return IshValueType.none;
            case "id":
               return IshValueType.id;
            case "element":
               return IshValueType.element;
            case "value":
               return IshValueType.value;
            case "label":
               return IshValueType.label;
            case "key":
               return IshValueType.element;
            case "name":
               return IshValueType.name;
            case "default":
               return IshValueType.@default;
            default:
               throw new ArgumentOutOfRangeException("ishValueType", "IshValueType." + ishValueType + "' is not supported");
         }
      }

      /// <summary>To the card value type.</summary>
      /// <param name="cardTypeElement">The card type element.</param>
      /// <returns>A CardValueType.</returns>
      public static CardValueType ToCardValueType(this CardTypeElement cardTypeElement)
      {
         // Sorts card types into three groups. The seven logical-level cards of versioned objects
         // are LogicalObject and USER is User. Everything else that ToCardTypeElement(string) can
         // return is Other, including None and all version and language cards. Every value that
         // parser yields is listed, so only a CardTypeElement value not named in these cases
         // reaches the ArgumentOutOfRangeException.
         switch (cardTypeElement)
         {
            case CardTypeElement.CTPUBLICATION:
            case CardTypeElement.CTMAP:
            case CardTypeElement.CTLIB:
            case CardTypeElement.CTMASTER:
            case CardTypeElement.CTREUSEOBJ:
            case CardTypeElement.CTTEMPLATE:
            case CardTypeElement.CTIMG:
               return CardValueType.LogicalObject;
            case CardTypeElement.USER:
               return CardValueType.User;
            case CardTypeElement.None:
            case CardTypeElement.CTMAPV:
            case CardTypeElement.CTMAPL:
            case CardTypeElement.CTLIBV:
            case CardTypeElement.CTLIBL:
            case CardTypeElement.CTMASTERV:
            case CardTypeElement.CTMASTERL:
            case CardTypeElement.CTREUSEOBJV:
            case CardTypeElement.CTREUSEOBJL:
            case CardTypeElement.CTTEMPLATEV:
            case CardTypeElement.CTTEMPLATEL:
            case CardTypeElement.CTIMGV:
            case CardTypeElement.CTIMGL:
            case CardTypeElement.CTPUBLICATIONV:
            case CardTypeElement.CTBASELINE:
            case CardTypeElement.CTOUTPUTFORMAT:
            case CardTypeElement.CTPUBLICATIONOUTPUT:
            case CardTypeElement.CTCONFIGURATION:
            case CardTypeElement.CTDOCMAP:
            case CardTypeElement.CTINBOXCONFIGURATION:
            case CardTypeElement.CTREUSEOBJCONFIGURATION:
            case CardTypeElement.CTTRANSLATIONCONFIGURATION:
            case CardTypeElement.CTUSERGROUP:
            case CardTypeElement.CTUSERROLE:
            case CardTypeElement.EDT:
            case CardTypeElement.ELECTRONIC_DOCUMENT:
            case CardTypeElement.CTTRANSJOB:
            case CardTypeElement.CTANNOTATIONINTERNAL:
            case CardTypeElement.CTANNOTATIONINTERNALREPLY:
            case CardTypeElement.CTPROJECT:
            case CardTypeElement.CTPROJECTASSIGNEE:
               return CardValueType.Other;
            default:
               throw new ArgumentOutOfRangeException("cardTypeElement", string.Format("IshValueType.{0}' is not supported", cardTypeElement));
         }
      }

      /// <summary>To the card type element.</summary>
      /// <param name="ishType">Type of the ish.</param>
      /// <param name="ishLevel">The ish level.</param>
      /// <returns>A CardTypeElement.</returns>
      public static CardTypeElement ToCardTypeElement(this ISHType ishType, ISHLevel ishLevel)
      {
         // Versioned object types pick one of three cards by level, single-card types ignore
         // ishLevel entirely, and annotation and project choose between two cards. For example,
         // (ISHModule, Version) gives CTMAPV and (ISHUser, Language) still gives USER.
         // (ISHAnnotation, Logical) gives CTANNOTATIONINTERNAL, because only Reply is checked for
         // annotations.
         switch (ishType)
         {
            case ISHType.ISHMasterDoc:
               switch (ishLevel)
               {
                  case ISHLevel.Logical:
                     return CardTypeElement.CTMASTER;
                  case ISHLevel.Version:
                     return CardTypeElement.CTMASTERV;
                  case ISHLevel.Language:
                     return CardTypeElement.CTMASTERL;
               }
               // Reached when a versioned type is paired with a level other than Logical, Version
               // or Language, such as Revision or None. The break leaves the outer switch, so the
               // pair is reported by the exception at the end instead of returning a card.
               break;
            case ISHType.ISHModule:
               switch (ishLevel)
               {
                  case ISHLevel.Logical:
                     return CardTypeElement.CTMAP;
                  case ISHLevel.Version:
                     return CardTypeElement.CTMAPV;
                  case ISHLevel.Language:
                     return CardTypeElement.CTMAPL;
               }
               break;
            case ISHType.ISHIllustration:
               switch (ishLevel)
               {
                  case ISHLevel.Logical:
                     return CardTypeElement.CTIMG;
                  case ISHLevel.Version:
                     return CardTypeElement.CTIMGV;
                  case ISHLevel.Language:
                     return CardTypeElement.CTIMGL;
               }
               break;
            case ISHType.ISHLibrary:
               switch (ishLevel)
               {
                  case ISHLevel.Logical:
                     return CardTypeElement.CTLIB;
                  case ISHLevel.Version:
                     return CardTypeElement.CTLIBV;
                  case ISHLevel.Language:
                     return CardTypeElement.CTLIBL;
               }
               break;
            case ISHType.ISHTemplate:
               switch (ishLevel)
               {
                  case ISHLevel.Logical:
                     return CardTypeElement.CTTEMPLATE;
                  case ISHLevel.Version:
                     return CardTypeElement.CTTEMPLATEV;
                  case ISHLevel.Language:
                     return CardTypeElement.CTTEMPLATEL;
               }
               break;
            case ISHType.ISHReusedObj:
               switch (ishLevel)
               {
                  case ISHLevel.Logical:
                     return CardTypeElement.CTREUSEOBJ;
                  case ISHLevel.Version:
                     return CardTypeElement.CTREUSEOBJV;
                  case ISHLevel.Language:
                     return CardTypeElement.CTREUSEOBJL;
               }
               break;
            case ISHType.ISHPublication:
               switch (ishLevel)
               {
                  case ISHLevel.Logical:
                     return CardTypeElement.CTPUBLICATION;
                  case ISHLevel.Version:
                     return CardTypeElement.CTPUBLICATIONV;
                  case ISHLevel.Language:
                     // The language level of a publication maps to CTPUBLICATIONOUTPUT, not to a
                     // name ending in L. GetISHLevel maps that card back to Language, and
                     // ToISHType maps it back to ISHPublication.
                     return CardTypeElement.CTPUBLICATIONOUTPUT;
               }
               break;
            // From here on each type has exactly one card and ishLevel is not read. GetISHLevel on
            // these cards therefore returns None, not the level that was passed in.
            case ISHType.ISHUser:
               return CardTypeElement.USER;
            case ISHType.ISHUserGroup:
               return CardTypeElement.CTUSERGROUP;
            case ISHType.ISHUserRole:
               return CardTypeElement.CTUSERROLE;
            case ISHType.ISHOutputFormat:
               return CardTypeElement.CTOUTPUTFORMAT;
            case ISHType.ISHBaseline:
               return CardTypeElement.CTBASELINE;
            case ISHType.ISHFolder:
               // ISHFolder uses the CTDOCMAP card, and ToISHType maps CTDOCMAP back to ISHFolder.
               return CardTypeElement.CTDOCMAP;
            case ISHType.ISHEDT:
               return CardTypeElement.EDT;
            case ISHType.ISHTranslationJob:
               return CardTypeElement.CTTRANSJOB;
            case ISHType.ISHConfiguration:
               return CardTypeElement.CTCONFIGURATION;
            case ISHType.ISHRevision:
               // Revisions use the ELECTRONIC_DOCUMENT card. ToISHType reads that card name with
               // either a space or an underscore, while GetISHLevel reports it as None, not
               // Revision.
               return CardTypeElement.ELECTRONIC_DOCUMENT;
            case ISHType.ISHAnnotation:
               // Any level other than Reply, including Annotation, None or Logical, selects the
               // internal annotation card. GetISHLevel reports CTANNOTATIONINTERNAL as Annotation,
               // so the level round-trips only when Annotation or Reply was passed.
               if (ishLevel == ISHLevel.Reply)
               {
                  return CardTypeElement.CTANNOTATIONINTERNALREPLY;
               }
               else return CardTypeElement.CTANNOTATIONINTERNAL;
            case ISHType.ISHProject:
               // Same two-way choice as for annotations: ProjectAssignee selects the assignee
               // card, and every other level, Project included, selects CTPROJECT.
               if (ishLevel == ISHLevel.ProjectAssignee)
               {
                  return CardTypeElement.CTPROJECTASSIGNEE;
               }

               return CardTypeElement.CTPROJECT;
         }

         // Reached for a versioned type with an unsupported level. It is also reached for any type
         // without a case, such as ISHNone, ISHNotFound, ISHEvent, ISHBackgroundTask or CT_LOVS,
         // which have no card in this table. The exception carries both parameter names and values
         // plus the method name.
         throw new ConfigurationInvalidCombinationException("ISHType", ishType.ToString(), "ISHLevel", ishLevel.ToString(), "ToCardTypeElement");
      }

      /// <summary>To the card type element.</summary>
      /// <param name="element">The element.</param>
      /// <returns>A CardTypeElement.</returns>
      public static CardTypeElement ToCardTypeElement(string element)
      {
         // Upper-cases the text, turns spaces into underscores and upper-cases again, so
         // "Electronic Document" and "electronic_document" both become "ELECTRONIC_DOCUMENT".
         // Spaces anywhere are replaced, so " CTMAP" becomes "_CTMAP" and matches nothing. A null
         // element throws NullReferenceException from ToUpper.
         switch (element.ToUpper(CultureInfo.InvariantCulture).Replace(" ", "_").ToUpperInvariant())
         {
            case "NONE":
               return CardTypeElement.None;
            case "CTMAP":
               return CardTypeElement.CTMAP;
            case "CTMAPV":
               return CardTypeElement.CTMAPV;
            case "CTMAPL":
               return CardTypeElement.CTMAPL;
            case "CTLIB":
               return CardTypeElement.CTLIB;
            case "CTLIBV":
               return CardTypeElement.CTLIBV;
            case "CTLIBL":
               return CardTypeElement.CTLIBL;
            case "CTMASTER":
               return CardTypeElement.CTMASTER;
            case "CTMASTERV":
               return CardTypeElement.CTMASTERV;
            case "CTMASTERL":
               return CardTypeElement.CTMASTERL;
            case "CTREUSEOBJ":
               return CardTypeElement.CTREUSEOBJ;
            case "CTREUSEOBJV":
               return CardTypeElement.CTREUSEOBJV;
            case "CTREUSEOBJL":
               return CardTypeElement.CTREUSEOBJL;
            case "CTTEMPLATE":
               return CardTypeElement.CTTEMPLATE;
            case "CTTEMPLATEV":
               return CardTypeElement.CTTEMPLATEV;
            case "CTTEMPLATEL":
               return CardTypeElement.CTTEMPLATEL;
            case "CTIMG":
               return CardTypeElement.CTIMG;
            case "CTIMGV":
               return CardTypeElement.CTIMGV;
            case "CTIMGL":
               return CardTypeElement.CTIMGL;
            case "CTPUBLICATION":
               return CardTypeElement.CTPUBLICATION;
            case "CTPUBLICATIONV":
               return CardTypeElement.CTPUBLICATIONV;
            case "CTBASELINE":
               return CardTypeElement.CTBASELINE;
            case "CTOUTPUTFORMAT":
               return CardTypeElement.CTOUTPUTFORMAT;
            case "CTPUBLICATIONOUTPUT":
               return CardTypeElement.CTPUBLICATIONOUTPUT;
            case "CTCONFIGURATION":
               return CardTypeElement.CTCONFIGURATION;
            case "CTDOCMAP":
               return CardTypeElement.CTDOCMAP;
            case "CTINBOXCONFIGURATION":
               return CardTypeElement.CTINBOXCONFIGURATION;
            case "CTREUSEOBJCONFIGURATION":
               return CardTypeElement.CTREUSEOBJCONFIGURATION;
            case "CTTRANSLATIONCONFIGURATION":
               return CardTypeElement.CTTRANSLATIONCONFIGURATION;
            case "USER":
               return CardTypeElement.USER;
            case "CTUSERGROUP":
               return CardTypeElement.CTUSERGROUP;
            case "CTUSERROLE":
               return CardTypeElement.CTUSERROLE;
            case "EDT":
               return CardTypeElement.EDT;
            case "ELECTRONIC_DOCUMENT":
               return CardTypeElement.ELECTRONIC_DOCUMENT;
            case "CTTRANSJOB":
               return CardTypeElement.CTTRANSJOB;
            case "CTANNOTATIONINTERNAL":
               return CardTypeElement.CTANNOTATIONINTERNAL;
            case "CTANNOTATIONINTERNALREPLY":
               return CardTypeElement.CTANNOTATIONINTERNALREPLY;
            case "CTPROJECT":
               return CardTypeElement.CTPROJECT;
            case "CTPROJECTASSIGNEE":
               return CardTypeElement.CTPROJECTASSIGNEE;
            // Unknown text yields None instead of throwing, so the result alone cannot tell "NONE"
            // from an unrecognised code. GetISHLevel(string) builds on this and reports
            // ISHLevel.None for such input.
            default:
               return CardTypeElement.None;
         }
      }

      /// <summary>Converts the <paramref name="cardType" /> to ish type.</summary>
      /// <param name="cardType">Type of the card.</param>
      /// <returns>A ISHType.</returns>
      public static ISHType ToISHType(string cardType)
      {
         // Upper-cases the input once and matches card codes, grouping every level of a versioned
         // object under one type, so "ctmapl" and "CTMAPV" both give ISHModule. Unlike
         // ToCardTypeElement(string), spaces are not turned into underscores here, so the revision
         // card is handled in two spellings. CTINBOXCONFIGURATION, CTREUSEOBJCONFIGURATION,
         // CTTRANSLATIONCONFIGURATION and NONE have no case and end as ISHNotFound.
         var cardTypeUpper = cardType.ToUpper(CultureInfo.InvariantCulture);
         switch (cardTypeUpper)
         {
            case "CTMAP":
            case "CTMAPV":
            case "CTMAPL":
               return ISHType.ISHModule;
            case "CTLIB":
            case "CTLIBV":
            case "CTLIBL":
               return ISHType.ISHLibrary;
            case "CTMASTER":
            case "CTMASTERV":
            case "CTMASTERL":
               return ISHType.ISHMasterDoc;
            case "CTREUSEOBJ":
            case "CTREUSEOBJV":
            case "CTREUSEOBJL":
               return ISHType.ISHReusedObj;
            case "CTTEMPLATE":
            case "CTTEMPLATEV":
            case "CTTEMPLATEL":
               return ISHType.ISHTemplate;
            case "CTIMG":
            case "CTIMGV":
            case "CTIMGL":
               return ISHType.ISHIllustration;
            case "USER":
               return ISHType.ISHUser;
            case "CTUSERGROUP":
               return ISHType.ISHUserGroup;
            case "CTUSERROLE":
               return ISHType.ISHUserRole;
            case "CTPUBLICATION":
            case "CTPUBLICATIONV":
            case "CTPUBLICATIONOUTPUT":
               return ISHType.ISHPublication;
            case "CTBASELINE":
               return ISHType.ISHBaseline;
            case "CTOUTPUTFORMAT":
               return ISHType.ISHOutputFormat;
            case "CTDOCMAP":
               return ISHType.ISHFolder;
            case "EDT":
               return ISHType.ISHEDT;
            case "CTTRANSJOB":
               return ISHType.ISHTranslationJob;
            case "CTCONFIGURATION":
               return ISHType.ISHConfiguration;
            // The spaced form of the revision card matches here. The underscore form, which is the
            // text CardTypeElement.ELECTRONIC_DOCUMENT.ToString() gives, is caught by the check
            // after the switch, so both spellings map to ISHRevision.
            case "ELECTRONIC DOCUMENT":
               return ISHType.ISHRevision;
            case "CTANNOTATIONINTERNAL":
            case "CTANNOTATIONINTERNALREPLY":
               return ISHType.ISHAnnotation;
            case "CTPROJECT":
            case "CTPROJECTASSIGNEE":
               return ISHType.ISHProject;
         }
         // special case for electronic document for backward compatibility.
         if (cardTypeUpper == CardTypeElement.ELECTRONIC_DOCUMENT.ToString())
         {
            return ISHType.ISHRevision;
         }

         // Unknown card codes give ISHNotFound instead of an exception, so callers must test for
         // it. Passing it on to ToCardTypeElement(ISHType, ISHLevel) throws, since ISHNotFound has
         // no card.
         return ISHType.ISHNotFound;

      }

      /// <summary>
      /// Converts the <paramref name="ishType" /> to string fast.
      /// </summary>
      /// <param name="ishType">The ish type.</param>
      /// <returns>A string.</returns>
      /// <exception cref="T:System.NotImplementedException"></exception>
      public static string ToStringFast(this ISHType ishType)
      {
         // Writes the member name for the 23 members ToISHTypeEnum reads, so
         // ToISHTypeEnum(t.ToStringFast()) returns t for each of them. The other eight members,
         // among them ISHBackgroundTaskHistory and the three ISHEvent_ members, throw
         // NotImplementedException.
         switch (ishType)
         {
            case ISHType.ISHNone:
               return "ISHNone";
            case ISHType.ISHNotFound:
               return "ISHNotFound";
            case ISHType.ISHModule:
               return "ISHModule";
            case ISHType.ISHMasterDoc:
               return "ISHMasterDoc";
            case ISHType.ISHLibrary:
               return "ISHLibrary";
            case ISHType.ISHTemplate:
               return "ISHTemplate";
            case ISHType.ISHIllustration:
               return "ISHIllustration";
            case ISHType.ISHReusedObj:
               return "ISHReusedObj";
            case ISHType.ISHPublication:
               return "ISHPublication";
            case ISHType.ISHUser:
               return "ISHUser";
            case ISHType.ISHUserGroup:
               return "ISHUserGroup";
            case ISHType.ISHUserRole:
               return "ISHUserRole";
            case ISHType.ISHBaseline:
               return "ISHBaseline";
            case ISHType.ISHOutputFormat:
               return "ISHOutputFormat";
            case ISHType.ISHEDT:
               return "ISHEDT";
            case ISHType.ISHFolder:
               return "ISHFolder";
            case ISHType.ISHTranslationJob:
               return "ISHTranslationJob";
            case ISHType.ISHConfiguration:
               return "ISHConfiguration";
            case ISHType.ISHRevision:
               return "ISHRevision";
            case ISHType.ISHAnnotation:
               return "ISHAnnotation";
            case ISHType.ISHProject:
               return "ISHProject";
            case ISHType.ISHEvent:
               return "ISHEvent";
            case ISHType.ISHBackgroundTask:
               return "ISHBackgroundTask";
            default:
               throw new NotImplementedException(string.Format("Unknown ISHType value: '{0}'", ishType));
         }
      }

      /// <summary>Gets the ish level.</summary>
      /// <param name="cardTypeElement">The card type element.</param>
      /// <returns>A ISHLevel.</returns>
      public static ISHLevel GetISHLevel(CardTypeElement cardTypeElement)
      {
         // Reads the level encoded in the card. Logical cards give Logical, V cards and
         // CTPUBLICATIONV give Version, L cards and CTPUBLICATIONOUTPUT give Language, and the
         // annotation and project cards give their own levels. This inverts the levelled branches
         // of ToCardTypeElement(ISHType, ISHLevel): CTIMGV gives Version, and
         // ToCardTypeElement(ISHIllustration, Version) gives CTIMGV back.
         switch (cardTypeElement)
         {
            case CardTypeElement.CTMAP:
            case CardTypeElement.CTLIB:
            case CardTypeElement.CTMASTER:
            case CardTypeElement.CTREUSEOBJ:
            case CardTypeElement.CTTEMPLATE:
            case CardTypeElement.CTIMG:
            case CardTypeElement.CTPUBLICATION:
               return ISHLevel.Logical;
            case CardTypeElement.CTMAPV:
            case CardTypeElement.CTLIBV:
            case CardTypeElement.CTMASTERV:
            case CardTypeElement.CTREUSEOBJV:
            case CardTypeElement.CTTEMPLATEV:
            case CardTypeElement.CTIMGV:
            case CardTypeElement.CTPUBLICATIONV:
               return ISHLevel.Version;
            case CardTypeElement.CTMAPL:
            case CardTypeElement.CTLIBL:
            case CardTypeElement.CTMASTERL:
            case CardTypeElement.CTREUSEOBJL:
            case CardTypeElement.CTTEMPLATEL:
            case CardTypeElement.CTIMGL:
            case CardTypeElement.CTPUBLICATIONOUTPUT:
               return ISHLevel.Language;
            case CardTypeElement.CTBASELINE:
            case CardTypeElement.CTOUTPUTFORMAT:
            case CardTypeElement.CTCONFIGURATION:
            case CardTypeElement.CTDOCMAP:
            case CardTypeElement.CTINBOXCONFIGURATION:
            case CardTypeElement.CTREUSEOBJCONFIGURATION:
            case CardTypeElement.CTTRANSLATIONCONFIGURATION:
            case CardTypeElement.USER:
            case CardTypeElement.CTUSERGROUP:
            case CardTypeElement.CTUSERROLE:
            case CardTypeElement.EDT:
               // Single-card types carry no level and report None explicitly.
               return ISHLevel.None;
            case CardTypeElement.CTANNOTATIONINTERNAL:
               return ISHLevel.Annotation;
            case CardTypeElement.CTANNOTATIONINTERNALREPLY:
               return ISHLevel.Reply;
            case CardTypeElement.CTPROJECT:
               return ISHLevel.Project;
            case CardTypeElement.CTPROJECTASSIGNEE:
               return ISHLevel.ProjectAssignee;
         }

         // Cards without a case, namely None, ELECTRONIC_DOCUMENT and CTTRANSJOB, also land on
         // None, so a None result does not show whether the card was recognised. ISHLevel.Revision
         // is never returned here, not even for the revision card.
         return ISHLevel.None;
      }

      /// <summary>Converts the <paramref name="cardType" /> to ish level.</summary>
      /// <param name="cardType">Type of the card.</param>
      /// <returns>A ISHLevel.</returns>
      public static ISHLevel GetISHLevel(string cardType)
      {
         // Chains the two lookups: the text becomes a card, and the card becomes a level.
         // "ctmasterl" gives Language and "electronic document" gives None. Unrecognised text
         // never throws here, because ToCardTypeElement(string) returns None and GetISHLevel(None)
         // returns None; only null throws, from ToUpper.
         return GetISHLevel(ToCardTypeElement(cardType));
      }

      /// <summary>Converts the <paramref name="ishLevel" /> to ish level.</summary>
      /// <param name="ishLevel">The ish level.</param>
      /// <returns>A ISHLevel.</returns>
      /// <exception cref="RalreRaInvalidOperationException">ISHLevel ' + ishLevel + ' is not supported.</exception>
      public static ISHLevel ConvertToISHLevel(string ishLevel)
      {
         // Reads the attribute spellings, which differ from the member names: Language is "lng",
         // BackgroundTask is "task" and BackgroundTaskHistory is "history". A null argument throws
         // NullReferenceException, not the RalreRaInvalidOperationException used for unknown text.
         // TryConvertToISHLevel accepts the same thirteen words without throwing.
         switch (ishLevel.ToLowerInvariant())
         {
            case "logical":
               return ISHLevel.Logical;
            case "version":
               return ISHLevel.Version;
            case "lng":
               return ISHLevel.Language;
            case "revision":
               return ISHLevel.Revision;
            case "none":
               return ISHLevel.None;
            case "annotation":
               return ISHLevel.Annotation;
            case "reply":
               return ISHLevel.Reply;
            case "eventprogress":
               return ISHLevel.EventProgress;
            case "eventprogressdetail":
               return ISHLevel.EventProgressDetail;
            case "task":
               return ISHLevel.BackgroundTask;
            case "history":
               return ISHLevel.BackgroundTaskHistory;
            case "project":
               return ISHLevel.Project;
            case "projectassignee":
               return ISHLevel.ProjectAssignee;
            default:
               throw new RalreRaInvalidOperationException("ISHLevel '" + ishLevel + "' is not supported.");
         }
      }

      /// <summary>
      /// Try to convert a string value back to an ISHLevel enumeration value.
      /// </summary>
      /// <param name="value">The string value to convert.</param>
      /// <param name="ishLevel">When the method returns, contains the ISHLevel equivalent of the enum value, if the conversion succeeded, or ISHLevel.None if the conversion failed. This parameter is passed uninitialized.</param>
      /// <returns>True when successful, false otherwise.</returns>
      public static bool TryConvertToISHLevel(string value, out ISHLevel ishLevel)
      {
         // The null-conditional call turns a null value into a null switch subject, which matches
         // no case and lands in the default, so null returns false instead of throwing. A false
         // result also sets ishLevel to None, the same value a successful "none" gives, so callers
         // must test the return value rather than the level.
         switch (value?.ToLowerInvariant())
         {
            case "logical":
               ishLevel = ISHLevel.Logical;
               break;
            case "version":
               ishLevel = ISHLevel.Version;
               break;
            case "lng":
               ishLevel = ISHLevel.Language;
               break;
            case "revision":
               ishLevel = ISHLevel.Revision;
               break;
            case "none":
               ishLevel = ISHLevel.None;
               break;
            case "annotation":
               ishLevel = ISHLevel.Annotation;
               break;
            case "reply":
               ishLevel = ISHLevel.Reply;
               break;
            case "project":
               ishLevel = ISHLevel.Project;
               break;
            case "projectassignee":
               ishLevel = ISHLevel.ProjectAssignee;
               break;
            case "eventprogress":
               ishLevel = ISHLevel.EventProgress;
               break;
            case "eventprogressdetail":
               ishLevel = ISHLevel.EventProgressDetail;
               break;
            case "task":
               ishLevel = ISHLevel.BackgroundTask;
               break;
            case "history":
               ishLevel = ISHLevel.BackgroundTaskHistory;
               break;
            default:
               ishLevel = ISHLevel.None;
               return false;
         }

         // Every matched case breaks to here, so true is returned only after ishLevel has been
         // assigned.
         return true;
      }

      /// <summary>Gets the ish level attribute.</summary>
      /// <param name="ishLevel">The ish level.</param>
      /// <returns>A string.</returns>
      public static string GetISHLevelAttribute(ISHLevel ishLevel)
      {
         // Writes the attribute form that ConvertToISHLevel reads for eleven levels, so those
         // round-trip. EventProgress and EventProgressDetail are written as "progress" and
         // "detail", the ISHEventMonitorLevel spellings, which ConvertToISHLevel rejects. Levels
         // without a case, such as Web, give an empty string instead of an exception.
         switch (ishLevel)
         {
            case ISHLevel.Logical:
               return "logical";
            case ISHLevel.Version:
               return "version";
            case ISHLevel.Language:
               return "lng";
            case ISHLevel.None:
               return "none";
            case ISHLevel.Revision:
               return "revision";
            case ISHLevel.Annotation:
               return "annotation";
            case ISHLevel.Reply:
               return "reply";
            case ISHLevel.Project:
               return "project";
            case ISHLevel.ProjectAssignee:
               return "projectassignee";
            case ISHLevel.EventProgress:
               return "progress";
            case ISHLevel.EventProgressDetail:
               return "detail";
            case ISHLevel.BackgroundTask:
               return "task";
            case ISHLevel.BackgroundTaskHistory:
               return "history";
            default:
               return "";
         }
      }

      /// <summary>Gets the ish level attribute.</summary>
      /// <param name="ishLevel">The ish level.</param>
      /// <returns>A string.</returns>
      public static string GetISHLevelAttribute(string ishLevel)
      {
         // Normalises any spelling ConvertToISHLevel accepts to the attribute form. For example,
         // "LNG" gives "lng" and "EventProgress" gives "progress". Text it rejects throws
         // RalreRaInvalidOperationException.
         return GetISHLevelAttribute(ConvertToISHLevel(ishLevel));
      }

      /// <summary>Converts the <paramref name="ishLevel" /> to string fast.</summary>
      /// <param name="ishLevel">The ish level.</param>
      /// <returns>A string.</returns>
      /// <exception cref="T:System.NotImplementedException"></exception>
      public static string ToStringFast(this ISHLevel ishLevel)
      {
         // Matches the member name except for ProjectAssignee, which is written as "Assignee". It
         // also names Web, which ConvertToISHLevel does not read. The output is therefore not
         // reliable input for that parser: "Language", for example, throws there, because the
         // parser expects "lng".
         switch (ishLevel)
         {
            case ISHLevel.None:
               return "None";
            case ISHLevel.Logical:
               return "Logical";
            case ISHLevel.Version:
               return "Version";
            case ISHLevel.Language:
               return "Language";
            case ISHLevel.Revision:
               return "Revision";
            case ISHLevel.Annotation:
               return "Annotation";
            case ISHLevel.Reply:
               return "Reply";
            case ISHLevel.Project:
               return "Project";
            case ISHLevel.ProjectAssignee:
               return "Assignee";
            case ISHLevel.EventProgress:
               return "EventProgress";
            case ISHLevel.EventProgressDetail:
               return "EventProgressDetail";
            case ISHLevel.BackgroundTask:
               return "BackgroundTask";
            case ISHLevel.BackgroundTaskHistory:
               return "BackgroundTaskHistory";
            case ISHLevel.Web:
               return "Web";
            case ISHLevel.C:
               return "C";
            default:
               throw new NotImplementedException(string.Format("Unknown ISHLevel value: '{0}'", ishLevel));
         }
      }

      /// <summary>Tos the status type.</summary>
      /// <param name="statusType">Type of the status.</param>
      /// <returns>A StatusType.</returns>
      /// <exception cref="RequiredParameterNotFoundException">Thrown when a required parameter is not found.</exception>
      public static StatusType ToStatusType(decimal? statusType)
      {
         // Null is rejected first with RequiredParameterNotFoundException, because reading
         // statusType.Value below would otherwise throw InvalidOperationException.
         if (statusType == null)
         {
            throw new RequiredParameterNotFoundException("statusType", string.Empty);
         }

         int statusTypeInt32;
         try
         {
            // Convert.ToInt32 rounds a decimal to the nearest integer, with halves going to the
            // even number. So 10.4 gives 10 (Draft), and 12.5 gives 12, which then throws because
            // 12 is not a status code. Values outside the Int32 range raise OverflowException,
            // which the catch turns into NotImplementedException. The ArgumentOutOfRangeException
            // for unknown codes is thrown after the try block and passes through unchanged.
            statusTypeInt32 = Convert.ToInt32(statusType.Value);
         }
         catch
         {
            throw new NotImplementedException("Invalid StatusType: " + statusType);
         }

         return ToStatusType(statusTypeInt32);
      }

      /// <summary>Tos the status type.</summary>
      /// <param name="statusType">Type of the status.</param>
      /// <returns>A StatusType.</returns>
      public static StatusType ToStatusType(int statusType)
      {
         // Formats with the shared invariant culture, so the digits match the string table: 20
         // gives "20" and then Released. Negative numbers produce text starting with '-', which
         // matches no case and throws.
         return ToStatusType(statusType.ToString(Culture));
      }

      /// <summary>Determines whether the specified <paramref name="statusType" /> is released or not.</summary>
      /// <param name="statusType">Type of the status.</param>
      /// <returns>
      ///   <c>true</c> if the specified <paramref name="statusType" /> is released; otherwise, <c>false</c> .</returns>
      public static bool IsReleased(StatusType statusType)
      {
         // Casts the enum to its underlying int and delegates, so the threshold test lives only in
         // the int overload.
         return IsReleased((int)statusType);
      }

      /// <summary>Determines whether the specified <paramref name="statusType" /> is released or not.</summary>
      /// <param name="statusType">Type of the status.</param>
      /// <returns>
      ///   <c>true</c> if the specified status type is released; otherwise, <c>false</c> .</returns>
      public static bool IsReleased(int statusType)
      {
         // Treats Released and every number at or above its numeric value as released. Which other
         // StatusType members pass depends on their declared numbers, not on the "5" to "30" codes
         // in ToStatusType. An int that is not a member, such as one far above Released, also
         // returns true.
         return (int)StatusType.Released <= statusType;
      }

      #region ISHTranslationJobContainerType

      /// <summary>Converts the <paramref name="ishTranslationJobContainerType" /> to cardtype.</summary>
      /// <param name="ishTranslationJobContainerType">Type of the ish translation job container.</param>
      /// <returns>A CardTypeElement.</returns>
      /// <exception cref="ConfigurationInvalidCombinationException">Thrown when there is a configuration invalid combination.</exception>
      public static CardTypeElement ToCardTypeElement(ISHTranslationJobContainerType ishTranslationJobContainerType)
      {
         // Maps each container to its logical-level card only, never to a version or language
         // card. The default covers any value not named here and reports it with an empty second
         // name and value, because no level is involved.
         switch (ishTranslationJobContainerType)
         {
            case ISHTranslationJobContainerType.ISHModule:
               return CardTypeElement.CTMAP;
            case ISHTranslationJobContainerType.ISHPublication:
               return CardTypeElement.CTPUBLICATION;
            case ISHTranslationJobContainerType.ISHMasterDoc:
               return CardTypeElement.CTMASTER;
            case ISHTranslationJobContainerType.ISHLibrary:
               return CardTypeElement.CTLIB;
            case ISHTranslationJobContainerType.ISHTemplate:
               return CardTypeElement.CTTEMPLATE;
            case ISHTranslationJobContainerType.ISHIllustration:
               return CardTypeElement.CTIMG;
            default:
               throw new ConfigurationInvalidCombinationException("ISHTranslationJobContainerType", ishTranslationJobContainerType.ToString(), "", "", "ToCardTypeElement");
         }
      }

      /// <summary>Converts the <paramref name="containerType" /> to ish translation job container type.</summary>
      /// <param name="containerType">Type of the container.</param>
      /// <returns>A ISHTranslationJobContainerType.</returns>
      public static ISHTranslationJobContainerType ToISHTranslationJobContainerType(string containerType)
      {
         // Inverse of ToCardTypeElement(ISHTranslationJobContainerType). Only the six logical card
         // codes are accepted, in any case. "CTMAPV" or "CTPUBLICATIONOUTPUT" throw
         // NotImplementedException, even though ToISHType maps them to a type.
         switch (containerType.ToUpper(Culture))
         {
            case "CTMAP":
               return ISHTranslationJobContainerType.ISHModule;
            case "CTPUBLICATION":
               return ISHTranslationJobContainerType.ISHPublication;
            case "CTMASTER":
               return ISHTranslationJobContainerType.ISHMasterDoc;
            case "CTLIB":
               return ISHTranslationJobContainerType.ISHLibrary;
            case "CTTEMPLATE":
               return ISHTranslationJobContainerType.ISHTemplate;
            case "CTIMG":
               return ISHTranslationJobContainerType.ISHIllustration;
            default:
               throw new NotImplementedException("Unknown card type");
         }
      }

      #endregion

      #region ISHTranslationJobItemStatus

      /// <summary>Converts the <paramref name="itemStatus" /> to ishTranslationJobItemStatus.</summary>
      /// <param name="itemStatus">The item status.</param>
      /// <returns>A ISHTranslationJobItemStatus.</returns>
      /// <exception cref="NotImplementedException">Thrown when the item status is unknown.</exception>
      public static ISHTranslationJobItemStatus ToISHTranslationJobItemStatus(string itemStatus)
      {
         // Upper-cases the input before matching, so any casing of the list-of-values code parses.
         // ToTranslationJobItemStatusElement writes back the same eight upper-case codes, so the
         // pair round-trips. The code ending in TRANSLATED maps to TranslationApproved, not to a
         // member named Translated.
         switch (itemStatus.ToUpper(Culture))
         {
            case "VTRANSJOBITEMSTATUSRESOLVED":
               return ISHTranslationJobItemStatus.Resolved;
            case "VTRANSJOBITEMSTATUSTRANSLATED":
               return ISHTranslationJobItemStatus.TranslationApproved;
            case "VTRANSJOBITEMSTATUSINTRANSLATION":
               return ISHTranslationJobItemStatus.InTranslation;
            case "VTRANSJOBITEMSTATUSTRANSLATIONINREVIEW":
               return ISHTranslationJobItemStatus.TranslationInReview;
            case "VTRANSJOBITEMSTATUSCANCELLED":
               return ISHTranslationJobItemStatus.Cancelled;
            case "VTRANSJOBITEMSTATUSCANCELLATIONREQUESTED":
               return ISHTranslationJobItemStatus.CancellationRequested;
            case "VTRANSJOBITEMSTATUSSKIPPEDSENDING":
               return ISHTranslationJobItemStatus.SkippedSending;
            case "VTRANSJOBITEMSTATUSSKIPPEDRETRIEVING":
               return ISHTranslationJobItemStatus.SkippedRetrieving;
            default:
               throw new NotImplementedException("Unknown lov value: '" + itemStatus + "'");
         }
      }

      /// <summary>Converts the <paramref name="itemStatus" /> to string.</summary>
      /// <param name="itemStatus">The item status.</param>
      /// <returns>A string.</returns>
      public static string ToTranslationJobItemStatusElement(ISHTranslationJobItemStatus itemStatus)
      {
         // Writes exactly the strings the parser above matches after upper-casing. Values outside
         // the eight members throw NotImplementedException instead of producing text.
         switch (itemStatus)
         {
            case ISHTranslationJobItemStatus.Resolved:
               return "VTRANSJOBITEMSTATUSRESOLVED";
            case ISHTranslationJobItemStatus.TranslationApproved:
               return "VTRANSJOBITEMSTATUSTRANSLATED";
            case ISHTranslationJobItemStatus.InTranslation:
               return "VTRANSJOBITEMSTATUSINTRANSLATION";
            case ISHTranslationJobItemStatus.TranslationInReview:
               return "VTRANSJOBITEMSTATUSTRANSLATIONINREVIEW";
            case ISHTranslationJobItemStatus.Cancelled:
               return "VTRANSJOBITEMSTATUSCANCELLED";
            case ISHTranslationJobItemStatus.CancellationRequested:
               return "VTRANSJOBITEMSTATUSCANCELLATIONREQUESTED";
            case ISHTranslationJobItemStatus.SkippedSending:
               return "VTRANSJOBITEMSTATUSSKIPPEDSENDING";
            case ISHTranslationJobItemStatus.SkippedRetrieving:
               return "VTRANSJOBITEMSTATUSSKIPPEDRETRIEVING";
            default:
               throw new NotImplementedException(string.Format("Unknown translation job item status value: '{0}'", itemStatus));
         }
      }
      #endregion

      #region ISHTranslationJobType

      /// <summary>Converts the <paramref name="jobType" /> to a ISHTranslationJobType.</summary>
      /// <param name="jobType">The item status.</param>
      /// <returns>A ISHTranslationJobType.</returns>
      /// <exception cref="NotImplementedException">Thrown when the job type is unknown.</exception>
      public static ISHTranslationJobType ToISHTranslationJobType(string jobType)
      {
         // Matches three job type codes after invariant upper-casing. Anything else, including an
         // empty string, throws NotImplementedException with the original text in the message.
         switch (jobType.ToUpper(Culture))
         {
            case "VTRANSJOBTYPEWS":
               return ISHTranslationJobType.WorldServer;
            case "VTRANSJOBTYPETMS":
               return ISHTranslationJobType.Tms;
            case "VTRANSJOBTYPEFS":
               return ISHTranslationJobType.FileSystem;
            default:
               throw new NotImplementedException("Unknown lov value: '" + jobType + "'");
         }
      }

      /// <summary>Converts the <paramref name="jobType" /> to string.</summary>
      /// <param name="jobType">The item status.</param>
      /// <returns>A string.</returns>
      public static string ToTranslationJobItemStatusElement(ISHTranslationJobType jobType)
      {
         // This overload shares its name with the item status writer and is chosen by the argument
         // type. It writes the three codes ToISHTranslationJobType reads, so that pair
         // round-trips.
         switch (jobType)
         {
            case ISHTranslationJobType.WorldServer:
               return "VTRANSJOBTYPEWS";
            case ISHTranslationJobType.Tms:
               return "VTRANSJOBTYPETMS";
            case ISHTranslationJobType.FileSystem:
               return "VTRANSJOBTYPEFS";
            default:
               throw new NotImplementedException(string.Format("Unknown translation job type value: '{0}'", jobType));
         }
      }
      #endregion

      #region ISHMonitorLevel Extensions

      /// <summary>
      /// Converts the given ish monitor level enum to an ish monitor level in string format
      /// </summary>
      /// <param name="level">The enum</param>
      /// <returns>String representation of the enum level</returns>
      public static string ToStringFast(this ISHEventMonitorLevel level)
      {
         // Each case returns the member's own ToString text: "Progress", "Detail" or "Data". The
         // switch makes values outside the three members throw, where Enum.ToString would return
         // the number as text.
         switch (level)
         {
            case ISHEventMonitorLevel.Progress:
               return ISHEventMonitorLevel.Progress.ToString();
            case ISHEventMonitorLevel.Detail:
               return ISHEventMonitorLevel.Detail.ToString();
            case ISHEventMonitorLevel.Data:
               return ISHEventMonitorLevel.Data.ToString();
            default:
               throw new NotImplementedException(string.Format("Unknown ISHEventMonitorLevel value: '{0}'", level));
         }
      }

      /// <summary>
      /// Converts the given ish monitor level enum to its corresponding ish table
      /// </summary>
      /// <param name="level">The enum</param>
      /// <returns>Table Name</returns>
      public static string ToTableName(this ISHEventMonitorLevel level)
      {
         // Picks the table for each monitor level. Values outside the three members throw
         // NotImplementedException.
         switch (level)
         {
            case ISHEventMonitorLevel.Progress:
               return "ISH_EVENTPROGRESS";
            case ISHEventMonitorLevel.Detail:
               return "ISH_EVENTPROGRESSDETAILS";
            case ISHEventMonitorLevel.Data:
               return "ISH_EVENTPROGRESSDATA";
            default:
               throw new NotImplementedException(String.Format("Level {0} could not be converted to a table", level));
         }
      }

      /// <summary>
      /// Converts the give ISHEventMonitorLevel enum to its corresponding ish level attribute value
      /// </summary>
      /// <param name="level">The enum </param>
      /// <returns>The string value of the enum</returns>
      public static string ToLevelAttribute(this ISHEventMonitorLevel level)
      {
         // Writes the lower-case words that ToISHEventMonitorLevel reads. Unknown values return an
         // empty string instead of throwing, unlike ToTableName above.
         switch (level)
         {
            case ISHEventMonitorLevel.Progress:
               return "progress";
            case ISHEventMonitorLevel.Detail:
               return "detail";
            case ISHEventMonitorLevel.Data:
               return "data";
            default:
               return "";
         }
      }

      #endregion

      #region Background Task Levels

      /// <summary>
      /// Converts the given string to an ISHBackgroundTaskLevel
      /// The reverse of <see cref="ToStringFast(ISHBackgroundTaskLevel)"/>.
      /// </summary>
      /// <param name="ishBackgroundTaskLevel">The string to convert</param>
      /// <returns>The converted value</returns>
      public static ISHBackgroundTaskLevel ConvertToISHBackgroundTaskLevel(string ishBackgroundTaskLevel)
      {
         // Lowers the input first, so "Task" from ToStringFast and "task" from ToLevelAttribute
         // both parse. These are the same words that ConvertToISHLevel maps to BackgroundTask and
         // BackgroundTaskHistory.
         switch (ishBackgroundTaskLevel.ToLowerInvariant())
         {
            case "task":
               return ISHBackgroundTaskLevel.Task;
            case "history":
               return ISHBackgroundTaskLevel.History;
            default:
               throw new ArgumentOutOfRangeException("ishBackgroundTaskLevel", "Unknown ISHBackgroundTaskLevel '" + ishBackgroundTaskLevel + "' was requested.");
         }
      }
       
      /// <summary>
      /// Converts the given ISHBackgroundTaskLevel to its string representation
      /// </summary>
      /// <param name="ishBackgroundTaskLevel">The BT Level to convert</param>
      /// <returns>The string value of the level</returns>
      public static string ToStringFast(this ISHBackgroundTaskLevel ishBackgroundTaskLevel)
      {
         // Capitalised names. The parser above lowers its input, so this output round-trips
         // through it.
         switch (ishBackgroundTaskLevel)
         {
            case ISHBackgroundTaskLevel.Task:
               return "Task";
            case ISHBackgroundTaskLevel.History:
               return "History";
            default:
               throw new NotImplementedException(string.Format("Unknown ISHBackgroundTaskLevel value: '{0}'", ishBackgroundTaskLevel));
         }
      }

      /// <summary>
      /// Returns the ISH background task table name for a ISHBackgroundTaskLevel value
      /// </summary>
      /// <param name="level">The level's table name</param>
      /// <returns>The table name</returns>
      public static string ToTableName(this ISHBackgroundTaskLevel level)
      {
         // Returns one table per level. Values outside Task and History throw
         // NotImplementedException.
         switch (level)
         {
            case ISHBackgroundTaskLevel.Task:
               return "ISH_BTTASK";
            case ISHBackgroundTaskLevel.History:
               return "ISH_BTHISTORY";
            default:
               throw new NotImplementedException(String.Format("Level {0} could not be converted to a table", level));
         }
      }

      /// <summary>
      /// Converts an ISHBackgroundTaskLevel to a lower case string
      /// </summary>
      /// <param name="level">BT level</param>
      /// <returns>The level converted to its lowered cased string</returns>
      public static string ToLevelAttribute(this ISHBackgroundTaskLevel level)
      {
         // Writes the same lower-case words that GetISHLevelAttribute writes for
         // ISHLevel.BackgroundTask and BackgroundTaskHistory. Unknown values give an empty string.
         switch (level)
         {
            case ISHBackgroundTaskLevel.Task:
               return "task";
            case ISHBackgroundTaskLevel.History:
               return "history";
            default:
               return "";
         }
      }
      #endregion
   }
}
