/*
 * Wraps one hyperlink identifier as exception related info; the constructor stores it as given,
 * null included.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related ID to a hyperlink</summary>
    public class RelatedInfoHyperlink : Base.BaseRelatedInfo
    {
        public string Id { get; }

        public RelatedInfoHyperlink(string id)
        {
            Id = id;
        }
    }
}
