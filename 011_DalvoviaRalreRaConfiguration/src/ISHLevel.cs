namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The level of an object or card: logical, version, language and the special levels.</summary>
   public enum ISHLevel
   {
      /// <summary>No level.</summary>
      None = 0,

      /// <summary>The logical level.</summary>
      Logical = 1,

      /// <summary>The version level.</summary>
      Version = 2,

      /// <summary>The language level.</summary>
      Language = 3,

      /// <summary>The project level.</summary>
      Project = 4,

      /// <summary>The project assignee level.</summary>
      ProjectAssignee = 5,

      /// <summary>The revision level.</summary>
      Revision = 6,

      /// <summary>The annotation level.</summary>
      Annotation = 7,

      /// <summary>The annotation reply level.</summary>
      Reply = 8,

      /// <summary>The event progress level.</summary>
      EventProgress = 9,

      /// <summary>The event progress detail level.</summary>
      EventProgressDetail = 10,

      /// <summary>The background task level.</summary>
      BackgroundTask = 11,

      /// <summary>The background task history level.</summary>
      BackgroundTaskHistory = 12,

      /// <summary>The web level.</summary>
      Web = 16,

      /// <summary>The level of the content object rows (the asset version, C in the level strings).</summary>
      C = 17,

      /// <summary>All logical levels together (search).</summary>
      LogicalALL = 18,

      /// <summary>The reference level.</summary>
      Reference = 19,

      /// <summary>The application level.</summary>
      Application = 20,

      /// <summary>The manual error level.</summary>
      ManualError = 21,

      /// <summary>The validation level.</summary>
      Validation = 22
   }
}
