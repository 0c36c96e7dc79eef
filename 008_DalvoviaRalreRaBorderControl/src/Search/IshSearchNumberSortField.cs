/*
 * Defines a sort key on a number field and accepts it only when the field definition is indexable
 * and of Number type; the level and sort order are passed as strings to the base class unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    public class IshSearchNumberSortField : IshSearchSortField
    {
        public RalreRa.Configuration.Interfaces.IFieldDefinition FieldDefinition { get; }

        public IshSearchNumberSortField(RalreRa.Configuration.Interfaces.IFieldDefinition fieldDefinition, string ishLevel, string ishSortOrder)
            : base(fieldDefinition.Element, fieldDefinition.Type, ishLevel, fieldDefinition.IsMultiValue(), ishSortOrder)
        {
            FieldDefinition = fieldDefinition;
            // Indexability is checked first, so a non-indexable field of the wrong type throws
            // ActionProtectedFieldException rather than SystemFailureException.
            CheckIsIndexable();
            CheckIsNumber();
        }

        protected void CheckIsIndexable()
        {
            if (!FieldDefinition.Indexable)
                throw new ActionProtectedFieldException(FieldDefinition.Element, "Search", $"Sort field {FieldDefinition.Element} is not marked indexable.");
        }

        protected void CheckIsNumber()
        {
            if (FieldDefinition.Type != RalreRa.Configuration.FieldType.Number)
                throw new SystemFailureException($"The field '{FieldDefinition.Element} is not of type 'NUMBER'");
        }
    }
}
