/*
 * Defines the special ISHANYWHEREINCONTENT search condition, which is always Text and
 * single-valued, accepts any operator and is restricted to level None.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    public class IshSearchFieldAnywhereInContentFieldValue : IshSearchFieldValue
    {
        public IshSearchFieldAnywhereInContentFieldValue(string fieldElement, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, List<string> value) :
            base(fieldElement, FieldType.Text, ishLevel, false, ishSearchOperator, value)
        {
            // Checked after the base constructor has run the level and operator checks, so a wrong
            // level is reported before a wrong element name.
            if (FieldElement != "ISHANYWHEREINCONTENT")
                throw new SystemFailureException($"The field '{FieldElement}' differs from the expected field 'ISHANYWHEREINCONTENT'.");
        }

        /// <summary>
        /// Left empty so every operator is accepted.
        /// </summary>
        protected override void CheckISHOperator()
        {
        }
        
        protected override void CheckISHLevel()
        {
            if (IshLevel != ISHLevel.None)
                throw new InvalidParameterException("level", IshLevel.ToString(),"The level must be 'none' for field 'ISHANYWHEREINCONTENT'.");
        }
    }
}
