namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The status of an event progress.</summary>
   public enum ProgressStatus
   {
      /// <summary>Busy.</summary>
      Busy = 0,

      /// <summary>Success.</summary>
      Success,

      /// <summary>Warning.</summary>
      Warning,

      /// <summary>Failed.</summary>
      Failed,

      /// <summary>Calculate.</summary>
      Calculate,

      /// <summary>Finished with errors.</summary>
      Error = 7
   }
}
