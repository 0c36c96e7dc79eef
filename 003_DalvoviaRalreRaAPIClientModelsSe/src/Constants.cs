using System;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    public class Constants
    {
        public Constants()
        {

        }

        /// <summary>
        /// Used both to write and to parse dates, so changing it breaks reading documents written
        /// earlier.
        /// </summary>
        public static readonly string InputDateTimeFormat = @"d/M/yyyy HH:mm:ss"; //CS DateTime.Now.ToString("S") ==> MetadataSchema: <xs:element minOccurs="0" name="FISHLEASEDON" type="xs:dateTime" /> ==> GUI e.LeasedOn.ToString("d")
    }
}
