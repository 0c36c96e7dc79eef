using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    /// <summary>
    /// A search based on ISHAnywhere uses a special cased field element which is always of type String and ISHLevel.None.
    /// <para />
    /// Constructor verifies the field element is ISHANYWHERE.
    /// </summary>
    public class IshSearchFieldAnywhere : IshSearchFieldValue
    {
        public IshSearchFieldAnywhere(string fieldElement, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, List<string> value) :
            base(fieldElement, FieldType.Text, ishLevel, false, ishSearchOperator, value)
        {
            // Exact, case-sensitive match. The base level check has already run by this point.
            if (FieldElement != "ISHANYWHERE")
                throw new SystemFailureException($"The field '{FieldElement}' differs from the expected field 'ISHANYWHERE'.");
        }
        /// <summary>
        /// Fixes the element and the None level, so neither the element check nor the level check
        /// can fail here.
        /// </summary>
        public IshSearchFieldAnywhere(IshSearchOperator ishSearchOperator, List<string> value) :
            base("ISHANYWHERE", FieldType.Text, ISHLevel.None, false, ishSearchOperator, value)
        {
        }

        protected override void CheckISHOperator()
        {
        }

        protected override void CheckISHLevel()
        {
            if (IshLevel != ISHLevel.None)
                throw new InvalidParameterException("level", IshLevel.ToString(), "The level must be 'none' for field 'ISHANYWHERE'.");
        }
    }
}
