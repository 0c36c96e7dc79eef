/*
 * Turns filter values into lists of id strings for LOV-backed fields and user fields. The
 * ishValueType string picks the reading: "element" resolves values as elements, "id" takes them as
 * ids unchanged, and any other value, null included, resolves them with isElement false. Resolved
 * values are turned back into strings via IshConverter.ToString of each Id.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    public static class FilterValueParser
    {
        public static UniqueStringList InitializeLovFilterValues(string lovId, UniqueStringList values, string element,
            string ishValueType)
        {
            switch (ishValueType)
            {
                case "element":
                    // isElement true makes the LOV lookup match the values as elements.
                    return InitializeLovFilterValues(lovId, values, element, true);
                case "id":
                    // Returns the caller's own list instance, not a copy, so later changes to
                    // either affect both.
                    return values;
                default:
                    return InitializeLovFilterValues(lovId, values, element, false);
            }
        }

        /// <summary>
        /// Unlike the LOV variant, this always returns a new list, even for "id".
        /// </summary>
        public static UniqueStringList InitializeUserFilterValues(UniqueStringList values, string element,
            string ishValueType)
        {
            UniqueStringList returnList = new UniqueStringList();
            switch (ishValueType)
            {
                case "element":
                    {
                        var cardValues =
                            CardValueParser.ParseCardValueList(element, values, new FieldPossibleMembers(CardTypeElement.USER), true, false, true);
                        foreach (CardValue cardValue in cardValues)
                        {
                            returnList.Add(IshConverter.ToString(cardValue.Id));
                        }
                    }
                    break;
                case "id":
                    // Ids are copied without being checked against any card.
                    foreach (string value in values)
                    {
                        returnList.Add(value);
                    }
                    break;
                default:
                    {
                        var cardValues =
                            CardValueParser.ParseCardValueList(element, values, new FieldPossibleMembers(CardTypeElement.USER), false, false, true);
                        foreach (CardValue cardValue in cardValues)
                        {
                            returnList.Add(IshConverter.ToString(cardValue.Id));
                        }
                    }
                    break;
            }
            return returnList;
        }

        private static UniqueStringList InitializeLovFilterValues(string lovId, UniqueStringList values, string element, bool isElement)
        {
            UniqueStringList returnList = new UniqueStringList();
            // The LOV definition is read from the current project configuration on each call.
            LOVDefinition lovDefinition = ProjectConfiguration.Current.GetLOVDefinition(lovId);

            // allowEmpty false makes an empty list throw, and items that resolve to null or empty
            // values are dropped by ParseLOVValueList.
            var lovValueList = LOVValueParser.ParseLOVValueList(element, lovDefinition, values, isElement, false);
            foreach (IshLovValue lovValue in lovValueList)
            {
                returnList.Add(IshConverter.ToString(lovValue.Id));
            }
            return returnList;
        }

    }
}
