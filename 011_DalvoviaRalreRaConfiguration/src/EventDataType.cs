namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The kind of data attached to an event detail; the numbers are the stored codes.</summary>
   public enum EventDataType
   {
      /// <summary>No data.</summary>
      None = 0,

      /// <summary>A string.</summary>
      String = 1,

      /// <summary>A list.</summary>
      List = 2,

      /// <summary>Xml.</summary>
      Xml = 3,

      /// <summary>Data sent with the event.</summary>
      SendEventData = 10,

      /// <summary>A log object.</summary>
      LogObject = 20,

      /// <summary>A status report.</summary>
      StatusReport = 21,

      /// <summary>Command output.</summary>
      CommandOutput = 30,

      /// <summary>A DITA-OT log file.</summary>
      DITAOTLogFile = 31,

      /// <summary>Other data.</summary>
      Other = 99
   }
}
