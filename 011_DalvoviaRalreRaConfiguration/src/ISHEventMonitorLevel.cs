namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The levels of the event monitor.</summary>
   public enum ISHEventMonitorLevel
   {
      /// <summary>The event progress level.</summary>
      Progress,

      /// <summary>The event progress detail level.</summary>
      Detail,

      /// <summary>The event progress data level.</summary>
      Data
   }
}
