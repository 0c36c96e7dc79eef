using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
  /// <summary>
  /// Selects records of the EDT card type, always at the latest version because the level is fixed
  /// in the constructor.
  /// </summary>
  public class EDTSelectorService : SelectorService
  {
    /// <summary>
    /// Read from the current project configuration on every access, so a change in configuration is
    /// picked up by the next filter call.
    /// </summary>
    private static CardTypes CardTypes
    {
      get
      {
        return ProjectConfiguration.Current.GetCardTypes(CardTypeElement.EDT);
      }
    }
    /// <summary>
    /// The level is fixed to None; the null second argument is passed through to the base service
    /// unchanged.
    /// </summary>
    public EDTSelectorService() : base(ISHLevel.None, null)
    {
    }

		/// <summary>
		/// Returns all EDT cards that match a given EDT id
		/// </summary>
		/// <param name="objectFilterResultSet">The result set containing all matching cards.</param>
		/// <param name="id">The id (logical id) of an EDT card.</param>
		public void Filter(out ObjectFilterResultSet objectFilterResultSet, string id)
    {
      // A single logical id is wrapped in a one-element list so the shared id filter can be
      // reused.
      FilterByIds(out objectFilterResultSet, new UniqueStringList(id), CardTypes);
    }

		/// <summary>
		/// Returns the EDT card that matches the given card id.
		/// </summary>
		/// <param name="objectFilterResultSet">The result set containing all properties of the matching EDT.</param>
		/// <param name="cardId">cardId of the EDT that is verified.</param>
		public void Filter(out ObjectFilterResultSet objectFilterResultSet, long cardId)
    {
      // Uses RequestedLevel, which this service sets to None, so only that
      // card is matched.
      FilterByCardIds(out objectFilterResultSet, new UniqueLongList(cardId), RequestedLevel, CardTypes);
    }

		/// <summary>
		/// Returns all EDTs that match the specified ids in the specified filter field.
		/// </summary>
		/// <param name="objectFilterResultSet">The result set containing all EDTs matching the values of <paramref name="filterFieldValue"/>.</param>
		/// <param name="ids">The ids matching the <paramref name="filterFieldValue"/>.</param>
		/// <param name="filterFieldValue">The value to match all EDTs with.</param>
		public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList ids, FilterFieldValue filterFieldValue)
    {
      FilterByIds(out objectFilterResultSet, ids, CardTypes, filterFieldValue);
    }

		/// <summary>
		/// Returns all EDTs that match the specified filter field names and values.
		/// </summary>
		/// <param name="objectFilterResultSet">The result set containing all EDTs matching the specified <paramref name="filterFieldValues"/>.</param>
		/// <param name="filterFieldValues">The filter fields names and values to match all EDTs with.</param>
		public void Filter(out ObjectFilterResultSet objectFilterResultSet, FilterFieldValues filterFieldValues)
    {
      // No id list is given here; only the card type and the field values narrow the result.
      FilterByCardTypes(out objectFilterResultSet, CardTypes, filterFieldValues);
    }
  }
}
