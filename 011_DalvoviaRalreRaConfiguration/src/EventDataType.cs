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

      /// <summary>Html.</summary>
      Html = 4,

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

      /// <summary>The log file of a transformation.</summary>
      Transformation_LogFile = 32,

      /// <summary>The result file of a transformation.</summary>
      Transformation_ResultFile = 33,

      /// <summary>The response object of a work queue.</summary>
      WorkQueueResponseObject = 50,

      /// <summary>The input of a scheduler task.</summary>
      SchedulerTaskInput = 60,

      /// <summary>The output of a scheduler task.</summary>
      SchedulerTaskOutput = 61,

      /// <summary>Other data.</summary>
      Other = 99
   }
}
