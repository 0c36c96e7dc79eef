/*
 * Maps translation job types between VTRANSJOBTYPE strings and TranslationJobType values.
 * TranslationTemplateTypeConverter handles the same enum in its short WS, FS and TMS form.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public class TranslationJobTypeConverter : ValueConverterBase
    {
        public override bool TryConvert(string value, out object convertedValue)
        {
            // Matching is exact and ordinal; null or any other text returns false with a boxed int
            // 0.
            switch (value)
            {
                case "VTRANSJOBTYPEWS":
                    convertedValue = TranslationJobType.WorldServer;
                    return true;
                case "VTRANSJOBTYPEFS":
                    convertedValue = TranslationJobType.FileSystem;
                    return true;
                case "VTRANSJOBTYPETMS":
                    convertedValue = TranslationJobType.TMS;
                    return true;
                default:
                    convertedValue = 0;
                    return false;
            }
        }

        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = "";
            if (!value.GetType().IsEnum)
            {
                return false;
            }

            // Only integers 1 to 3 have strings, and 0 or anything else returns false with the
            // empty string set above. The value must be non-null and an int-backed enum for the
            // unboxing to succeed.
            switch ((int)value)
            {
                case 1:
                    convertedValue = "VTRANSJOBTYPEWS";
                    return true;
                case 2:
                    convertedValue = "VTRANSJOBTYPEFS";
                    return true;
                case 3:
                    convertedValue = "VTRANSJOBTYPETMS";
                    return true;
                default:
                    return false;
            }
        }
    }
}
