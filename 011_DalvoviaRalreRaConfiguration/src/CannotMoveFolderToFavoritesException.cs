using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a folder cannot be moved because it is not allowed to move folders in the supplied favorites folder.
    /// </summary>
    internal class CannotMoveFolderToFavoritesException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CannotMoveFolderToFavoritesException(string favoritesfolderParameter) : base(ExceptionConstants.ResourceIds.CannotMoveFolderToFavorites) {
            // Applies to the favorites folder and every subfolder below it.
            this.BaseDescription = "Moving folders to \"{favoritesfolder}\" folder or one of its subfolders is not possible.";
            base.SetParameter("favoritesfolder", favoritesfolderParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public CannotMoveFolderToFavoritesException(System.Exception innerException, string favoritesfolderParameter) : base(ExceptionConstants.ResourceIds.CannotMoveFolderToFavorites, innerException) {
            // Identical to the first constructor apart from the inner exception.
            this.BaseDescription = "Moving folders to \"{favoritesfolder}\" folder or one of its subfolders is not possible.";
            base.SetParameter("favoritesfolder", favoritesfolderParameter);
        }
    }
}
