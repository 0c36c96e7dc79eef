/*
 * Wraps one link identifier as exception related info, stored by the constructor as given.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related ID to a link</summary>
    public class RelatedInfoLink : Base.BaseRelatedInfo
    {
        public string Id { get; }

        public RelatedInfoLink(string id)
        {
            Id = id;
        }
    }
}
