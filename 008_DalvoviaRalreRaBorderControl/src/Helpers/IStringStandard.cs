using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.Helpers {
    /// <summary>
    /// String centric standard Kernel for your Information model
    /// </summary>
    public interface IStringStandard {

        /// <summary>
        /// Checks a list of content object ids; the two flags carry the same meaning as in
        /// ConformLogicalId.
        /// </summary>
        UniqueStringList ConformContentObjectId(string objectName, UniqueStringList stringList, bool checkMaxLength, bool allowReusableObject);

        /// <summary>
        /// Checks the string on standards being: not empty (or allowed empty), true if no whitespace, true if no forbidden characters (don't | \ / : * ? &lt; &gt; ")
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="stringValue">String to be checked</param>
        /// <param name="allowEmpty">Allow empty strings</param>
        /// <returns></returns>
        string ConformElementName(string objectName, string stringValue, bool allowEmpty);
        /// <summary>
        /// List form of ConformElementName, with no allowEmpty flag, so empty entries are not opted
        /// in here.
        /// </summary>
        UniqueStringList ConformElementName(string objectName, UniqueStringList stringList);

        /// <summary>
        /// Checks the string on standards being: not empty (or allowed empty), true if no whitespace
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="stringValue">String to be checked</param>
        /// <param name="checkMaxLength">Flag to turn on/off the check on maximum length</param>
        /// <param name="allowReusableObject">Flag to indicate a reusable string</param>
        /// <param name="allowEmpty">Allow empty strings</param>
        /// <returns></returns>
        string ConformLogicalId(string objectName, string stringValue, bool checkMaxLength, bool allowReusableObject, bool allowEmpty);
        /// <summary>
        /// The lovId is passed so a label can be checked in the context of its list of values.
        /// </summary>
        string ConformLovValueLabel(string objectName, string lovId, string label, bool allowEmpty);
        /// <summary>
        /// Has no allowEmpty flag, so a status label is checked without an opt-in for empty values.
        /// </summary>
        string ConformStatusLabel(string objectName, string label);
    }
}
