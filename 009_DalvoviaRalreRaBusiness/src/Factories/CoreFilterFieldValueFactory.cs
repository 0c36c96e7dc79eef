/*
 * Builds filter field values for queries and for event and background-task tables. The
 * single-field helpers each turn one input into one filter on a fixed field and level. That input
 * is a version, branch number, status, language, resolution, card or activity setting. They return
 * null when there is nothing to filter on, so callers can skip that criterion.
 * GetStartingFilterValues reads the version and branch filters back out of an existing collection.
 * The IshFilterFields overload converts a whole list and stores every entry under a numeric key
 * built from field type, level, operator and position.
 */
using System.Globalization;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.BackgroundTask;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business.Factories
{
    internal static class CoreFilterFieldValueFactory
    {
        /// <summary>
        /// Filters on FISHBRANCHNR at the logical level using the branch part of the version
        /// number. A null or empty version yields null rather than a filter.
        /// </summary>
        public static StringFilterFieldValue GenerateBranchNumberFilterFieldValue(IshVersion ishVersion)
        {
            if (ishVersion != null && ishVersion.IsEmpty() == false)
            {
                return (StringFilterFieldValue)FilterFieldValueFactory.Generate("FISHBRANCHNR", ISHLevel.Logical, ishVersion.VersionNumber.BranchNumber);
            }

            return null;
        }

        /// <summary>
        /// Delegates to the string overload with the version's text form. A null or empty
        /// IshVersion stops here and returns null.
        /// </summary>
        public static StringFilterFieldValue GenerateVersionFilterFieldValue(IshVersion ishVersion)
        {
            if (ishVersion != null && ishVersion.IsEmpty() == false)
            {
                return GenerateVersionFilterFieldValue(ishVersion.ToString());
            }

            return null;
        }

        public static StringFilterFieldValue GenerateVersionFilterFieldValue(string version)
        {
            // Only an exactly empty string returns null. Any other value is handed to the factory
            // as the VERSION filter at the logical level.
            if (string.Empty != version)
            {
                return (StringFilterFieldValue)FilterFieldValueFactory.Generate("VERSION", ISHLevel.Logical, version);
            }

            return null;
        }

        /// <summary>
        /// Maps a StatusFilter to a FISHSTATUSTYPE filter at the language level, with the numeric
        /// status ids written as invariant-culture strings. NoStatusFilter means no criterion and
        /// returns null, and any value not listed throws NotImplementedException.
        /// IshFilterFieldFactory.ToIshFilterField holds the same case mapping for IshFilterField.
        /// </summary>
        public static NumberFilterFieldValue GenerateStatusFilterFieldValue(StatusFilter statusFilter)
        {
            FilterFieldValueOperator ishOperator;
            UniqueStringList values = new UniqueStringList();
            switch (statusFilter) {
                // Between uses the first value as the lower bound and the second as the upper, so
                // Draft must be added before Released.
                case StatusFilter.DraftOrLatestReleasedVersions:
                    ishOperator = FilterFieldValueOperator.Between;
                    values.Add(((int)StatusType.Draft).ToString(CultureInfo.InvariantCulture));
                    values.Add(((int)StatusType.Released).ToString(CultureInfo.InvariantCulture));
                    break;
                // A single Released id compared with Equal.
                case StatusFilter.LatestReleasedVersions:
                    ishOperator = FilterFieldValueOperator.Equal;
                    values.Add(((int)StatusType.Released).ToString(CultureInfo.InvariantCulture));
                    break;
                // GreaterThanOrEqual on the Released id also matches any status whose number is
                // above it.
                case StatusFilter.AllReleasedVersions:
                    ishOperator = FilterFieldValueOperator.GreaterThanOrEqual;
                    values.Add(((int)StatusType.Released).ToString(CultureInfo.InvariantCulture));
                    break;
                case StatusFilter.NoStatusFilter:
                    return null;
                default:
                    throw new NotImplementedException($"Unknown statusFilter '{statusFilter.ToString()}'.");
            }

            // Status is filtered at the language level, unlike the logical-level version and
            // branch filters above.
            return (NumberFilterFieldValue)FilterFieldValueFactory.Generate("FISHSTATUSTYPE", ISHLevel.Language, values, ishOperator);
        }
        
        /// <summary>
        /// Language and resolution come in collection and single-value forms. Collections produce
        /// an In filter over all their values, and single values produce an Equal filter. A null or
        /// empty input yields null.
        /// </summary>
        public static LOVFilterFieldValue GenerateLanguageFilterFieldValue(IshLovValues language)
        {
            if (language != null && language.Count > 0)
            {
                return (LOVFilterFieldValue)FilterFieldValueFactory.Generate("DOC-LANGUAGE", ISHLevel.Language, language.LovValues, FilterFieldValueOperator.In);
            }

            return null;
        }
        /// <summary>
        /// Same as the IshLovValues overload, but the LOVValues collection is passed to the factory
        /// directly instead of through LovValues.
        /// </summary>
        public static LOVFilterFieldValue GenerateLanguageFilterFieldValue(LOVValues language)
        {
            if (language != null && language.Count > 0)
            {
                return (LOVFilterFieldValue)FilterFieldValueFactory.Generate("DOC-LANGUAGE", ISHLevel.Language, language, FilterFieldValueOperator.In);
            }

            return null;
        }
        /// <summary>
        /// FRESOLUTION filter at the language level, built like the language collection filter.
        /// </summary>
        public static LOVFilterFieldValue GenerateResolutionFilterFieldValue(IshLovValues resolution)
        {
            if (resolution != null && resolution.Count > 0)
            {
                return (LOVFilterFieldValue)FilterFieldValueFactory.Generate("FRESOLUTION", ISHLevel.Language, resolution.LovValues, FilterFieldValueOperator.In);
            }

            return null;
        }

        /// <summary>
        /// Single-value form: Equal on DOC-LANGUAGE with the one LOV value.
        /// </summary>
        public static LOVFilterFieldValue GenerateLanguageFilterFieldValue(IshLovValue language)
        {
            if (language != null && language.IsEmpty() == false)
            {
                return (LOVFilterFieldValue)FilterFieldValueFactory.Generate("DOC-LANGUAGE", ISHLevel.Language, language.LovValue, FilterFieldValueOperator.Equal);
            }

            return null;
        }
        /// <summary>
        /// Single-value FRESOLUTION filter with Equal.
        /// </summary>
        public static LOVFilterFieldValue GenerateResolutionFilterFieldValue(IshLovValue resolution)
        {
            if (resolution != null && resolution.IsEmpty() == false)
            {
                return (LOVFilterFieldValue)FilterFieldValueFactory.Generate("FRESOLUTION", ISHLevel.Language, resolution.LovValue, FilterFieldValueOperator.Equal);
            }

            return null;
        }

        /// <summary>
        /// Field element and level come from the caller. A null card gives null instead of a
        /// filter.
        /// </summary>
        public static FilterFieldValue GenerateCardFilter(string fieldElement, ISHLevel ishLevel, CardValue card)
        {
            if (card != null)
            {
                return FilterFieldValueFactory.Generate(fieldElement, ishLevel, card, FilterFieldValueOperator.Equal);
            }

            return null;
        }

        /// <summary>
        /// Converts the level cards into card values through a CardValueManagement created for
        /// CardValueType.Other, then filters with In over all of them. This overload has no null or
        /// empty check of its own, so such input goes straight to GetCardValues and Generate.
        /// </summary>
        public static FilterFieldValue GenerateCardFilter(string fieldElement, ISHLevel ishLevel, LevelCards cards)
        {
            CardValues cardValues = CardValueManagement.Create(CardValueType.Other).GetCardValues(cards);
            return FilterFieldValueFactory.Generate(fieldElement, ishLevel, cardValues, FilterFieldValueOperator.In);
        }
        /// <summary>
        /// Resolves a logical id to its card value through a CardValueManagement chosen by the
        /// possible members, then filters with Equal. An empty id returns null before any lookup.
        /// </summary>
        public static FilterFieldValue GenerateCardFilter(string fieldElement, ISHLevel ishLevel, string logicalId, FieldPossibleMembers possibleMembers)
        {
            if (logicalId == string.Empty)
            {
                return null;
            }

            CardValue cv = CardValueManagement.Create(possibleMembers).GetCardValue(logicalId, possibleMembers, true);
            return FilterFieldValueFactory.Generate(fieldElement, ishLevel, cv, FilterFieldValueOperator.Equal);
        }

        /// <summary>
        /// With ActivityFilter.None no new filter is made. Instead it returns the first entry in
        /// filterFieldValues whose field element equals activeFieldElement, or null if none
        /// matches, so an activity criterion already in the caller's filters is reused. Any other
        /// setting builds an Equal filter against a value from the BOOLEAN list of values.
        /// </summary>
        public static FilterFieldValue GenerateActivityFilterFieldValue(ActivityFilter activityFilter, ISHLevel ishLevel, FilterFieldValues filterFieldValues, string activeFieldElement = "FISHOBJECTACTIVE")
        {
            if (activityFilter == ActivityFilter.None)
            {
                foreach (FilterFieldValue filterFieldValue in filterFieldValues)
                {
                    if (filterFieldValue.FieldDefinition.Element == activeFieldElement)
                    {
                        return filterFieldValue;
                    }
                }

                return null;
            }
            else
            {
                LOVValue lovValue;
                LOVValueManagement lovValueManagement = new LOVValueManagement();
                // Only Active selects TRUE; every other non-None value selects FALSE.
                if (activityFilter == ActivityFilter.Active)
                {
                    // The BOOLEAN LOV definition is looked up in the current project configuration
                    // on each call.
                    lovValue = lovValueManagement.GetLOVValue(ProjectConfiguration.Current.GetLOVDefinition("BOOLEAN").Id, "TRUE", true);
                }
                else
                {
                    lovValue = lovValueManagement.GetLOVValue(ProjectConfiguration.Current.GetLOVDefinition("BOOLEAN").Id, "FALSE", true);
                }

                return FilterFieldValueFactory.Generate(activeFieldElement, ishLevel, lovValue, FilterFieldValueOperator.Equal);
            }
        }

        /// <summary>
        /// Picks the first VERSION filter and the first FISHBRANCHNR filter whose operator is Equal
        /// or In. Later matches, and entries with other operators such as Like or Between, are
        /// ignored. Both outputs start as null and stay null when nothing qualifies. The casts
        /// assume those elements are held as StringFilterFieldValue.
        /// </summary>
        public static void GetStartingFilterValues(FilterFieldValues metadataFilterFieldValues, out StringFilterFieldValue version, out StringFilterFieldValue branchNumber)
        {
            version = null;
            branchNumber = null;
            foreach (FilterFieldValue filterFieldValue in metadataFilterFieldValues)
            {
                switch(filterFieldValue.FieldDefinition.Element)
                {
                    case "VERSION":
                        // The null test keeps the first match when several VERSION filters
                        // qualify.
                        if ((filterFieldValue.IshOperator == FilterFieldValueOperator.Equal || filterFieldValue.IshOperator == FilterFieldValueOperator.In) && version == null)
                        {
                            version = (StringFilterFieldValue)filterFieldValue;
                        }
                        break;
                    case "FISHBRANCHNR":
                        if ((filterFieldValue.IshOperator == FilterFieldValueOperator.Equal || filterFieldValue.IshOperator == FilterFieldValueOperator.In) && branchNumber == null)
                        {
                             branchNumber = (StringFilterFieldValue)filterFieldValue;
                        }
                        break;
                }
            }
        }
        #region GenerateFilterFieldValues(ishFilterFields)
        /// <summary>
        /// Converts each IshFilterField in input order and stores it under the key from
        /// GenerateFilterFieldValue. The sequence starts at 1 and grows by one per field, which
        /// keeps keys apart while it stays within the four digits reserved for it.
        /// </summary>
        public static FilterFieldValues GenerateFilterFieldValues(IshFilterFields ishFilterFields)
        {
            FilterFieldValues filterFieldValues = new FilterFieldValues();
            long sequence = 0;
            foreach (IshFilterField ishFilterField in ishFilterFields)
            {
                sequence++;
                long key;
                FilterFieldValue filterFieldValue;
                GenerateFilterFieldValue(ishFilterField,sequence, out key, out filterFieldValue);
                try
                {
                    // Any exception from Add is replaced by a SystemFailureException with a fixed
                    // message, and the original exception is not attached to it.
                    filterFieldValues.Add(key, filterFieldValue);
                }
                catch
                {
                    throw new SystemFailureException("The combination of field, level and operator must be unique");
                }
            }

            return filterFieldValues;
        }

        /// <summary>
        /// Event filter fields become table filter values one to one, in input order, with no key
        /// and no duplicate check.
        /// </summary>
        public static FilterTableFieldValues GenerateFilterFieldValues(IshEventFilterFields ishFields)
        {
            FilterTableFieldValues filterTableFieldValues = new FilterTableFieldValues();
            foreach (IshEventFilterField ishFilterField in ishFields)
            {
                FilterTableFieldValue filterTableFieldValue =
                    TableFieldValueFactory.GenerateFilterTableFieldValue(
                        ishFilterField.ColumnDefinition,
                        ishFilterField.FilterValues, ishFilterField.IshOperator);

                filterTableFieldValues.Add(filterTableFieldValue);
            }

            return filterTableFieldValues;
        }

        /// <summary>
        /// Same one-to-one conversion as the event overload, for background-task filter fields.
        /// </summary>
        public static FilterTableFieldValues GenerateFilterFieldValues(IshBackgroundTaskFilterFields ishFields)
        {
            FilterTableFieldValues filterTableFieldValues = new FilterTableFieldValues();
            foreach (IshBackgroundTaskFilterField ishFilterField in ishFields)
            {
                FilterTableFieldValue filterTableFieldValue =
                    TableFieldValueFactory.GenerateFilterTableFieldValue(
                        ishFilterField.ColumnDefinition,
                        ishFilterField.FilterValues, ishFilterField.IshOperator);

                filterTableFieldValues.Add(filterTableFieldValue);
            }

            return filterTableFieldValues;
        }

        /// <summary>
        /// Key layout, from the right: four digits of sequence, then two digits of operator code,
        /// then a number from field type and level. Example: a Text field with Equal at the
        /// language level and sequence 3 gives type factor 3, then 3*40+1 = 121, then 121*100+1 =
        /// 12101, then 12101*10000+3 = 121010003. The same field at the logical level gives 60,
        /// 6001 and 60010003. The filter itself does not depend on the key.
        /// </summary>
        private static void GenerateFilterFieldValue(IshFilterField ishFilterField, long sequence, out long key, out FilterFieldValue filterFieldValue)
        {
            // build a unique key: field type and level, then the operator factor, then the sequence
            long fieldTypeFactor = ConvertToFieldTypeFactor(ishFilterField.FieldDefinition.Type, ishFilterField.IshOperator);
            long squashedNumber;
            // For the same type factor, Language gives the highest number, Reference and Logical
            // the middle one, and any other level the lowest, since factor*10-1 < factor*20 <
            // factor*40+1 for any factor of 1 or more.
            switch (ishFilterField.IshLevel)
            {
                case ISHLevel.Language:
                    squashedNumber = fieldTypeFactor * 40 + 1;
                    break;
                case ISHLevel.Reference:
                case ISHLevel.Logical:
                    squashedNumber = fieldTypeFactor * 20;
                    break;
                default:
                    squashedNumber = fieldTypeFactor * 10 - 1; // order it earlier 
                    break;
            }

            // The operator code is at most 15, so it fits in the two digits freed by multiplying
            // by 100.
            squashedNumber = squashedNumber * 100 +
                             ConvertToFilterFieldValueOperatorFactor(ishFilterField
                                 .IshOperator);
            key = (squashedNumber * 10000 + sequence);
            filterFieldValue = FilterFieldValueFactory.Generate(ishFilterField.FieldDefinition, ishFilterField.IshLevel, ishFilterField.FilterValues, ishFilterField.IshOperator, ishFilterField.IshValueType);
        }

        /// <summary>
        /// Ranks the field type. Like and CiLike on Number, Text or LongText fields get large
        /// factors (30 and 40), while the other operators on those types get 2 or 3. LOV is lowest
        /// at 1, and any unlisted type gets 50. The operator only changes the result for those
        /// three types.
        /// </summary>
        private static long ConvertToFieldTypeFactor(FieldType fieldType, FilterFieldValueOperator filterFieldValueOperator)
        {
            long factor;
            switch (fieldType)
            {
                case FieldType.LOV:
                    factor = 1;
                    break;
                case FieldType.Number:
                    if (filterFieldValueOperator == FilterFieldValueOperator.Like || filterFieldValueOperator == FilterFieldValueOperator.CiLike)
                    {
                        factor = 30;
                    }
                    else
                    {
                        factor = 2;
                    }
                    break;
                case FieldType.Text:
                case FieldType.LongText:
                    if (filterFieldValueOperator == FilterFieldValueOperator.Like || filterFieldValueOperator == FilterFieldValueOperator.CiLike)
                    {
                        factor = 40;
                    }
                    else
                    {
                        factor = 3;
                    }
                    break;
                case FieldType.Date:
                    factor = 4;
                    break;
                case FieldType.Card:
                    factor = 20;
                    break;
                default:
                    factor = 50;
                    break;
            }

            return factor;
        }

        /// <summary>
        /// Gives each operator a fixed code from 1 to 12, with Like and CiLike sharing 12 and any
        /// other operator getting 15. This code fills the key's operator digits.
        /// </summary>
        private static long ConvertToFilterFieldValueOperatorFactor(FilterFieldValueOperator filterFieldValueOperator)
        {
            switch (filterFieldValueOperator)
            {
                case FilterFieldValueOperator.Equal:
                    return 1;
                case FilterFieldValueOperator.In:
                    return 2;
                case FilterFieldValueOperator.NotEqual:
                    return 3;
                case FilterFieldValueOperator.NotIn:
                    return 4;
                case FilterFieldValueOperator.GreaterThan:
                    return 5;
                case FilterFieldValueOperator.LessThan:
                    return 6;
                case FilterFieldValueOperator.GreaterThanOrEqual:
                    return 7;
                case FilterFieldValueOperator.LessThanOrEqual:
                    return 8;
                case FilterFieldValueOperator.Between:
                    return 9;
                case FilterFieldValueOperator.Empty:
                    return 10;
                case FilterFieldValueOperator.NotEmpty:
                    return 11;
                case FilterFieldValueOperator.Like:
                case FilterFieldValueOperator.CiLike:
                    return 12;
                default:
                    return 15;
            }
        }
        #endregion
    }
}
