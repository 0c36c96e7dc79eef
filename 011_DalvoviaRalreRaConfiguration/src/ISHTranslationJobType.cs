namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The kind of translation job.</summary>
   public enum ISHTranslationJobType
   {
      /// <summary>Translation through a WorldServer system.</summary>
      WorldServer,

      /// <summary>Translation through a translation management system.</summary>
      Tms,

      /// <summary>Translation through the file system.</summary>
      FileSystem,

      /// <summary>Unknown.</summary>
      Unknown
   }
}
