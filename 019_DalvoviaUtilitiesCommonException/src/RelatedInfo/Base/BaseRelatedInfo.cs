namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base
{
    /// <summary>Any kind of related info attached to an exception</summary>
    public abstract class BaseRelatedInfo
    {
        /// <summary>
        /// Being abstract with a protected constructor, this type can only be created through
        /// derived types.
        /// </summary>
        protected BaseRelatedInfo() { }
    }
}
