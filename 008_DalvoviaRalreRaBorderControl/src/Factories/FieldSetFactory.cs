/*
 * Builds FieldSet objects from lists of requested, general or required-current fields by pairing
 * each field's element with the card type element or elements that match the field's level. The
 * Generate overloads start a new set; the IshFields and IshRequiredCurrentFields overloads then
 * hand the work to AppendToFieldSet, which adds to a set the caller supplies. For requested
 * fields, a level with no card types is skipped. For the other two lists, it throws
 * InvalidCombinationException. The throwOnUnlinkedField flag comes from the caller in two
 * overloads and is fixed in the rest.
 */
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.Factories
{
  public static class FieldSetFactory
  {
    /// <summary>
    /// Card type elements come from the ISHType alone, not from a CardTypes map, so each requested
    /// field is added exactly once, for the single element of its level.
    /// </summary>
    public static FieldSet Generate(IshRequestedFields ishFields, ISHType ishType, bool throwOnUnlinkedField)
    {
      FieldSet fieldSet = new FieldSet();

      // Caches the conversion per level, so three fields at Logical, Logical and Version call
      // ToCardTypeElement twice, not three times.
      var cardTypeElements = new System.Collections.Generic.Dictionary<ISHLevel, CardTypeElement>();
      foreach (IshRequestedField ishRequestedField in ishFields)
      {
        CardTypeElement cardTypeElement;
        if (!cardTypeElements.TryGetValue(ishRequestedField.IshLevel, out cardTypeElement))
        {
          cardTypeElement = RalreRa.Configuration.Enumerations.ToCardTypeElement(ishType, ishRequestedField.IshLevel);
          cardTypeElements.Add(ishRequestedField.IshLevel, cardTypeElement);
        }

        fieldSet.Add(
                      cardTypeElement,
                      ishRequestedField.Element,
                      throwOnUnlinkedField
                     );
      } // foreach
      
      return fieldSet;
    }

    /// <summary>
    /// Levels missing from cardTypes are skipped without error, and a level mapped to several card
    /// types adds the same element once per card type.
    /// </summary>
    public static FieldSet Generate(IshRequestedFields ishFields, CardTypes cardTypes, bool throwOnUnlinkedField)
    {
      FieldSet fieldSet = new FieldSet();

      foreach (IshRequestedField ishRequestedField in ishFields)
      {
        if(cardTypes.ContainsKey(ishRequestedField.IshLevel))
          foreach (CardType cardType in cardTypes[ishRequestedField.IshLevel])
            fieldSet.Add(
                          cardType.CardTypeElement,
                          ishRequestedField.Element,
                          throwOnUnlinkedField
                         );
      } // foreach

      return fieldSet;
    }

    public static FieldSet Generate(IshFields ishFields, CardTypes cardTypes)
    {
      FieldSet fieldSet = new FieldSet();

      AppendToFieldSet(fieldSet, ishFields, cardTypes);
      return fieldSet;
    }

    /// <summary>
    /// The caller owns fieldSet and may have filled it already. If the exception fires partway, the
    /// fields added before it stay in the set, because nothing is rolled back.
    /// </summary>
    public static void AppendToFieldSet(FieldSet fieldSet, IshFields ishFields, CardTypes cardTypes)
    {
      foreach (IshField ishField in ishFields)
      {
        if (cardTypes.ContainsKey(ishField.IshLevel))
        {
          foreach (CardType cardType in cardTypes[ishField.IshLevel])
            fieldSet.Add(
                          cardType.CardTypeElement,
                          ishField.Element,
                          true
                         );
        }
        else
          throw new InvalidCombinationException("field", ishField.Element, "ISHLevel", ishField.IshLevel.ToString());
      } // foreach
    }


    public static FieldSet Generate(IshRequiredCurrentFields ishFields, CardTypes cardTypes)
    {
      FieldSet fieldSet = new FieldSet();

      AppendToFieldSet(fieldSet, ishFields, cardTypes);
      return fieldSet;
    }

    /// <summary>
    /// Same flow as the IshFields overload: each field is added for every card type of its level,
    /// and an unmapped level throws.
    /// </summary>
    public static void AppendToFieldSet(FieldSet fieldSet, IshRequiredCurrentFields ishRequiredCurrentFields, CardTypes cardTypes)
    {
      foreach (IshRequiredCurrentField ishRequiredCurrentField in ishRequiredCurrentFields)
      {
        if (cardTypes.ContainsKey(ishRequiredCurrentField.IshLevel))
        {
          foreach (CardType cardType in cardTypes[ishRequiredCurrentField.IshLevel])
            fieldSet.Add(
                           cardType.CardTypeElement,
                           ishRequiredCurrentField.Element,
                           true // this fieldset is an output fieldset so if an unlinked field is found then the data-format should be wrong
                        );
        }
        else
          throw new InvalidCombinationException("field", ishRequiredCurrentField.Element, "ISHLevel", ishRequiredCurrentField.IshLevel.ToString());
      } // foreach
    }

    /// <summary>
    /// Behaves like Generate(IshRequestedFields, CardTypes, false), except that it appends to the
    /// caller's set instead of creating one.
    /// </summary>
    public static void AppendToFieldSet(FieldSet fieldSet, IshRequestedFields ishFields, CardTypes cardTypes)
    {
      foreach (IshRequestedField ishRequestedField in ishFields)
      {
        if (cardTypes.ContainsKey(ishRequestedField.IshLevel))
        {
          foreach (CardType cardType in cardTypes[ishRequestedField.IshLevel])
            fieldSet.Add(
                          cardType.CardTypeElement,
                          ishRequestedField.Element,
                          false // this fieldset is commonly used for input filter, so we wish to be resilient for unlinked fields
                        );
        }
      } // foreach
    }
  }
}
