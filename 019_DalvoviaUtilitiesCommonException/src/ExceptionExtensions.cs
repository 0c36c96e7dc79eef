/*
 * Returns InvariantMessage for DalvoviaException instances and the ordinary Message for any other
 * exception.
 */
using System;
namespace Dalvovia.Utilities.Common.Exceptions
{
    public static class ExceptionExtensions
    {
        public static string GetInvariantMessage(this Exception exception)
        {
            var tsException = exception as DalvoviaException;
            return (object)tsException == null ? exception.Message : tsException.InvariantMessage;
        }
    }
}
