/*
 * Maps the container type text of a translation job container to TranslationJobContainerType and
 * back. TryConvert matches six exact, case-sensitive strings to enum members. TryConvertBack
 * switches on the enum's integer value 1 to 6 to produce the same strings. Both return false with
 * a neutral out value for anything else.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public class TranslationJobContainerTypeConverter : ValueConverterBase
    {
        public override bool TryConvert(string value, out object convertedValue)
        {
            switch (value)
            {
                case "ISHModule":
                    convertedValue = TranslationJobContainerType.Module;
                    return true;

                case "ISHPublication":
                    convertedValue = TranslationJobContainerType.Publication;
                    return true;

                case "ISHMasterDoc":
                    convertedValue = TranslationJobContainerType.Master;
                    return true;

                case "ISHLibrary":
                    convertedValue = TranslationJobContainerType.Library;
                    return true;

                case "ISHTemplate":
                    convertedValue = TranslationJobContainerType.Template;
                    return true;

                case "ISHIllustration":
                    convertedValue = TranslationJobContainerType.Illustration;
                    return true;
                // Any other string returns false and a boxed int 0 rather than an enum member.
                // This includes null, empty text or a differently cased name such as ishmodule.
                default:
                    convertedValue = 0;
                    return false;
            }
        }

        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = "";
            // Only checks that the value is some enum, not this enum type, so any enum whose
            // integer value is 1 to 6 yields a string.
            if (!value.GetType().IsEnum)
                return false;
            // Matching is by number, so renumbering TranslationJobContainerType changes the
            // output: a value whose integer is 2 becomes ISHPublication, and 0 falls to the
            // default branch.
            switch ((int)value)
            {
                case 1:
                    convertedValue = "ISHModule";
                    return true;
                case 2:
                    convertedValue = "ISHPublication";
                    return true;
                case 3:
                    convertedValue = "ISHMasterDoc";
                    return true;
                case 4:
                    convertedValue = "ISHLibrary";
                    return true;
                case 5:
                    convertedValue = "ISHTemplate";
                    return true;
                case 6:
                    convertedValue = "ISHIllustration";
                    return true;

                default:
                    convertedValue = "";
                    return false;
            }
        }
    }
}
