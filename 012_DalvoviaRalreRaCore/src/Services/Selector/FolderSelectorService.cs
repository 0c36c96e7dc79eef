using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    /// <summary>
    /// Retrieves the folder(s)
    /// </summary>
    public class FolderSelectorService : SelectorService
    {
        /// <summary>Constructor</summary>
        public FolderSelectorService() : base(ISHLevel.None, null)
        {
        }

        /// <summary>Get the parent folder Ids of the given folder.</summary>
        /// <param name="filterResultSet">Result</param>
        /// <param name="logicalCard">The folder object for which to find the parent folders.</param>
        public void GetParentFolder(out CardRelationFilterResultSet filterResultSet, LogicalCard logicalCard)
        {
            // Searches the "FDOCUMENTS" field for the folder's card value, so parent folders are
            // found through the field that lists their contents.
            GetParentFolder(out filterResultSet, "FDOCUMENTS", logicalCard.CardValue);
        }

        /// <summary>Get the parent folder Ids of the given folder.</summary>
        /// <param name="filterResultSet">Result</param>
        /// <param name="fieldElement">The field element to search the field value in.</param>
        /// <param name="cardValue">The field value to find within the logical id field.</param>
        public void GetParentFolder(out CardRelationFilterResultSet filterResultSet, string fieldElement, CardValue cardValue)
        {
            // The cast throws if the factory does not return a CardFilterFieldValue for this field
            // element.
            CardFilterFieldValue logicalIdFilterFieldValue = (CardFilterFieldValue)Core.Factories.FilterFieldValueFactory.Generate(fieldElement, ISHLevel.None, cardValue, FilterFieldValueOperator.Equal);
            GetParentFolder(out filterResultSet, logicalIdFilterFieldValue);
        }

        /// <summary>Get the parent folder Ids of the given folder.</summary>
        /// <param name="filterResultSet">The cards found.</param>
        /// <param name="filterFieldValue">The field value to find within the logical id field.</param>
        public void GetParentFolder(out CardRelationFilterResultSet filterResultSet, CardFilterFieldValue filterFieldValue)
        {
            GetParents(out filterResultSet, filterFieldValue);
        }

        /// <summary>Get the parent folder Ids of the given folder.</summary>
        /// <param name="filterResultSet">The cards found.</param>
        /// <param name="filterFieldValue">The field value to find within the logical id field.</param>
        public void GetParents(out CardRelationFilterResultSet filterResultSet, CardFilterFieldValue filterFieldValue)
        {
            // Set to null first so the finally block can log safely if GetParents throws.
            filterResultSet = null;
            TimerToken filterTimer = LogService.TimerBegin(string.Empty);
            try
            {
                LogService.DebugVariables(
                    new[] { "requestedLevel", "filterFieldValue" },
                    new object[] { RequestedLevel, filterFieldValue }
                );
                filterResultSet = FilterResultSetGenerator.GetParents(filterFieldValue);
            }
            finally
            {
                // This runs even on failure; the record count is logged only when a result was
                // produced.
                LogService.TimerEnd(filterTimer, filterResultSet == null ? string.Empty : string.Format("FilterResultSet contains {0} records", filterResultSet.Count));
            }
        }
    }
}
