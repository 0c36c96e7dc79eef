/*
 * Describes a lookup that found no language object, with the object kind, its value and one extra
 * name-value pair. Both constructors store the same long template and four keys. The second also
 * forwards a causing exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Cannot show properties for this object. Please make sure that it has a version and a language created. The {object} {value} does not exist. [{paramname}:"{paramvalue}"]
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class LanguageObjectNotFoundException : DalvoviaException
    {
        public LanguageObjectNotFoundException(string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter) : base(ExceptionConstants.ResourceIds.LanguageObjectNotFound)
        {
            // The object and value tokens sit unquoted in the sentence, while paramvalue is quoted
            // inside the closing bracket.
            BaseDescription = @"Cannot show properties for this object. Please make sure that it has a version and a language created. The {object} {value} does not exist. [{paramname}:""{paramvalue}""]";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
            // The paramname and paramvalue keys form one pair, written in the template as
            // [{paramname}:"{paramvalue}"].
            SetParameter("paramname", paramnameParameter);
            SetParameter("paramvalue", paramvalueParameter);
        }
        /// <summary>
        /// Keep these keys equal to those in the first constructor.
        /// </summary>
        public LanguageObjectNotFoundException(Exception innerException, string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter) : base(ExceptionConstants.ResourceIds.LanguageObjectNotFound, innerException)
        {
            BaseDescription = @"Cannot show properties for this object. Please make sure that it has a version and a language created. The {object} {value} does not exist. [{paramname}:""{paramvalue}""]";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
            SetParameter("paramname", paramnameParameter);
            SetParameter("paramvalue", paramvalueParameter);
        }
    }
}
