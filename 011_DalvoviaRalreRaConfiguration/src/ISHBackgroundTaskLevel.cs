namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The levels of the background tasks.</summary>
   public enum ISHBackgroundTaskLevel
   {
      /// <summary>No level.</summary>
      None,

      /// <summary>The background task level.</summary>
      Task,

      /// <summary>The background task history level.</summary>
      History,

      /// <summary>The latest background task history entry.</summary>
      Latest
   }
}
