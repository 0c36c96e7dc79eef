/*
 * Search condition on a configured field, whose element, type and multi-value flag come from its
 * field definition. It accepts any operator and throws ActionProtectedFieldException when the
 * field is not indexable.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    public class IshSearchStringFieldValue : IshSearchFieldValue
    {
        public IFieldDefinition FieldDefinition { get; }

        public IshSearchStringFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, List<string> value)
            : base(fieldDefinition.Element, fieldDefinition.Type, ishLevel, fieldDefinition.IsMultiValue(), ishSearchOperator, value)
        {
            this.FieldDefinition = fieldDefinition;
            this.CheckIsIndexable();
        }

        /// <summary>
        /// Overrides the operator check so that any operator is accepted for these fields.
        /// </summary>
        protected override void CheckISHOperator()
        {
            /* no check required */
        }

        /// <summary>
        /// Runs after the base constructor, so base validation errors are reported first.
        /// </summary>
        protected void CheckIsIndexable()
        {
            if (!FieldDefinition.Indexable)
            {
                throw new ActionProtectedFieldException(FieldDefinition.Element, "Search",
                    "Field " + FieldDefinition.Element + " is not marked indexable.");
            }
        }
    }
}
