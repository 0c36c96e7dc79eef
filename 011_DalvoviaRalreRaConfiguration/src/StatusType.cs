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
      OutOfDate = 30,

      /// <summary>Ready.</summary>
      Ready = 40,

      /// <summary>Existing.</summary>
      Existing = 50,

      /// <summary>The status type a new object starts with, before its status is known.</summary>
      Initial = 60,

      /// <summary>Draft with a translation in the work area.</summary>
      AssemblyDraft = 70,

      /// <summary>Ready for translation.</summary>
      ForTranslation = 80
   }
}
