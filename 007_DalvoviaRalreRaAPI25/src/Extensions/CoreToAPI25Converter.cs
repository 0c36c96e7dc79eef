using System;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.API25.Extensions
{
    /// <summary>
    /// Maps internal enumerations back to API25 values; the reverse of the matching converter in
    /// API25ToCoreConverter.
    /// </summary>
    internal static class CoreToAPI25Converter
    {
        /// <summary>
        /// Every core value without a case throws the library's NotImplementedException type rather
        /// than the System one used in API25ToCoreConverter; core None has no API25 counterpart.
        /// </summary>
        public static API.Enumerations.API25.BaseFolder ToAPI25(this Core.BaseFolder baseFolder)
        {
            switch (baseFolder)
            {
                case Core.BaseFolder.Data:
                    return API.Enumerations.API25.BaseFolder.Data;
                case Core.BaseFolder.System:
                    return API.Enumerations.API25.BaseFolder.System;
                case Core.BaseFolder.Favorites:
                    return API.Enumerations.API25.BaseFolder.Favorites;
                case Core.BaseFolder.EditorTemplate:
                    return API.Enumerations.API25.BaseFolder.EditorTemplate;
                default:
                    throw new Utilities.Common.Exceptions.NotImplementedException("Unknown BaseFolder");
            }
        }
    }
}
