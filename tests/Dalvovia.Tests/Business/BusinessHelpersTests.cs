using System;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Resources;
using Dalvovia.RalreRa.Core;
using Xunit;

namespace Dalvovia.Tests.Business
{
    /// <summary>
    /// Parts of the business layer that run without a database: the localized message texts, the
    /// status filter guard clauses and the event id argument checks.
    /// </summary>
    public class BusinessHelpersTests
    {
        [Theory]
        [InlineData("Annotation_Delete_Error_NotEnoughRights", "User does not have enough rights to delete an annotation.")]
        [InlineData("Annotation_Update_Error_NotEnoughRights", "User does not have enough rights to change an annotation.")]
        [InlineData("Reply_Delete_Error_NotEnoughRights", "User does not have enough rights to delete a reply.")]
        [InlineData("Reply_Update_Error_NotEnoughRights", "User does not have enough rights to change a reply.")]
        [InlineData("CheckOutObject_Error_PartOfReleasedPublication", "Object '{0}' is part of a released publication.")]
        [InlineData("DeleteObject_Error_PartOfReleasedPublication", "Object '{0}' is part of a released publication.")]
        [InlineData("UpdateBlob_Error_PartOfReleasedPublication", "Object '{0}' is part of a released publication.")]
        [InlineData("PublicationOutput_SetMetadata_Error_UserIsNotPublisher", "User does not have enough rights to set peripheral content for publication output '{0}'.")]
        [InlineData("PublicationOutput_SetPublishReportByIshLngRef_Error_UserIsNotPublisher", "User does not have enough rights to set publish report for publication output '{0}'.")]
        public void LocalizedStrings_AreFoundInTheEmbeddedResources(string name, string expected)
        {
            // Read through the generated property, so the resource name the ResourceManager uses
            // must match the embedded resource.
            var property = typeof(LocalizedStrings).GetProperty(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            Assert.NotNull(property);
            Assert.Equal(expected, (string)property.GetValue(null));
        }

        [Fact]
        public void LocalizedStrings_DeleteCurrentUserMessage()
        {
            Assert.Equal(
                "The administrator tried to delete the user under which he/she is logged on right now. This is not allowed. Therefore the user was not deleted.",
                LocalizedStrings.DeleteUser_Error_CurrentUser);
        }

        [Fact]
        public void LocalizedStrings_MessagesWithAPlaceholderFormat()
        {
            Assert.Equal("Object 'MAP1' is part of a released publication.",
                string.Format(LocalizedStrings.CheckOutObject_Error_PartOfReleasedPublication, "MAP1"));
        }

        [Fact]
        public void StatusFilter_NoStatusFilterGivesNoFilterField()
        {
            Assert.Null(StatusFilter.NoStatusFilter.ToIshFilterField());
        }

        [Fact]
        public void StatusFilter_AnUnknownValueThrows()
        {
            Assert.Throws<Dalvovia.Utilities.Common.Exceptions.NotImplementedException>(() => ((StatusFilter)99).ToIshFilterField());
        }

        [Fact]
        public void EventId_NullTypeThrows()
        {
            Assert.Throws<ArgumentNullException>(() => EventIdGenerator.Generate(null));
        }

        [Fact]
        public void EventId_EmptyTypeThrows()
        {
            Assert.Throws<ArgumentException>(() => EventIdGenerator.Generate(string.Empty));
        }

        [Fact]
        public void IshLinkType_KeepsItsNumbers()
        {
            Assert.Equal(0, (int)IshLinkType.ContentLink);
            Assert.Equal(1, (int)IshLinkType.HyperLink);
            Assert.Equal(2, (int)IshLinkType.All);
        }

        [Fact]
        public void NameValue_HoldsNameAndValue()
        {
            var nameValue = new NameValue { Name = "VUSERROLEAUTHOR", Value = "Author" };
            Assert.Equal("VUSERROLEAUTHOR", nameValue.Name);
            Assert.Equal("Author", nameValue.Value);
        }
    }
}
