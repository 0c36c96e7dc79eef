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
    }
}
