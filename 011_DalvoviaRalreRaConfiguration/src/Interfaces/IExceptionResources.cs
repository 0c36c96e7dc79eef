using System.Collections.Generic;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    /// <summary>
    /// In the current Dependency Injection (DI) pattern it's not advised to 
    /// communicate exceptions via a globally accessible static class, hence 
    /// the interface,  so they can be injected 
    /// <remarks>
    /// Thread Safety
    /// Any public static (Shared in Visual Basic) members of this type are 
    /// thread safe. Any instance members are not guaranteed to be thread safe. 
    /// <see cref="https://msdn.microsoft.com/en-us/library/system.resources.resourceset.getstring(v=vs.110).aspx"/>
    /// </remarks>
    /// See Exception setup instructions here: <para/>
    /// .... add a new resourcefile in format ***_SSSSS.resource where *** is the company prefix and SSSSS the language-culture code<para/>
    /// .... add a seperator file ******ExceptionBase.cs per company which inherites from CompanyExceptionBase to prefill Companyprefix
    /// </summary>
    public interface IExceptionResources
    {
        /// <summary>
        /// Retrieve exception messages from embedded .Net resources.  Consult project level documentation for generic implementation details and consult company level documentation for overriden messages.
        /// </summary>
        /// <param name="language">System.String containing language-culture (e.g. "US_en").</param>
        /// <param name="dalvoviaException">Dalvovia based exception with keys that start with Message and SubMessage1-5 .</param>
        /// <returns>Error text - specific to resource file.</returns>
        string GetMessage(string language, DalvoviaException dalvoviaException);
        /// <summary>
        /// Based on passed resourceFilePrefix ('isAuthor' is the default) it finds all the resources based on that and provides language codes based on the resource names after the prefix
        /// </summary>
        /// <param name="resourceFilePrefix">'isAuthor' is a default value, can be replaced with project specific name to find the existance languages resource</param>
        /// <returns></returns>
        List<string> GetSupportedLanguages(string resourceFilePrefix = "isAuthor");

        /// <summary>
        /// Get the resource or Json file
        /// </summary>
        /// <param name="resourceFilePrefix"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        string GetResourceFile(string language, string resourceFilePrefix = "isAuthor");
    }
}
