/*
 * Reports that a folder cannot be deleted while it still holds objects, using the FolderNotEmpty
 * resource id and a fixed description, with or without the causing exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    public class FolderNotEmptyException : DalvoviaException
    {
        public FolderNotEmptyException()
            : base(ExceptionConstants.ResourceIds.FolderNotEmpty)
        {
            BaseDescription = "The folder cannot be deleted because it is not empty. Please remove all objects first.";
        }

        public FolderNotEmptyException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.FolderNotEmpty, innerException)
        {
            BaseDescription = "The folder cannot be deleted because it is not empty. Please remove all objects first.";
        }
    }
}
