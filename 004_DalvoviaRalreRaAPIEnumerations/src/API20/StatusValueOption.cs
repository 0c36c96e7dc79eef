namespace Dalvovia.RalreRa.API.Enumerations.API20
{
    /// <summary>
    /// Enumeration that defines whether it's a Status value or element 
    /// </summary>
    /// <remarks>Usually used in creating new Status based on existing Status</remarks>
    public enum StatusValueOption
    {
        /// <summary>
        /// Being zero, this is the value of an unset StatusValueOption.
        /// </summary>
        Value = 0,

        Element = 1
    }
}
