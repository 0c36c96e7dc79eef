namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The object types that can be put in a translation job.</summary>
   public enum ISHTranslationJobContainerType
   {
      /// <summary>Module.</summary>
      ISHModule,

      /// <summary>Master document.</summary>
      ISHMasterDoc,

      /// <summary>Library.</summary>
      ISHLibrary,

      /// <summary>Template.</summary>
      ISHTemplate,

      /// <summary>Illustration.</summary>
      ISHIllustration,

      /// <summary>Publication.</summary>
      ISHPublication,

      /// <summary>Unknown.</summary>
      Unknown
   }
}
