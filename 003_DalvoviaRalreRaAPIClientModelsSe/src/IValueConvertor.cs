/*
 * Turns a mapped XML string into a property value and back, in throwing and non-throwing forms.
 */
using System;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    public interface IValueConvertor
    {
        object Convert(string value);

        bool TryConvert(string value, out object convertedValue);

        string ConvertBack(object value);

        bool TryConvertBack(object value, out string convertedValue);
    }
}
