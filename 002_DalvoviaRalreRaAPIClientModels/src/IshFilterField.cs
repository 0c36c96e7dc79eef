using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels
{
    /// <summary>
    /// Same mapping as IshField for filter documents, adding the operator attribute.
    /// </summary>
    [MappingXPath("/ishfields/ishfield", SchemaType = typeof(IshFieldList))]
    public class IshFilterField : IshField
    {
        /// <summary>
        /// The operator attribute of the ishfield element. Used in filtering descriptions.
        /// </summary>
        [ValueConvertor(typeof(IshOperatorConverter))]
        [MappingXPath("/ishfield", "ishoperator")]
        public IshOperator Operator { get; set; }
    }
}
