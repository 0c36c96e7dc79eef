/*
 * Reports a search operator that filter fields cannot use, with the rejected operator and the list
 * of allowed ones. Both constructors store the same template and keys. The overload with a cause
 * also forwards it to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Filter fields does not support the search operator {searchoperator}. Use one of the following operators: {operators}
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class InvalidSearchOperatorForFilterFieldException : DalvoviaException
    {
        public InvalidSearchOperatorForFilterFieldException(string searchoperatorParameter, string operatorsParameter) : base(ExceptionConstants.ResourceIds.InvalidSearchOperatorForFilterField)
        {
            // The allowed operators come in as one string, so the caller joins the list
            // beforehand, for example two operators separated by a comma.
            BaseDescription = @"Filter fields does not support the search operator {searchoperator}. Use one of the following operators: {operators}";
            SetParameter("searchoperator", searchoperatorParameter);
            // The keys searchoperator and operators must keep matching the template tokens.
            SetParameter("operators", operatorsParameter);
        }
        public InvalidSearchOperatorForFilterFieldException(Exception innerException, string searchoperatorParameter, string operatorsParameter) : base(ExceptionConstants.ResourceIds.InvalidSearchOperatorForFilterField, innerException)
        {
            BaseDescription = @"Filter fields does not support the search operator {searchoperator}. Use one of the following operators: {operators}";
            SetParameter("searchoperator", searchoperatorParameter);
            SetParameter("operators", operatorsParameter);
        }
    }
}
