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
      USED,

      /// <summary>The same as Create.</summary>
      New = Create,

      /// <summary>The same as Updated.</summary>
      Modified = Updated,

      /// <summary>The same as Create.</summary>
      NEW = Create,

      /// <summary>The same as Read: nothing to do.</summary>
      NONE = Read,

      /// <summary>The same as Updated.</summary>
      UPDATED = Updated,

      /// <summary>The same as FlaggedForDeletion.</summary>
      TOBEDELETED = FlaggedForDeletion
   }
}
