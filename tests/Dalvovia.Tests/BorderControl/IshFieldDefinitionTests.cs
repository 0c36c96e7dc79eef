using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Configuration;
using Xunit;

namespace Dalvovia.Tests.BorderControl
{
    /// <summary>
    /// The API field type of a field definition, for the field types the stored setup gives.
    /// </summary>
    public class IshFieldDefinitionTests
    {
        private static IshFieldType ApiType(string storedFieldType)
        {
            var fieldDefinition = new FakeFieldDefinition(1, "FDESCRIPTION", RalreRa.Configuration.Enumerations.ToFieldType(storedFieldType));
            return new IshFieldDefinition(fieldDefinition, ISHLevel.Logical, true, true, true, true, false, false, null).Type;
        }

        [Fact]
        public void Type_StoredLongAndMultilingualStrings_AreLongTextAndString()
        {
            Assert.Equal(IshFieldType.LongText, ApiType("LONG"));
            Assert.Equal(IshFieldType.String, ApiType("ML_STRING"));
        }
    }
}
