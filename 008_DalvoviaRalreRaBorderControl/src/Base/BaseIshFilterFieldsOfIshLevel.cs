using System.Xml.XPath;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.BorderControl.Fields;

namespace Dalvovia.RalreRa.BorderControl.Base
{
    /// <summary>
    /// Abstract base class for IshManagedPropertiesFilter
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class BaseIshFilterFields<T>: BaseIshFilterFields<T, ISHLevel>, IIshFields<T>, IIshFields<T, ISHLevel> where T : IIshField
    {
        /// <summary>
        /// Creates an ish filter fields object by given xml metadata string
        /// </summary>
        /// <param name="ishFields">xml metadata string</param>
        protected BaseIshFilterFields(XPathNavigator ishFields) : base(ishFields)
        {
        }

        /// <summary>
        /// Creates an ish filter fields object by given xml metadata string
        /// </summary>
        /// <param name="xmlIshFields">xml metadata string</param>
        protected BaseIshFilterFields(string xmlIshFields) : base(xmlIshFields)
        {
        }

        /// <summary>
        /// Creates an empty ish filter fields object
        /// </summary>
        protected BaseIshFilterFields()
        {
        }
    }
}
