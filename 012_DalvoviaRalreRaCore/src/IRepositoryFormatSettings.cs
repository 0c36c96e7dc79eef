/*
 * Read-write formats and separators for displaying and entering dates, multi-values and numbers.
 * Constants holds Default-prefixed values of the same kinds, such as DefaultDateTimeFormat.
 */
namespace Dalvovia.RalreRa.Core
{
    public interface IRepositoryFormatSettings
    {
        string DisplayDateTimeExtendedDateFormat { get; set; }
        string DisplayDateTimeFormat { get; set; }
        string InputDateTimeFormat { get; set; }
        string InputShortDateFormat { get; set; }
        string MultiValueSeparator { get; set; }
        string NumberDecimalSeparator { get; set; }
        string NumberGroupSeparator { get; set; }
    }
}
