/*
 * Describes the error raised when a folder with a given content type may not be created inside a
 * favorites folder or beneath it. Each constructor passes its fixed resource id to
 * ConfigurationException, sets a message template with three placeholders, and then stores one
 * string per placeholder by name. The second constructor does the same but also hands the causing
 * exception to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a content folder cannot be created because it is not allowed to create content folders.
    /// </summary>
    internal class CannotCreateContentFolderInFavoritesException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CannotCreateContentFolderInFavoritesException(string foldernameParameter, string foldertypeParameter, string favoritesfolderParameter) : base(ExceptionConstants.ResourceIds.CannotCreateContentFolderInFavorites) {
            // The names in braces are the keys given to SetParameter below, so a placeholder
            // renamed here must be renamed there as well.
            this.BaseDescription = "The folder \"{foldername}\" with content type \"{foldertype}\" cannot be created in folder \"{favoritesfolder}\" or one of its subfolders.";
            base.SetParameter("foldername", foldernameParameter);
            base.SetParameter("foldertype", foldertypeParameter);
            base.SetParameter("favoritesfolder", favoritesfolderParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public CannotCreateContentFolderInFavoritesException(System.Exception innerException, string foldernameParameter, string foldertypeParameter, string favoritesfolderParameter) : base(ExceptionConstants.ResourceIds.CannotCreateContentFolderInFavorites, innerException) {
            // Same text as the first constructor, so the two are edited together.
            this.BaseDescription = "The folder \"{foldername}\" with content type \"{foldertype}\" cannot be created in folder \"{favoritesfolder}\" or one of its subfolders.";
            base.SetParameter("foldername", foldernameParameter);
            base.SetParameter("foldertype", foldertypeParameter);
            base.SetParameter("favoritesfolder", favoritesfolderParameter);
        }
    }
}
