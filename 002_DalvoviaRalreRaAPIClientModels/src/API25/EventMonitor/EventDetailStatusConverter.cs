/*
 * Converts between event detail status text and EventDetailStatus for the serializer. TryConvert
 * parses a string into the enum. TryConvertBack writes the enum's name back out. Both report
 * failure through their bool result and leave a default output instead of throwing.
 */
using System;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    public class EventDetailStatusConverter : ValueConverterBase
    {
        public override bool TryConvert(string value, out object convertedValue)
        {
            // On failure the output is a boxed int 0, not a boxed enum value.
            convertedValue = (int)default(EventDetailStatus);
            // Parsing is case-sensitive and also accepts numeric text, so "Failed" and "2" both
            // give Failed.
            if (Enum.TryParse<EventDetailStatus>(value, out var eventDetailStatus))
            {
                convertedValue = eventDetailStatus;
                return true;
            }
            return false;
        }

        public override bool TryConvertBack(object value, out string convertedValue)
        {
            convertedValue = string.Empty;
            // Any other type, including a plain int, yields an empty string and false.
            if (value is EventDetailStatus)
            {
                convertedValue = ((EventDetailStatus)value).ToString();
                return true;
            }
            return false;
        }
    }
}
