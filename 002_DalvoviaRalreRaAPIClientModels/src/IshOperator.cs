/*
 * Comparison operators implicitly numbered 0 to 12; Equal is the default.
 */
namespace Dalvovia.RalreRa.API.ClientModels
{
    public enum IshOperator
    {
        Equal,
        NotEqual,
        In,
        NotIn,
        Like,
        GreaterThan,
        LessThan,
        GreaterThanOrEqual,
        LessThanOrEqual,
        Between,
        Empty,
        NotEmpty,
        CiLike
    }
}
