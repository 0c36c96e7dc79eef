namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The status types; the numbers are the stored status codes.</summary>
   public enum StatusType
   {
      /// <summary>Out of date draft.</summary>
      OutOfDateDraft = 5,

      /// <summary>Draft.</summary>
      Draft = 10,

      /// <summary>Release candidate.</summary>
      ReleaseCandidate = 15,

      /// <summary>Released.</summary>
      Released = 20,

      /// <summary>Out of date.</summary>
      OutOfDate = 30
   }
}
