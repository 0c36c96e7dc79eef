/*
 * Wraps one variable identifier as exception related info; the constructor stores it unchanged,
 * null included.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related ID to a variable</summary>
    public class RelatedInfoVariable : Base.BaseRelatedInfo
    {
        public string Id { get; }

        public RelatedInfoVariable(string id)
        {
            Id = id;
        }
    }
}
