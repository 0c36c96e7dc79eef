namespace Dalvovia.Utilities.Common {
   /// <summary>
   /// Several converters depend on these values: ToNumericVersion splits on the separator,
   /// ToRootword and GetHostName truncate to the lengths, and ToStream sizes its writer buffer.
   /// </summary>
   public class Constants {
      //NOTE - PLEASE MAKE SURE THIS IS IN SYNC WITH Contentmanager.JavaScriptHelperMethods.ParseISO8601 (special to avoid 3rd party js library)
      //PLEASE DON'T USE THIS CONSTANT EXTERNALLY, it's here for constructing and parsing because of the .NET/.Net Core difference on zzz; zz; z timezone formatting
      public const string UTCDateTimeFormat = "yyyy-MM-ddTHH:mm:ssZ";
      //NOTE - This is only the DITAIXR format brought into line with the ISO 8601 style, this style is required as it's more supported by the .Net/Net Core framework (zzz, z and zz parsing between the 2 platforms is a pain in the ***
      //PLEASE DON'T USE THIS CONSTANT EXTERNALLY, it's here for constructing and parsing because of the .NET/.Net Core difference on zzz; zz; z timezone formatting
      internal const string UTCDateTimeFormat2 = "yyyy-MM-ddTHH.mm.ssZ";
      public const string RalreRaSTSID = "C3FACC0C-6AD6-4668-AEDC-D846CA63DDA3";
      /// <summary>
      /// ToNumericVersion returns -1 for any string containing this character, e.g. "2.1".
      /// </summary>
      public const char VersionNumberSeparator = '.';

      /// <summary>
      /// ToRootword keeps only this many uppercased characters, e.g. a 300-character value keeps
      /// its first 255.
      /// </summary>
      public const int MaximumRootwordLength = 255;

      /// Default buffer size for a 'Stream'
      public const int DefaultBufferSize = 8192;
      /// <summary>
      /// GetHostName cuts longer DNS host names to this length.
      /// </summary>
      public const byte MaximumHostNameLength = 50;
   }
}
