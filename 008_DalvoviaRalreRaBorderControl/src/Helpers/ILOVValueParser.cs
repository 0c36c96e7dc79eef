using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    /// <summary>
    /// Parses list-of-values input, given as an element name or a title, into IshLovValue objects.
    /// </summary>
    public interface ILOVValueParser
    {
        /// <summary>
        /// Returns a IshLov value doing a reverse lookup for value from a non-default lovElement
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="lovElement"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        IshLovValue GetIshLovValue(string objectName, string lovElement, string value, bool isElement);
        /// <summary>
        /// Turns stringLOVValue into valid LOVValue based on lovId to find an LOVDefinition
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="lovId"></param>
        /// <param name="stringLovValue"></param>
        /// <param name="isElement">true if stringLOVValue is/contains en Element otherwise title</param>
        /// <param name="allowEmpty">true if empty values are allowed</param>
        /// <returns></returns>
        IshLovValue ParseLovValue(string objectName, string lovId, string stringLovValue, bool isElement, bool allowEmpty);

        /// <summary>
        /// Turns stringLOVValue into valid LOVValue based on lovDefinition
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="lovDefinition"></param>
        /// <param name="stringLOVValue"></param>
        /// <param name="isElement">true if stringLOVValue is/contains en Element otherwise title</param>
        /// <param name="allowEmpty">true if empty values are allowed</param>
        /// <returns></returns>
        IshLovValue ParseLOVValue(string objectName, LOVDefinition lovDefinition, string stringLOVValue, bool isElement, bool allowEmpty);
        
        /// <summary>
        /// Write access takes a single value while read access takes a list, so read access returns
        /// an IshLovValues collection.
        /// </summary>
        IshLovValue ParseWriteAccess(string objectName, string writeAccess);
        IshLovValues ParseReadAccess(string objectName, List<string> readAccess);
        IshLovValue ParseFolderContentType(string objectName, string folderType);
        /// <summary>
        /// Language and resolution have both single and list overloads; the list forms return
        /// IshLovValues and apply allowEmpty to the input.
        /// </summary>
        IshLovValue ParseLanguage(string objectName, string language, bool allowEmpty);
        IshLovValue ParseResolution(string objectName, string resolution, bool allowEmpty);
        IshLovValue ParseOutputFormat(string objectName, string outputFormat, bool allowEmpty);
        IshLovValues ParseLanguage(string objectName, List<string> language, bool allowEmpty);
        IshLovValues ParseResolution(string objectName, List<string> resolution, bool allowEmpty);
        /// <summary>
        /// Follows the Try pattern: returns false instead of throwing, and lovValue carries the
        /// result when it returns true.
        /// </summary>
        bool TryParseUser(string objectName, string user, bool isElement, bool allowEmpty, out IshLovValue lovValue);

        /// <summary>
        /// Turns non-empty stringLOVValue into LOVValue based on lovId to find an LOVDefinition, doesn't throw exceptions
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="lovId"></param>
        /// <param name="stringLovValue"></param>
        /// <param name="isElement">True if stringLOVValue is/contains an Element otherwise title</param>
        /// <param name="allowEmpty">true if empty values are allowed</param>
        /// <param name="lovValue">The resulting out value, null when exceptions thrown</param>
        /// <returns></returns>
        bool TryParseLovValue(string objectName, string lovId, string stringLovValue, bool isElement, bool allowEmpty, out IshLovValue lovValue);

        /// <summary>
        /// Turns baseline into LOVValue where the Element matches to the InformationModel baseline id (baselineId property name)
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="baseline">The baseline element name</param>
        /// <param name="allowEmpty">true if empty values are allowed</param>
        /// <returns></returns>
        IshLovValue ParseBaseline(string objectName, string baseline, bool allowEmpty);

        /// <summary>
        /// Turns eventType into LOVValue where the Element matches to the InformationModel eventType
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="eventType">The event type element name</param>
        /// <returns></returns>
        IshLovValue ParseEventType(string objectName, string eventType);
    }
}
