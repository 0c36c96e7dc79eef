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
      ForTranslation = 80,

      /// <summary>The same as OutOfDate: an out-of-date released object.</summary>
      OutOfDateReleased = OutOfDate,

      /// <summary>The same as Released.</summary>
      ReleasedStatus = Released,

      /// <summary>The final status, the same as Released.</summary>
      Final = Released,

      /// <summary>A standard (not released) status, the same as Draft.</summary>
      StandardStatus = Draft,

      /// <summary>The default status type of a new status, the same as StandardStatus.</summary>
      Default = Draft
   }
}
