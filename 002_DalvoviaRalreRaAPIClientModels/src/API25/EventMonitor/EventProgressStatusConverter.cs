/*
 * Converts between event progress status text and EventProgressStatus for the serializer.
 * TryConvert parses a string into the enum. TryConvertBack writes the enum's name back out. Both
 * report failure through their bool result rather than by throwing.
 */
using System;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    public class EventProgressStatusConverter : ValueConverterBase
    {
        public override bool TryConvert(string value, out object convertedValue)
        {
            // On failure the output is a boxed int 0 (Busy's number), not a boxed enum value.
            convertedValue = (int)default(EventProgressStatus);
            // Case-sensitive match on names; numeric text such as "4" parses to Calculate.
            if (Enum.TryParse<EventProgressStatus>(value, out var eventProgressStatus))
            {
                convertedValue = eventProgressStatus;
                return true;
            }
            return false;
        }

        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = string.Empty;
            // Only a boxed EventProgressStatus converts; anything else returns false with an empty
            // string.
            if (value is EventProgressStatus)
            {
                convertedValue = ((EventProgressStatus)value).ToString();
                return true;
            }
            return false;
        }
    }
}
