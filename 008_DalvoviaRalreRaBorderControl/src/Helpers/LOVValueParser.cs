/*
 * Resolves external strings against list-of-values definitions from the current
 * ProjectConfiguration and returns IshLovValue or IshLovValues. Most static wrappers forward to
 * one lazily created ILOVValueParser instance whose explicit interface methods pick the LOV id
 * (DLANGUAGE, DUSERGROUP and others) and build an IshLovValue, which does the matching. Other
 * static methods build the IshLovValue directly. List input goes through StringParser, and items
 * that come back null or empty are dropped. Some methods translate failures: an invalid value
 * becomes a placeholder, a false return or a more specific exception.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    /// <summary> Easy parser to match external values with LOV and return relevant strong typed class. </summary>
    public class LOVValueParser : ILOVValueParser
    {
        /// <summary>
        /// Holds the shared instance behind LovValueParser; it stays null until first use.
        /// </summary>
        private static ILOVValueParser _lovValueParser = null;

        private static ILOVValueParser LovValueParser
        {
            get
            {
                // The instance is created on first access and reused on every later call.
                return _lovValueParser ?? (_lovValueParser = new LOVValueParser());
            }
        }

        #region Static method wrappers
        public static IshLovValue ParseFolderContentType(string objectName, string element) 
        {
            return LovValueParser.ParseFolderContentType(objectName, element);
        }

        public static IshLovValue ParseOutputFormat(string objectName, string outputFormat, bool allowEmpty)
        {
            return LovValueParser.ParseOutputFormat(objectName, outputFormat, allowEmpty);
        }

        public static IshLovValue ParseLanguage(string objectName, string language, bool allowEmpty)
        {
            return LovValueParser.ParseLanguage(objectName, language, allowEmpty);
        }

        public static IshLovValues ParseLanguage(string objectName, List<string> language, bool allowEmpty)
        {
            return LovValueParser.ParseLanguage(objectName, language, allowEmpty);
        }

        IshLovValues ILOVValueParser.ParseLanguage(string objectName, List<string> language, bool allowEmpty)
        {
            // List parsing for DLANGUAGE uses ParseLovValues, which builds each item without an
            // isElement argument.
            return ParseLovValues(objectName, GetLOVDefinition("DLANGUAGE"), language, allowEmpty);
        }

        public static IshLovValue ParseResolution(string objectName, string resolution, bool allowEmpty)
        {
            return LovValueParser.ParseResolution(objectName, resolution, allowEmpty);
        }

        IshLovValues ILOVValueParser.ParseResolution(string objectName, List<string> resolution, bool allowEmpty)
        {
            return ParseLovValues(objectName, GetLOVDefinition("DRESOLUTION"), resolution, allowEmpty);
        }

        /// <summary>
        /// Calls ParseLovValues directly instead of going through the instance, with the same
        /// DRESOLUTION lookup as the interface overload.
        /// </summary>
        public static IshLovValues ParseResolution(string objectName, List<string> resolution, bool allowEmpty)
        {
            return ParseLovValues(objectName, GetLOVDefinition("DRESOLUTION"), resolution, allowEmpty);
        }

        public static IshLovValue ParseBaseline(string objectName, string baseline, bool allowEmpty)
        {
            return LovValueParser.ParseBaseline(objectName, baseline, allowEmpty);
        }

        IshLovValue ILOVValueParser.ParseBaseline(string objectName, string baseline, bool allowEmpty)
        {
            // Baselines are matched against the DDOCUMENTRELEASE list.
            return new IshLovValue(objectName, GetLOVDefinition("DDOCUMENTRELEASE"), baseline, allowEmpty);
        }
        public static IshLovValue ParseBaselineCompleteMode(string objectName, string baselineCompleteMode, bool allowEmpty)
        {
            // Built directly, without the shared instance, against DBASELINECOMPLETEMODE.
            return new IshLovValue(objectName, GetLOVDefinition("DBASELINECOMPLETEMODE"), baselineCompleteMode, allowEmpty);
        }

        public static IshLovValue ParseUser(string objectName, string user, bool allowEmpty)
        {
            return new IshLovValue(objectName, GetLOVDefinition("USERNAME"), user, allowEmpty);
        }

        public bool TryParseUser(string objectName, string user, bool isElement, bool allowEmpty, out IshLovValue lovValue)
        {
            // Passes false for allowEmpty whatever the caller gives; the outcome is true with a
            // value, or false with lovValue null when the value is invalid.
            return TryParseLovValue(objectName, "USERNAME", user, isElement, false, out lovValue);
        }

        public static IshLovValue ParseWriteAccess(string objectName, string writeAccess)
        {
            return LovValueParser.ParseWriteAccess(objectName, writeAccess);
        }

        public static IshLovValues ParseWriteAccess(string objectName, List<string> writeAccess)
        {
            // Write-access lists always allow empty input.
            return ParseLovValues(objectName, GetLOVDefinition("DUSERGROUP"), writeAccess, true);
        }

        public static IshLovValues ParseReadAccess(string objectName, List<string> readAccess)
        {
            return LovValueParser.ParseReadAccess(objectName, readAccess);
        }

        IshLovValue ILOVValueParser.GetIshLovValue(string objectName, string lovElement, string value, bool isElement)
        {

            try
            {
                // The lookup goes by LOV id through the shared instance; only
                // InvalidObjectException is caught below, and other errors propagate.
                return ParseLOVValue(objectName, lovElement, value, isElement, false);
            }
            catch (InvalidObjectException)
            {
                // An unknown value becomes a placeholder rather than an error: it is built from
                // the LOV's id, the raw value and "INVALID-" plus the value, so "abc" gives
                // "INVALID-abc". The definition is looked up a second time here.
                return new IshLovValue(new LovValue(
                    new Dalvovia.RalreRa.Configuration.LOVValue(GetLOVDefinition(lovElement).Id, value, "INVALID-" + value, "")));

            }
        }

        public static IshLovValue ParseLOVValue(string objectName, string lovId, string stringLOVValue, bool isElement, bool allowEmpty)
        {
            return LovValueParser.ParseLovValue(objectName, lovId, stringLOVValue, isElement, allowEmpty);
        }

        public static IshLovValue ParseLOVValue(string objectName, LOVDefinition lovDefinition, string stringLOVValue, bool isElement, bool allowEmpty)
        {
            return LovValueParser.ParseLOVValue(objectName, lovDefinition, stringLOVValue, isElement, allowEmpty);
        }

        internal static IshLovValues ParseLOVValueList(string objectName, LOVDefinition lovDefinition, string stringList, bool isElement, bool allowEmpty)
        {
            // The raw text is split by StringParser, which applies allowEmpty before the per-item
            // parsing below.
            UniqueStringList uniqueStringList = StringParser.ParseStringList(objectName, stringList, allowEmpty, true);
            return ParseLOVValueList(objectName, lovDefinition, uniqueStringList, isElement, allowEmpty);
        }

        public static IshLovValues ParseLOVValueList(string objectName, LOVDefinition lovDefinition, UniqueStringList list, bool isElement, bool allowEmpty)
        {
            IshLovValues values = new IshLovValues();
            if (list != null && list.Count > 0)
            {
                foreach (string stringValue in list)
                {
                    // allowEmpty is applied to each item as well as to the list as a whole.
                    var value = ParseLOVValue(objectName, lovDefinition, stringValue, isElement, allowEmpty);
                    // Items that parse to null or empty are skipped, so the result can hold fewer
                    // values than the input.
                    if (value != null && !value.IsEmpty())
                    {
                        values.Add(value);
                    }
                }
            }
            else if (!allowEmpty)
            {
                // Raised only when the list itself is null or has no items.
                throw new RequiredParameterNotFoundException(objectName);
            }

            return values;
        }

        public static IshLovValue ParseTranslationJobType(string objectName, string translationJobType, bool allowEmpty)
        {
            return new IshLovValue(objectName, GetLOVDefinition("DTRANSJOBTYPE"), translationJobType, allowEmpty);
        }

        public static IshLovValues ParseTranslationJobItemStatus(string objectName, List<string> itemStatuses, bool allowEmpty)
        {
            return ParseLovValues(objectName, GetLOVDefinition("DTRANSJOBITEMSTATUS"), itemStatuses, allowEmpty);
        }

        public static IshLovValue ParseEventType(string objectName, string eventType)
        {
            return LovValueParser.ParseEventType(objectName, eventType);
        }
        #endregion

        /// <summary>
        /// No caching: the current configuration is asked on every call.
        /// </summary>
        private static LOVDefinition GetLOVDefinition(string lovId)
        {
            return ProjectConfiguration.Current.GetLOVDefinition(lovId);
        }

        private static IshLovValues ParseLovValues(string objectName, LOVDefinition lovDefinition, List<string> stringList, bool allowEmptyList)
        {
            // Rejecting an empty list is left to StringParser, through allowEmptyList, since there
            // is no explicit count check as in ParseLOVValueList.
            UniqueStringList uniqueStringList = StringParser.ParseStringList(objectName, stringList, allowEmptyList, true);
            IshLovValues values = new IshLovValues();
            foreach (string stringValue in uniqueStringList)
            {
                // allowEmptyList doubles as the per-item allowEmpty flag, and the constructor used
                // takes no isElement argument.
                var value = new IshLovValue(objectName, lovDefinition, stringValue, allowEmptyList);
                if (value != null && !value.IsEmpty())
                {
                    values.Add(value);
                }
            }
            return values;
        }

        #region ILOVValueParser methods
        IshLovValue ILOVValueParser.ParseLovValue(string objectName, string lovId, string stringLovValue, bool isElement, bool allowEmpty)
        {
            // The lovId is resolved to its definition here; all matching rules live in the
            // IshLovValue constructor.
            return new IshLovValue(objectName, GetLOVDefinition(lovId), stringLovValue, isElement, allowEmpty);
        }

        public bool TryParseLovValue(string objectName, string lovId, string stringLovValue, bool isElement, bool allowEmpty, out IshLovValue lovValue)
        {
            try
            {
                // Only InvalidObjectException turns into a false result; any other exception still
                // propagates to the caller.
                lovValue = new IshLovValue(objectName, GetLOVDefinition(lovId), stringLovValue, isElement, allowEmpty);
                return true;
            }
            catch (InvalidObjectException)
            {
                // An out parameter must be assigned on every path, so it is set to null on
                // failure.
                lovValue = null;
                return false;
            }
        }

        IshLovValue ILOVValueParser.ParseWriteAccess(string objectName, string writeAccess)
        {
            // A single write-access value always allows empty input.
            return new IshLovValue(objectName, GetLOVDefinition("DUSERGROUP"), writeAccess, true);
        }

        IshLovValues ILOVValueParser.ParseReadAccess(string objectName, List<string> readAccess)
        {
            return ParseLovValues(objectName, GetLOVDefinition("DUSERGROUP"), readAccess, true);
        }

        IshLovValue ILOVValueParser.ParseFolderContentType(string objectName, string folderType)
        {
            // The folder content type never allows an empty value and is matched against DDOCTYPE.
            return new IshLovValue(objectName, GetLOVDefinition("DDOCTYPE"), folderType, false);
        }


        IshLovValue ILOVValueParser.ParseLanguage(string objectName, string language, bool allowEmpty)
        {

            try
            {
                // Only the missing-value case is translated below; an invalid language propagates
                // unchanged.
                return new IshLovValue(objectName, GetLOVDefinition("DLANGUAGE"), language, allowEmpty);
            }
            catch (RequiredParameterNotFoundException)
            {
                // The new exception carries no objectName.
                throw new LanguageIsMandatoryException();
            }
        }

        IshLovValue ILOVValueParser.ParseOutputFormat(string objectName, string outputFormat, bool allowEmpty)
        {
            return new IshLovValue(objectName, GetLOVDefinition("DOUTPUTFORMATNAME"), outputFormat, allowEmpty);
        }

        IshLovValue ILOVValueParser.ParseResolution(string objectName, string resolution, bool allowEmpty)
        {
            return new IshLovValue(objectName, GetLOVDefinition("DRESOLUTION"), resolution, allowEmpty);
        }

        IshLovValue ILOVValueParser.ParseLOVValue(string objectName, LOVDefinition lovDefinition, string stringLOVValue, bool isElement, bool allowEmpty)
        {
            return new IshLovValue(objectName, lovDefinition, stringLOVValue, isElement, allowEmpty);
        }

        IshLovValue ILOVValueParser.ParseEventType(string objectName, string eventType)
        {
            try
            {
                // Both isElement and allowEmpty are false, so an empty event type is not accepted.
                return new IshLovValue(objectName, GetLOVDefinition("DEVENTTYPE"), eventType, false, false);
            }
            catch (InvalidObjectException)
            {
                // The parameter name is always reported as "eventType", whatever objectName was
                // given.
                throw new InvalidParameterException("eventType", eventType, "Make sure a handler with the eventType is configured in the Background Task Configuration XML.");
            }
        }
        #endregion
    }
}
