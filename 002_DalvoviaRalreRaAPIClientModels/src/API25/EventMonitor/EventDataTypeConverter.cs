/*
 * Converts between text and EventDataType values by enum member name. Enum.TryParse handles
 * parsing and ToString handles the reverse, and both methods report success through their return
 * value.
 */
using System;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    public class EventDataTypeConverter: ValueConverterBase
    {
        public override bool TryConvert(string value, out object convertedValue)
        {
            convertedValue = 0;
            // Enum.TryParse is case-sensitive here. It also accepts a numeric string, even one
            // that no member defines; a failed parse leaves a boxed int 0 as output.
            if (Enum.TryParse(value, out EventDataType enumValue))
            {
                convertedValue = enumValue;
                return true;
            }
            return false;
        }

        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = string.Empty;
            if (value is EventDataType enumValue)
            {
                convertedValue = enumValue.ToString();
                return true;
            }
            return false;
        }
    }
}
