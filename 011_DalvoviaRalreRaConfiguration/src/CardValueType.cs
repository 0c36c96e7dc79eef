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

      /// <summary>A IntellisenseCache card.</summary>
      IntellisenseCache
   }
}
