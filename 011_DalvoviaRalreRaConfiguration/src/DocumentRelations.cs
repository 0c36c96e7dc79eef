namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>Which relation fields lead from a document to its revisions.</summary>
   public enum DocumentRelations
   {
      /// <summary>Only the ED field.</summary>
      None,

      /// <summary>Only the FISHREVISIONS field.</summary>
      FishRevisions,

      /// <summary>Both the ED and the FISHREVISIONS field.</summary>
      Ed_FishRevisions
   }
}
