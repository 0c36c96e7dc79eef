/*
 * Builds a favorites folder with a fixed name and the reference folder type from the DDOCTYPE list
 * of values. Construction throws unless a System.Transactions transaction is already active.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.FolderObjects
{
  /// <summary>
  /// Private dedicated favorites folder
  /// </summary>
  public class FavoritesFolder : Folder
  {
    private const string FavoritesFolderName = "My Favorites";

    /// <summary>
    /// Constructing favorites folder from scratch with hardcoded folder name and container
    /// </summary>
    public FavoritesFolder()
      : base(FavoritesFolderName)
    {
      // Transaction.Current is only set inside an ambient scope, so callers must open a
      // TransactionScope before constructing this folder.
      if (System.Transactions.Transaction.Current == null)
      {
        throw new System.NotImplementedException("Creating a Favorites folder for an user is only implemented when a transaction was already started!");
      }
      else
      {
        // The folder type is looked up by the DDOCTYPE definition id plus the VDOCTYPEREFERENCE
        // value.
        LOVValue documentReferenceFolderType = new Core.Management.LOVValueManagement(null).GetLOVValue(ProjectConfiguration.Current.GetLOVDefinition("DDOCTYPE").Id, "VDOCTYPEREFERENCE", true);
        Init(null, null, new LOVValues(), documentReferenceFolderType);
      }
    }
  }
}
