/*
 * Holds the details of an XML parse failure as exception related info; line and position are kept
 * as strings, exactly as passed.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related information about the content being XML parsed</summary>
    public class RelatedInfoXmlParseError : Base.BaseRelatedInfo
    {
        public string Reason { get; }
        public string ErrorCode { get; }
        public string Line { get; }
        public string LinePos { get; }
        public string SrcText { get; }

        /// <summary>
        /// Parameters run reason, line, linePos, errorCode, srcText, unlike the property order.
        /// </summary>
        public RelatedInfoXmlParseError(string reason, string line, string linePos, string errorCode, string srcText)
        {
            Reason = reason;
            Line = line;
            LinePos = linePos;
            ErrorCode = errorCode;
            SrcText = srcText;
        }
    }
}
