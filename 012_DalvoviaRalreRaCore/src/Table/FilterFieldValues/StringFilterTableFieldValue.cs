/*
 * Holds a filter on a string column and limits which operators it may use. The column, value list
 * and operator go unchanged to the base class. The override accepts seven operators and throws for
 * any other, naming the lower-cased operator, the column, the table and the column type.
 */
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Table.FilterFieldValues
{
    /// <summary>
    /// Using FilterValues and IshOperator for a WHERE name String 'IN|LIKE|NOT IN' ('Value'|%IT%)
    /// </summary>
    public class StringFilterTableFieldValue : FilterTableFieldValue
    {
        /// <summary>
        /// Construction is left entirely to the base class, and this type adds no state.
        /// </summary>
        public StringFilterTableFieldValue(ColumnDefinition columnDefinition, UniqueStringList filterValues, FilterFieldValueOperator ishOperator) : base(columnDefinition, filterValues, ishOperator)
        { }

        /// <inheritdoc/>
        protected override void ValidateOperatorCombination()
        {
            switch (IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                case FilterFieldValueOperator.Like:
                case FilterFieldValueOperator.Empty:
                case FilterFieldValueOperator.NotEmpty:
                    // Each accepted operator falls through to this break, so validation returns
                    // with no effect.
                    break;
                default:
                    // Every operator not listed above ends here, with an empty string passed as
                    // the third argument.
                    throw new InvalidOperatorForColumnTypeException(IshOperator.ToString().ToLower(), ColumnDefinition.Name, string.Empty, TableDefinition.Name, ColumnDefinition.Type.ToString());
            }
        }
    }
}
