namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The event levels; lower numbers are more severe.</summary>
   public enum EventLevel
   {
      /// <summary>An exception was raised.</summary>
      Exception = 10,

      /// <summary>A warning.</summary>
      Warning = 20,

      /// <summary>Configuration and status information.</summary>
      Configuration = 30,

      /// <summary>Informational message.</summary>
      Information = 40,

      /// <summary>Progress message.</summary>
      Progress = 46,

      /// <summary>Request message.</summary>
      Request = 47,

      /// <summary>Summary message.</summary>
      Summary = 48,

      /// <summary>Tracing message, more detail than informational.</summary>
      Verbose = 50,

      /// <summary>Debugging trace.</summary>
      Debug = 60
   }
}
