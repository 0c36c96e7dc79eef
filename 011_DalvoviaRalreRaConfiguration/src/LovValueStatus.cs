namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The state of a list of values value relative to the database.</summary>
   public enum LovValueStatus
   {
      /// <summary>Read from the database, unchanged.</summary>
      Read,

      /// <summary>New, still to be created.</summary>
      Create,

      /// <summary>Changed, still to be updated.</summary>
      Updated,

      /// <summary>Marked for deletion.</summary>
      FlaggedForDeletion,

      /// <summary>Deleted.</summary>
      Deleted,

      /// <summary>In use.</summary>
      USED
   }
}
