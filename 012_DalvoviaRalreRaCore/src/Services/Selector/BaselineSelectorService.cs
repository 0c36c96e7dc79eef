using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Table.Depositor;
using Dalvovia.Utilities.Common;
using SelectorService = Dalvovia.RalreRa.Core.Services.Selector.SelectorService;

namespace Dalvovia.RalreRa.Core.Services.Selector {
   /// <summary>
   /// Defines the API for selecting, retrieving and validating baseline information.
   /// </summary>
   public class BaselineSelectorService : SelectorService {
      #region private static CardTypes CardTypes
      /// <summary>
      /// This is read from the current project configuration on every access and not cached, so
      /// configuration changes take effect on the next call.
      /// </summary>
      private static CardTypes CardTypes {
         get { return ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTBASELINE); }
      }
      #endregion

      #region public BaselineSelectorService()
      /// <summary>
      /// Initializes a new instance of the <see cref="BaselineSelectorService"/> class.
      /// </summary>
      public BaselineSelectorService()
         : base(ISHLevel.None) {
      }
      #endregion

      #region public void Filter()
      /// <summary>
      /// Filter baseline objects based on the requested identifier.
      /// </summary>
      /// <param name="objectFilterResultSet">List of <see cref="ObjectFilterResult"/> objects that contains attributes returned from the database.</param>
      /// <param name="id">Baseline Id.</param>
      public void Filter(out ObjectFilterResultSet objectFilterResultSet, string id) {
         // The single id is wrapped in a UniqueStringList so it goes through the same path as the
         // multiple-id overload.
         FilterByIds(out objectFilterResultSet, new UniqueStringList(id), CardTypes);
      }
      #endregion
      #region public void Filter()
      /// <summary>
      /// Filter baseline objects based on the requested identifier list and FilterFieldValue. <see cref="FilterFieldValue"/> can be used for the filtering of baseline names and custom metadata of type text.
      /// </summary>
      /// <param name="objectFilterResultSet">List of <see cref="ObjectFilterResult"/> objects that contains attributes returned from the database.</param>
      /// <param name="ids">List of Baseline Ids.</param>
      /// <param name="filterFieldValue"><see cref="FilterFieldValue"/> can be used for the filtering of baseline names and custom metadata of type text.</param>
      public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList ids, FilterFieldValue filterFieldValue) {
         // Results are limited to the given ids and further narrowed by the field filter.
         FilterByIds(out objectFilterResultSet, ids, CardTypes, filterFieldValue);
      }
      #endregion

      #region public void Filter()
      /// <summary>
      /// Filter baseline objects based on just the <see cref="FilterFieldValues"/>.  <see cref="FilterFieldValues"/> can be used for the filtering of baseline names and custom metadata of type text.
      /// </summary>
      /// <param name="objectFilterResultSet">List of <see cref="ObjectFilterResult"/> objects that contains attributes returned from the database.</param>
      /// <param name="filterFieldValues"><see cref="FilterFieldValues"/> can be used for the filtering of baseline names and custom metadata of type text.</param>
      public void Filter(out ObjectFilterResultSet objectFilterResultSet, FilterFieldValues filterFieldValues) {
         // With no ids given, the filter runs across all baseline card types, so the result size
         // depends only on the field filters.
         FilterByCardTypes(out objectFilterResultSet, CardTypes, filterFieldValues);
      }
      #endregion
   }
}
