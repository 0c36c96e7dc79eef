/*
 * Supplies the date, multi-value and number formatting strings for a repository, setting every
 * property to a fixed default when constructed; callers can overwrite any of them afterwards
 * through the public setters.
 */
using System.Security.Claims;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Core.Identity.Exceptions;
using static Dalvovia.RalreRa.Core.Identity.Authorization;

namespace Dalvovia.RalreRa.Core
{
    public class RepositoryFormatSettings : IRepositoryFormatSettings
    {

        public string DisplayDateTimeExtendedDateFormat { get; set; }
        public string DisplayDateTimeFormat { get; set; }
        public string InputDateTimeFormat { get; set; }
        public string InputShortDateFormat { get; set; }
        public string MultiValueSeparator { get; set; }
        public string NumberDecimalSeparator { get; set; }
        public string NumberGroupSeparator { get; set; }

        /// <summary>
        /// Initializes a RepositoryFormatSettings
        /// </summary>
        public RepositoryFormatSettings()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Display and input date-time use the same compact pattern, so a displayed value can
            // be parsed back with the input format.
            this.DisplayDateTimeFormat = "yyyyMMdd.HHmmss";
            this.DisplayDateTimeExtendedDateFormat = "yyyy-MM-ddTHH:mm:ss.fffffffzzz";
            this.InputDateTimeFormat = "yyyyMMdd.HHmmss";
            this.InputShortDateFormat = "yyyyMMdd";
            this.MultiValueSeparator = "<ishsep>, </ishsep>";
            // When applied, 1234.5 is written as "1.234,5".
            this.NumberDecimalSeparator = ",";
            this.NumberGroupSeparator = ".";
        }
    }
}
