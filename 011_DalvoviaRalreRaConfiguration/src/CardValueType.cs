namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The kind of card a card value points to.</summary>
   public enum CardValueType
   {
      /// <summary>Any other card.</summary>
      Other,

      /// <summary>A logical object card.</summary>
      LogicalObject,

      /// <summary>A user card.</summary>
      User,

      /// <summary>A CardValue card.</summary>
      CardValue,

      /// <summary>A IntellisenseCache card.</summary>
      IntellisenseCache,

      /// <summary>Any card, looked up by its card id.</summary>
      Id,

      /// <summary>Any card, looked up by its value or element.</summary>
      ByValueAndElement,

      /// <summary>Any card, looked up by its card id from a logical relation.</summary>
      CardByLogicalId,

      /// <summary>The current card.</summary>
      Current,

      /// <summary>Any card, looked up for the system.</summary>
      System,

      /// <summary>Language cards.</summary>
      Lng,

      /// <summary>Any card, read for its value.</summary>
      Value
   }
}
