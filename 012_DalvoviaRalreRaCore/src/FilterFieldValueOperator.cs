namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// The supported operators which should be supported by the filter
    /// </summary>
    /// <remarks>When you add something to this method, do NOT FORGET to update property 'SupportedOperators' in 'ExtendedFieldValue.cs' file</remarks>
    public enum FilterFieldValueOperator
    {
        /// <summary>
        /// Each operator added here also has to be added where supported operators are listed, or
        /// filters using it are refused.
        /// </summary>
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
        /// <summary>
        /// Case Insensitive Like
        /// </summary>
        CiLike,
        NotBetween,
        StartWith,
        NotStartWith,
        Under,
        None,
        contains,
        notcontains,
        addtolist
    }
}
