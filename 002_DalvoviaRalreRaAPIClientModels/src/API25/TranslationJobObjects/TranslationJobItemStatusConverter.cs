/*
 * Maps translation job item status text to TranslationJobItemStatus and back. TryConvert matches
 * eight exact status strings to enum members. TryConvertBack switches on the enum's integer value
 * 0 to 7 to produce the same strings. Unknown input makes either method return false.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public class TranslationJobItemStatusConverter : ValueConverterBase
    {
        public override bool TryConvert(string value, out object convertedValue)
        {
            switch (value)
            {
                case "VTRANSJOBITEMSTATUSRESOLVED":
                    convertedValue = TranslationJobItemStatus.Resolved;
                    return true;
                
                // The TRANSLATED text maps to TranslationApproved, the one member whose name
                // differs from its string. The round trip holds only if TranslationApproved has
                // integer value 3, the case TryConvertBack uses for this string.
                case "VTRANSJOBITEMSTATUSTRANSLATED":
                    convertedValue = TranslationJobItemStatus.TranslationApproved;
                    return true;

                case "VTRANSJOBITEMSTATUSINTRANSLATION":
                    convertedValue = TranslationJobItemStatus.InTranslation;
                    return true;

                case "VTRANSJOBITEMSTATUSTRANSLATIONINREVIEW":
                    convertedValue = TranslationJobItemStatus.TranslationInReview;
                    return true;

                case "VTRANSJOBITEMSTATUSCANCELLED":
                    convertedValue = TranslationJobItemStatus.Cancelled;
                    return true;

                case "VTRANSJOBITEMSTATUSCANCELLATIONREQUESTED":
                    convertedValue = TranslationJobItemStatus.CancellationRequested;
                    return true;

                case "VTRANSJOBITEMSTATUSSKIPPEDSENDING":
                    convertedValue = TranslationJobItemStatus.SkippedSending;
                    return true;

                case "VTRANSJOBITEMSTATUSSKIPPEDRETRIEVING":
                    convertedValue = TranslationJobItemStatus.SkippedRetrieving;
                    return true;

                // Null, empty or differently cased text returns false and a boxed int 0, not an
                // enum member.
                default:
                    convertedValue = 0;
                    return false;
            }
        }

        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = "";
            // Any enum type passes this check, not only TranslationJobItemStatus; a non-enum value
            // gives false with an empty string.
            if (!value.GetType().IsEnum)
                return false;
            // The cases are listed out of numeric order, but the switch selects by value. For
            // example, 0 gives VTRANSJOBITEMSTATUSRESOLVED, 1 gives
            // VTRANSJOBITEMSTATUSINTRANSLATION, 2 gives VTRANSJOBITEMSTATUSTRANSLATIONINREVIEW and
            // 3 gives VTRANSJOBITEMSTATUSTRANSLATED. Any integer outside 0 to 7 returns false.
            switch ((int)value)
            {
                case 0:
                    convertedValue = "VTRANSJOBITEMSTATUSRESOLVED";
                    return true;

                case 3:
                    convertedValue = "VTRANSJOBITEMSTATUSTRANSLATED";
                    return true;

                case 1:
                    convertedValue = "VTRANSJOBITEMSTATUSINTRANSLATION";
                    return true;
                
                case 2:
                    convertedValue = "VTRANSJOBITEMSTATUSTRANSLATIONINREVIEW";
                    return true;

                case 4:
                    convertedValue = "VTRANSJOBITEMSTATUSCANCELLED";
                    return true;

                case 5:
                    convertedValue = "VTRANSJOBITEMSTATUSCANCELLATIONREQUESTED";
                    return true;

                case 6:
                    convertedValue = "VTRANSJOBITEMSTATUSSKIPPEDSENDING";
                    return true;

                case 7:
                    convertedValue = "VTRANSJOBITEMSTATUSSKIPPEDRETRIEVING";
                    return true;

                default:
                    convertedValue = "";
                    return false;
            }
        }
    }
}
