namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The status of an event detail.</summary>
   public enum DetailStatus
   {
      /// <summary>Success.</summary>
      Success = 0,

      /// <summary>Warning.</summary>
      Warning,

      /// <summary>Failed.</summary>
      Failed,

      /// <summary>Error.</summary>
      Error = 4,

      /// <summary>Information only.</summary>
      Information = 5
   }
}
