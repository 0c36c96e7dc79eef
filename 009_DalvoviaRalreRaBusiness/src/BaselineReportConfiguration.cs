using System.Collections.Generic;

using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Business {
   /// <summary>
   /// Represents the different configurations for the baseline report.
   /// </summary>
   internal class BaselineReportConfiguration {
      /// <summary>
      /// Each of the three card type maps is keyed by ISH level and filled once by
      /// InitializeCardTypes, so a lookup of a level it never adds throws KeyNotFoundException.
      /// </summary>
      private Dictionary<ISHLevel, CardTypes> _illustrationCardTypes;
      private Dictionary<ISHLevel, CardTypes> _nonIllustrationCardTypes;
      private Dictionary<ISHLevel, CardTypes> _cardTypes;
      private FieldSet _illustrationBaselineReportItemFieldSet;
      private FieldSet _nonIllustrationBaselineReportItemFieldSet;

      /// <summary>
      /// Gets the baseline entry source.
      /// </summary>
      public BaselineEntrySource BaselineEntrySource { get; }

      /// <summary>
      /// Gets a field set for the baseline report useful for illustrations.
      /// </summary>
      public FieldSet IllustrationBaselineReportItemFieldSet {
         get {
            // Both constructors build the field sets already, so this null check only matters if
            // the field is cleared later; it relies on the card type maps existing first.
            if (_illustrationBaselineReportItemFieldSet == null) {
               InitializeFieldSets();
            }
            return _illustrationBaselineReportItemFieldSet;
         }
      }

      /// <summary>
      /// Gets a field set for the baseline report useful for non illustrations.
      /// </summary>
      public FieldSet NonIllustrationBaselineReportItemFieldSet {
         get {
            if (_nonIllustrationBaselineReportItemFieldSet == null) {
               InitializeFieldSets();
            }
            return _nonIllustrationBaselineReportItemFieldSet;
         }
      }

      /// <summary>
      /// Gets the auto complete mode.
      /// </summary>
      public Baseline.AutoCompleteMode AutoCompleteMode { get; }

      /// <summary>
      /// Gets the baseline reference.
      /// </summary>
      public string BaselineReference { get; }

      /// <summary>
      /// Initializes the <see cref="BaselineReportConfiguration"/>.
      /// </summary>
      /// <param name="baselineReference">The baseline reference.</param>
      /// <param name="autoCompleteMode">The auto complete mode.</param>
      public BaselineReportConfiguration(string baselineReference, Baseline.AutoCompleteMode autoCompleteMode) {
         BaselineReference = baselineReference;
         AutoCompleteMode = autoCompleteMode;
         // The entry source follows from the auto complete mode: None maps to ExpandNone, and each
         // ISH mode maps to its matching version source.
         switch (AutoCompleteMode) {
            case (Baseline.AutoCompleteMode.None):
               BaselineEntrySource = BaselineEntrySource.ExpandNone;
               break;
            case (Baseline.AutoCompleteMode.ISHFirstVersion):
               BaselineEntrySource = BaselineEntrySource.ExpandFirstVersion;
               break;
            case (Baseline.AutoCompleteMode.ISHLatestAvailable):
               BaselineEntrySource = BaselineEntrySource.ExpandLatestAvailable;
               break;
            case (Baseline.AutoCompleteMode.ISHLatestReleased):
               BaselineEntrySource = BaselineEntrySource.ExpandLatestReleased;
               break;
            // Any mode value not listed, such as a new enum member or a cast integer, stops
            // construction here instead of leaving the entry source unset.
            default:
               throw new System.NotImplementedException("Unknown AutoCompleteMode: " + AutoCompleteMode.ToString());
         }
         // Card types must be built before field sets, because InitializeFieldSets reads the
         // publication-level illustration and non-illustration card types.
         InitializeCardTypes();
         InitializeFieldSets();
      }

      /// <summary>
      /// Initializes the <see cref="BaselineReportConfiguration"/>.
      /// </summary>
      /// <param name="baselineReference">The baseline reference.</param>
      /// <param name="baselineEntrySource">The baseline entry source.</param>
      /// <param name="autoCompleteMode">The auto complete mode.</param>
      public BaselineReportConfiguration(string baselineReference, BaselineEntrySource baselineEntrySource, Baseline.AutoCompleteMode autoCompleteMode) {
         // This overload takes the entry source as given and does not check that it agrees with
         // the auto complete mode.
         BaselineEntrySource = baselineEntrySource;
         BaselineReference = baselineReference;
         AutoCompleteMode = autoCompleteMode;
         InitializeCardTypes();
         InitializeFieldSets();
      }

      /// <summary>
      /// Gets the card types for a specific ISH level with both illustrations and non illustrations.
      /// </summary>
      /// <param name="ishLevel">The ISHLevel for which to return the card types.</param>
      public CardTypes GetCardTypes(ISHLevel ishLevel) {
         // Throws KeyNotFoundException for any level other than Module, Map or Publication.
         return _cardTypes[ishLevel];
      }

      /// <summary>
      /// Gets the illustration card types for a specific ISH level.
      /// </summary>
      /// <param name="ishLevel">The ISHLevel for which to return the card types.</param>
      public CardTypes GetIllustrationCardTypes(ISHLevel ishLevel) {
         return _illustrationCardTypes[ishLevel];
      }

      /// <summary>
      /// Gets the non illustration card types for a specific ISH level.
      /// </summary>
      /// <param name="ishLevel">The ISHLevel for which to return the card types.</param>
      public CardTypes GetNonIllustrationCardTypes(ISHLevel ishLevel) {
         return _nonIllustrationCardTypes[ishLevel];
      }

      /// <summary>
      /// Builds up the card types for the different ISH levels and predefined types (illustration/non illustration).
      /// </summary>
      private void InitializeCardTypes() {
         _cardTypes = new Dictionary<ISHLevel, CardTypes>();
         _illustrationCardTypes = new Dictionary<ISHLevel, CardTypes>();
         _nonIllustrationCardTypes = new Dictionary<ISHLevel, CardTypes>();
         // Illustrations get a single card type per level, so they are kept apart from the five
         // non-illustration card types of that level.
         AppendCardTypes(ref _illustrationCardTypes, ISHLevel.Logical, new CardTypeElement[] { CardTypeElement.CTIMG });
         AppendCardTypes(ref _illustrationCardTypes, ISHLevel.Version, new CardTypeElement[] { CardTypeElement.CTIMGV });
         AppendCardTypes(ref _illustrationCardTypes, ISHLevel.Language, new CardTypeElement[] { CardTypeElement.CTIMGL });

         AppendCardTypes(ref _nonIllustrationCardTypes, ISHLevel.Logical, new CardTypeElement[] { CardTypeElement.CTREUSEOBJ, CardTypeElement.CTMAP, CardTypeElement.CTMASTER, CardTypeElement.CTLIB, CardTypeElement.CTTEMPLATE });
         AppendCardTypes(ref _nonIllustrationCardTypes, ISHLevel.Version, new CardTypeElement[] { CardTypeElement.CTREUSEOBJV, CardTypeElement.CTMAPV, CardTypeElement.CTMASTERV, CardTypeElement.CTLIBV, CardTypeElement.CTTEMPLATEV });
         AppendCardTypes(ref _nonIllustrationCardTypes, ISHLevel.Language, new CardTypeElement[] { CardTypeElement.CTREUSEOBJL, CardTypeElement.CTMAPL, CardTypeElement.CTMASTERL, CardTypeElement.CTLIBL, CardTypeElement.CTTEMPLATEL });

         // The combined list per level is the illustration card type followed by that level's
         // non-illustration ones, so it must be kept in step with the two separate lists.
         AppendCardTypes(ref _cardTypes, ISHLevel.Logical, new CardTypeElement[] { CardTypeElement.CTIMG, CardTypeElement.CTREUSEOBJ, CardTypeElement.CTMAP, CardTypeElement.CTMASTER, CardTypeElement.CTLIB, CardTypeElement.CTTEMPLATE });
         AppendCardTypes(ref _cardTypes, ISHLevel.Version, new CardTypeElement[] { CardTypeElement.CTIMGV, CardTypeElement.CTREUSEOBJV, CardTypeElement.CTMAPV, CardTypeElement.CTMASTERV, CardTypeElement.CTLIBV, CardTypeElement.CTTEMPLATEV });
         AppendCardTypes(ref _cardTypes, ISHLevel.Language, new CardTypeElement[] { CardTypeElement.CTIMGL, CardTypeElement.CTREUSEOBJL, CardTypeElement.CTMAPL, CardTypeElement.CTMASTERL, CardTypeElement.CTLIBL, CardTypeElement.CTTEMPLATEL });
      }

      /// <summary>
      /// Initializes the card types for a specific ISH level.
      /// </summary>
      /// <param name="cardTypesByISHLevel">The card types by ISHLevel.</param>
      /// <param name="ishLevel">The ISH level.</param>
      /// <param name="cardTypeElements">The card type elements.</param>
      private void AppendCardTypes(ref Dictionary<ISHLevel, CardTypes> cardTypesByISHLevel, ISHLevel ishLevel, CardTypeElement[] cardTypeElements) {
         // Card types are resolved through the current project configuration at construction time,
         // so that configuration must already be loaded.
         var cardTypes = new CardTypes();
         foreach (var cardTypeElement in cardTypeElements) {
            cardTypes.Add(ProjectConfiguration.Current.GetCardType(cardTypeElement));
         }
         // Dictionary.Add throws on a level already present, so each level may be appended only
         // once per map.
         cardTypesByISHLevel.Add(ishLevel, cardTypes);
      }

      /// <summary>
      /// Initializes the field set used in the baseline report.
      /// </summary>
      private void InitializeFieldSets() {
         // Only publication-level card types feed the field sets; the module and map lists are not
         // used for the report fields.
         var illustrationCardTypes = GetIllustrationCardTypes(ISHLevel.Language);
         _illustrationBaselineReportItemFieldSet = new FieldSet();
         // Illustrations get only language and status fields, since the link fields below apply to
         // non-illustration content.
         _illustrationBaselineReportItemFieldSet.Add(illustrationCardTypes, "DOC-LANGUAGE", false);
         _illustrationBaselineReportItemFieldSet.Add(illustrationCardTypes, "FISHSTATUSTYPE", false);
         _illustrationBaselineReportItemFieldSet.Add(illustrationCardTypes, "FSTATUS", false);

         var nonIllustrationCardTypes = GetNonIllustrationCardTypes(ISHLevel.Language);
         _nonIllustrationBaselineReportItemFieldSet = new FieldSet();
         _nonIllustrationBaselineReportItemFieldSet.Add(nonIllustrationCardTypes, "DOC-LANGUAGE", false);
         _nonIllustrationBaselineReportItemFieldSet.Add(nonIllustrationCardTypes, "FISHSTATUSTYPE", false);
         _nonIllustrationBaselineReportItemFieldSet.Add(nonIllustrationCardTypes, "FSTATUS", false);
         // Link, image link and reusable object fields are requested only for non-illustration
         // items.
         _nonIllustrationBaselineReportItemFieldSet.Add(nonIllustrationCardTypes, "FISHLINKS", false);
         _nonIllustrationBaselineReportItemFieldSet.Add(nonIllustrationCardTypes, "FISHIMAGELINKS", false);
         _nonIllustrationBaselineReportItemFieldSet.Add(nonIllustrationCardTypes, "FISHREUSABLEOBJECTS", false);
      }
   }
}
