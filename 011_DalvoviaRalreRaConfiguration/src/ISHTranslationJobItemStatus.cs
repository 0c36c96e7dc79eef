namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The status of a translation job item.</summary>
   public enum ISHTranslationJobItemStatus
   {
      /// <summary>Resolved.</summary>
      Resolved,

      /// <summary>In translation.</summary>
      InTranslation,

      /// <summary>Translation in review.</summary>
      TranslationInReview,

      /// <summary>Translation approved.</summary>
      TranslationApproved,

      /// <summary>Cancellation requested.</summary>
      CancellationRequested,

      /// <summary>Cancelled.</summary>
      Cancelled,

      /// <summary>Skipped while sending.</summary>
      SkippedSending,

      /// <summary>Skipped while retrieving.</summary>
      SkippedRetrieving,

      /// <summary>Unknown.</summary>
      Unknown
   }
}
