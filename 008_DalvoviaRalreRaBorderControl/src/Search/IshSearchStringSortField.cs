/*
 * Sort field built from a field definition. The base constructor validates the level and sort
 * order, then construction fails with ActionProtectedFieldException when the field is not marked
 * indexable.
 */
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    public class IshSearchStringSortField : IshSearchSortField
    {
        public IFieldDefinition FieldDefinition { get; }

        public IshSearchStringSortField(IFieldDefinition fieldDefinition, string ishLevel, string ishSortOrder)
            : base(fieldDefinition.Element, fieldDefinition.Type, ishLevel, fieldDefinition.IsMultiValue(), ishSortOrder)
        {
            this.FieldDefinition = fieldDefinition;
            this.CheckIsIndexable();
        }

        protected void CheckIsIndexable()
        {
            if (!FieldDefinition.Indexable)
            {
                throw new ActionProtectedFieldException(FieldDefinition.Element, "Search",
                    "Sort field " + FieldDefinition.Element + " is not marked indexable.");
            }
        }
    }
}
