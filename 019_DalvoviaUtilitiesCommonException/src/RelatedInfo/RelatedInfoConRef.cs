/*
 * Wraps one conref identifier as exception related info; the constructor stores it as given, null
 * included.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related ID to a conref</summary>
    public class RelatedInfoConRef : Base.BaseRelatedInfo
    {
        public string Id { get; }

        public RelatedInfoConRef(string id)
        {
            Id = id;
        }
    }
}
