/*
 * Converts between text and EventDetailLevel by member name, with the same success-flag pattern as
 * the other name-based converters.
 */
using System;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    public class EventDetailLevelConverter: ValueConverterBase
    {
        public override bool TryConvert(string value, out object convertedValue)
        {
            convertedValue = 0;
            // The parse is case-sensitive and also accepts numeric strings; on failure the output
            // is a boxed int 0.
            if (Enum.TryParse(value, out EventDetailLevel enumValue))
            {
                convertedValue = enumValue;
                return true;
            }
            return false;
        }

        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = string.Empty;
            // Null or any other type returns false and leaves the empty string.
            if (value is EventDetailLevel enumValue)
            {
                convertedValue = enumValue.ToString();
                return true;
            }
            return false;
        }
    }
}
