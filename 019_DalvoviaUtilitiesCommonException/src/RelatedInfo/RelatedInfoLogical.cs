/*
 * Records a logical identifier and ISH type as exception related info, both set once by the
 * constructor and read-only afterwards.
 */
namespace Dalvovia.Utilities.Common.Exceptions.RelatedInfo
{
    /// <summary>Related info about logical card</summary>
    public class RelatedInfoLogical : Base.BaseRelatedInfo
    {
        public string LogicalId { get; }
        public string IshType { get; }

        public RelatedInfoLogical(string logicalId, string ishType)
        {
            LogicalId = logicalId;
            IshType = ishType;
        }
    }
}
