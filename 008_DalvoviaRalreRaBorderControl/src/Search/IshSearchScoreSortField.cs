/*
 * Sort field for the configured search score field: always numeric, single-valued and allowed only
 * without a level.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    public class IshSearchScoreSortField : IshSearchSortField
    {
        public IshSearchScoreSortField(string fieldElement, string ishLevel, string ishSortOrder)
            : base(fieldElement, FieldType.Number, ishLevel, false, ishSortOrder)
        {
            // The name check runs after the base constructor, so an invalid level or sort order is
            // reported before a wrong field name.
            if (fieldElement != ProjectConfiguration.Current.SearchSetup.SearchFieldScore)
            {
                throw new SystemFailureException(
                    "The field '" + fieldElement + "' differs from the expected field '" +
                    ProjectConfiguration.Current.SearchSetup.SearchFieldScore + "'.");
            }
        }

        /// <summary>
        /// Uses the configured score field name and level None, so both checks pass by
        /// construction.
        /// </summary>
        public IshSearchScoreSortField(string ishSortOrder)
            : base(ProjectConfiguration.Current.SearchSetup.SearchFieldScore, FieldType.Number, ISHLevel.None.ToString(),
                false, ishSortOrder)
        {
        }

        /// <summary>
        /// Called from the base constructor; it replaces the base rule, which rejects None, with
        /// one that accepts only None.
        /// </summary>
        protected override void CheckISHLevel()
        {
            // should be no level on score sort
            if (IshLevel != ISHLevel.None)
                throw new InvalidParameterException("level", IshLevel.ToString(),
                    "The level must be 'none' for field '" +
                    ProjectConfiguration.Current.SearchSetup.SearchFieldScore + "'.");
        }
    }
}
