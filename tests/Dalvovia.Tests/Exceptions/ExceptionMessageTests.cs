using System;
using System.Globalization;
using System.Resources;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Exceptions
{
    /// <summary>
    /// An exception's Message is the template of its resource id, read from the part's embedded
    /// resources, with the named parameters filled in.
    /// </summary>
    public class ExceptionMessageTests
    {
        [Fact]
        public void Message_FillsEveryParameterIntoTheResourceTemplate()
        {
            var exception = new ObjectNotFoundException("folder", "Manuals", "id", "5");

            Assert.Equal("The folder Manuals does not exist. [id:\"5\"]", exception.Message);
            Assert.Equal(exception.Message, exception.InvariantMessage);
            Assert.Equal(ExceptionConstants.ResourceIds.ObjectNotFound, exception.ResourceId);
            Assert.Equal("ObjectNotFound", exception.Resource);
            Assert.Equal(-102, exception.ErrorNumber);
        }

        [Fact]
        public void Message_WithInnerException_KeepsTheCauseAndTheText()
        {
            var cause = new InvalidOperationException("unexpected end of file");

            var exception = new ErrorLoadingXMLException(cause, "schema", cause.Message);

            Assert.Same(cause, exception.InnerException);
            Assert.Equal("Error loading the XML for the object \"schema\": unexpected end of file", exception.Message);
            Assert.Equal(ExceptionConstants.ResourceIds.ErrorLoadingXML, exception.ResourceId);
            Assert.Equal(-203, exception.ErrorNumber);
        }

        [Fact]
        public void RequiredParameterNotFound_WithOnlyTheParameterName_LeavesNoPlaceholder()
        {
            var exception = new RequiredParameterNotFoundException("outputFormat");

            Assert.Equal("The required parameter \"outputFormat\" was not found. ", exception.Message);
            Assert.Equal(-162, exception.ErrorNumber);
        }

        [Fact]
        public void EveryResourceId_HasAMessageTemplate()
        {
            var resources = new ResourceManager("Dalvovia.Utilities.Common.Exceptions.Resources.RalreRaServerErrorCodes", typeof(DalvoviaException).Assembly);

            foreach (ExceptionConstants.ResourceIds id in Enum.GetValues(typeof(ExceptionConstants.ResourceIds)))
            {
                Assert.False(string.IsNullOrEmpty(resources.GetString("RalreRaServerException_ErrorCodes_" + id, CultureInfo.InvariantCulture)), id.ToString());
            }
        }
    }
}
