/*
 * These tests check the action rules that decide which operations a user may perform, each against
 * a validation context built from a resource and a fake user context with privileges. Two small
 * fakes supply feature toggles and a repository context. ActionFilter uses them to turn an action
 * list and a resource into the actions the user may perform. Rule factories are passed as
 * delegates, so each assertion in a theory works on a fresh rule instance.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Actions;
using Dalvovia.RalreRa.Business.Validation.Actions.Rules;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Core;
using Xunit;
using OutputFormatRules = Dalvovia.RalreRa.Business.Validation.Actions.Rules.OutputFormat;
using ProjectRules = Dalvovia.RalreRa.Business.Validation.Actions.Rules.Project;
using PublicationRules = Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication;
using UserGroupRules = Dalvovia.RalreRa.Business.Validation.Actions.Rules.UserGroup;
using UserRoleRules = Dalvovia.RalreRa.Business.Validation.Actions.Rules.UserRole;
using UserRules = Dalvovia.RalreRa.Business.Validation.Actions.Rules.User;

namespace Dalvovia.Tests.Business
{
    /// <summary>
    /// Only draft space and review space can be switched on; every other toggle is fixed at false.
    /// Both settable toggles start out false.
    /// </summary>
    internal sealed class FakeFeatureToggles : IFeatureToggleHelper
    {
        public bool DraftSpace { get; set; }
        public bool ReviewSpace { get; set; }

        public bool IsDraftSpaceEnabled() => DraftSpace;
        public bool IsSmartTaggingEnabled() => false;
        public bool IsReviewSpaceEnabled() => ReviewSpace;
        public bool IsDraftSpaceDocumentHistoryEnabled() => false;
        public bool IsReviewSpaceDocumentHistoryEnabled() => false;
        public bool IsDraftCompanionEnabled() => false;
    }

    /// <summary>
    /// A repository context with no cache, whose claims principal is built from the user context's
    /// name.
    /// </summary>
    internal sealed class FakeRepositoryContext : IRepositoryContext
    {
        public FakeRepositoryContext(IUserContext userContext)
        {
            UserContext = userContext;
            // The principal is derived once, from the name the user context holds at construction.
            User = ValidationTestSupport.User(userContext.UserName);
        }

        public string Id => "test";
        public ClaimsPrincipal User { get; }
        public RepositoryCache Cache => null;
        public BlockTimeStamp BlockTimeStamp { get; set; }
        public IUserContext UserContext { get; }
        public IRepositoryFormatSettings FormatSettings { get; set; }
        public void Dispose() { }
    }

    /// <summary>
    /// The action rules that guard the operations offered on objects and folders, grouped by what
    /// they check. Each group: a passing case and a failing case.
    /// </summary>
    public class ActionRuleTests
    {
        /// <summary>
        /// Supplies seven user, user group and user role rules. Each row is a factory so every
        /// Validate call below gets its own rule instance.
        /// </summary>
        public static IEnumerable<object[]> UserManagementRules()
        {
            yield return new object[] { (Func<IValidationRule>)(() => new UserRules.CreateUserActionRule()) };
            yield return new object[] { (Func<IValidationRule>)(() => new UserGroupRules.CreateUserGroupActionRule()) };
            yield return new object[] { (Func<IValidationRule>)(() => new UserGroupRules.UpdateUserGroupActionRule()) };
            yield return new object[] { (Func<IValidationRule>)(() => new UserGroupRules.DeleteUserGroupActionRule()) };
            yield return new object[] { (Func<IValidationRule>)(() => new UserRoleRules.CreateUserRoleActionRule()) };
            yield return new object[] { (Func<IValidationRule>)(() => new UserRoleRules.UpdateUserRoleActionRule()) };
            yield return new object[] { (Func<IValidationRule>)(() => new UserRoleRules.DeleteUserRoleActionRule()) };
        }

        /// <summary>
        /// Supplies the create, update and delete output-format rules, one factory per row.
        /// </summary>
        public static IEnumerable<object[]> OutputFormatRulesList()
        {
            yield return new object[] { (Func<IValidationRule>)(() => new OutputFormatRules.CreateOutputFormatActionRule()) };
            yield return new object[] { (Func<IValidationRule>)(() => new OutputFormatRules.UpdateOutputFormatActionRule()) };
            yield return new object[] { (Func<IValidationRule>)(() => new OutputFormatRules.DeleteOutputFormatActionRule()) };
        }

        [Theory]
        [MemberData(nameof(UserManagementRules))]
        public void UserManagement_PassWithUserManagementOrAdministrator_FailWithout(Func<IValidationRule> create)
        {
            // The three calls differ only in the privilege string given to the user context.
            // Either user management or system administrator passes.
            Assert.True(create().Validate(ValidationTestSupport.Context(new object(), new FakeUserContext("anna", "VPRIVILEGEUSERMANAGEMENT"))));
            Assert.True(create().Validate(ValidationTestSupport.Context(new object(), new FakeUserContext("anna", "VPRIVILEGESYSTEMADMINISTRATOR"))));
            // Holding the output-format privilege does not grant user management.
            Assert.False(create().Validate(ValidationTestSupport.Context(new object(), new FakeUserContext("anna", "VPRIVILEGEOUTPUTFORMATSMANAGEMENT"))));
        }

        [Theory]
        [MemberData(nameof(OutputFormatRulesList))]
        public void OutputFormats_PassWithOutputFormatManagement_FailWithout(Func<IValidationRule> create)
        {
            Assert.True(create().Validate(ValidationTestSupport.Context(new object(), new FakeUserContext("anna", "VPRIVILEGEOUTPUTFORMATSMANAGEMENT"))));
            // The reverse also holds: the user-management privilege does not open the
            // output-format rules. No administrator case is asserted for this group.
            Assert.False(create().Validate(ValidationTestSupport.Context(new object(), new FakeUserContext("anna", "VPRIVILEGEUSERMANAGEMENT"))));
        }

        [Fact]
        public void CreateProject_PassWithProjectManagement_FailWithout()
        {
            Assert.True(new ProjectRules.CreateProjectActionRule().Validate(ValidationTestSupport.Context(new object(), new FakeUserContext("anna", "VPRIVILEGEPROJECTMANAGEMENT"))));
            // A user context created with a name and no privilege fails.
            Assert.False(new ProjectRules.CreateProjectActionRule().Validate(ValidationTestSupport.Context(new object(), new FakeUserContext("anna"))));
        }

        [Fact]
        public void DeleteProject_NeedsPrivilegeAndAWritableProject()
        {
            var manager = new FakeUserContext("anna", "VPRIVILEGEPROJECTMANAGEMENT");

            // Deleting a project needs both the privilege and a resource that is not read-only.
            // The three cases cover both, a read-only project, and a user without the privilege.
            Assert.True(new ProjectRules.DeleteProjectActionRule().Validate(ValidationTestSupport.Context(new FakeLevelCard(readOnly: false), manager)));
            Assert.False(new ProjectRules.DeleteProjectActionRule().Validate(ValidationTestSupport.Context(new FakeLevelCard(readOnly: true), manager)));
            Assert.False(new ProjectRules.DeleteProjectActionRule().Validate(ValidationTestSupport.Context(new FakeLevelCard(readOnly: false), new FakeUserContext("bert"))));
        }

        [Fact]
        public void DraftAndReviewSpace_FollowTheirFeatureToggles()
        {
            // The toggles start false. The same toggles object is read by each rule built
            // afterwards, so changing it below changes their outcome.
            var toggles = new FakeFeatureToggles();
            // The user has no privileges, so only the toggles decide these results.
            var context = ValidationTestSupport.Context(new object(), new FakeUserContext("anna"));

            Assert.False(new ProjectRules.OpenDraftSpaceActionRule(toggles).Validate(context));
            Assert.False(new PublicationRules.OpenReviewSpaceActionRule(toggles).Validate(context));

            toggles.DraftSpace = true;
            toggles.ReviewSpace = true;

            Assert.True(new ProjectRules.OpenDraftSpaceActionRule(toggles).Validate(context));
            Assert.True(new PublicationRules.OpenReviewSpaceActionRule(toggles).Validate(context));
            // This rule is checked through its IsValid property, without any validation context.
            Assert.True(new ProjectRules.OpenReviewSpaceActionRule(toggles).IsValid);
        }
    }

    /// <summary>
    /// ActionFilter is built from a context factory, the fake repository context and toggles that
    /// are all off.
    /// </summary>
    public class ActionFilterTests
    {
        private static ActionFilter Filter(IUserContext userContext)
        {
            return new ActionFilter(new ValidationContextFactory(), new FakeRepositoryContext(userContext), new FakeFeatureToggles());
        }

        [Fact]
        public void UnknownResource_GetsTheFailClosedRule_AndEveryActionIsFilteredOut()
        {
            var filter = Filter(new FakeUserContext("anna", "VPRIVILEGESYSTEMADMINISTRATOR"));
            var actions = new List<IshAction> { new IshAction("Update"), new IshAction("Delete") };

            // A plain string is not a resource type with rules, so even a system administrator
            // gets InvalidActionRule.
            Assert.IsType<InvalidActionRule>(filter.GetRule("Update", "not an object"));
            // Because that rule fails, both actions are dropped rather than passed through.
            Assert.Empty(filter.FilterActions(actions, "not an object"));
        }

        [Fact]
        public void NullArguments_Throw()
        {
            var filter = Filter(new FakeUserContext("anna"));

            // A null action list and a null resource are each rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => filter.FilterActions(null, new object()));
            Assert.Throws<ArgumentNullException>(() => filter.FilterActions(new List<IshAction>(), null));
        }

        [Fact]
        public void NoActions_GiveAnEmptyList()
        {
            // An empty action list gives an empty result instead of an error.
            Assert.Empty(Filter(new FakeUserContext("anna")).FilterActions(new List<IshAction>(), new object()));
        }
    }
}
