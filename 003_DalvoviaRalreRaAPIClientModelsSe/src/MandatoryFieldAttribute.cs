using System;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    /// <summary>
    /// Mandatory field when value is null
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class MandatoryFieldAttribute : Attribute
    {
        /// <summary>
        /// A null value throws on writing, and a missing element or attribute throws on reading.
        /// </summary>
        public MandatoryFieldAttribute()
        {
        }   
    }
}
