using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.Helpers {
    /// <summary>
    /// Parses card references given as a string or as card ids into CardValue objects.
    /// </summary>
    public interface ICardValueParser {
        /// <summary>
        /// Turns stringCardValue into valid CardValue based on possibleMembers by doing a GetCardId where needed and validation
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="stringCardValue"></param>
        /// <param name="possibleMembers"></param>
        /// <param name="isElement">true if stringLOVValue is/contains en Element otherwise title</param>
        /// <param name="allowEmpty">true if empty values are allowed</param>
        /// <returns></returns>
        CardValue ParseCardValue(string objectName, string stringCardValue, FieldPossibleMembers possibleMembers, bool isElement, bool allowEmpty);

        /// <summary>
        /// Turns cardId into CardValue which if form valid
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="cardId">Referring CardId</param>
        /// <returns>CardValue</returns>
        CardValue ParseCardValue(string objectName, long cardId);

        /// <summary>
        /// Turns cardIds into CardValues which if form valid, all of them share the same clusterName and cluster label
        /// </summary>
        /// <param name="objectName">Optional name to be added to exceptions</param>
        /// <param name="cardIds">List of CardIds</param>
        /// <returns>CardValue</returns>
        CardValues ParseCardValues(string objectName, UniqueLongList cardIds);
    }
}
