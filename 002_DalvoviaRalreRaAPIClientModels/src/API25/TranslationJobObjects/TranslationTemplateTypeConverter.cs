/*
 * Maps TranslationJobType to and from the short WS, FS and TMS codes used by
 * TranslationJobTemplate's type mapping.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public class TranslationTemplateTypeConverter : ValueConverterBase
    {
        public override bool TryConvert(string value, out object convertedValue)
        {
            // Matching is exact and case-sensitive, so "ws" or "VTRANSJOBTYPEWS" both fail and
            // leave a boxed int 0.
            switch (value)
            {
                case "WS":
                    convertedValue = TranslationJobType.WorldServer;
                    return true;
                case "FS":
                    convertedValue = TranslationJobType.FileSystem;
                    return true;
                case "TMS":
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

            // Integers 1 to 3 match those used by TranslationJobTypeConverter, so 2, for example,
            // gives FS here and VTRANSJOBTYPEFS there. Anything else returns false with an empty
            // string.
            switch ((int)value)
            {
                case 1:
                    convertedValue = "WS";
                    return true;
                case 2:
                    convertedValue = "FS";
                    return true;
                case 3:
                    convertedValue = "TMS";
                    return true;
                default:
                    return false;
            }
        }
    }
}
