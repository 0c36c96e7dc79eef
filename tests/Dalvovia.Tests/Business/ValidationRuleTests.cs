/*
 * Exercises the validation layer through in-memory implementations. RuleValidator is given
 * FakeRule instances to show how it combines their outcomes. The individual rules are run against
 * a ValidationContext that ValidationTestSupport.Context builds from a resource object and a
 * FakeUserContext. Outcomes are read both from Validate's return value and from the rule's IsValid
 * afterwards, so each test checks that the two agree. Rules that need database cards are only
 * driven into their argument checks, by giving them resources they cannot handle or a null
 * resource.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;
using Dalvovia.RalreRa.Components.ProjectObjects;
using Dalvovia.Tests.Components;
using NotEnoughPrivilegesException = Dalvovia.Utilities.Common.Exceptions.NotEnoughPrivilegesException;
using NotSupportedObjectTypeException = Dalvovia.Utilities.Common.Exceptions.NotSupportedObjectTypeException;

namespace Dalvovia.Tests.Business
{
    /// <summary>
    /// The rule validator: the plumbing every business rule goes through.
    /// </summary>
    public class RuleValidatorTests
    {
        /// <summary>
        /// The resource is a bare object and the user holds no privileges. That suits the
        /// RuleValidator tests, because FakeRule never reads its context.
        /// </summary>
        private static IValidationContext AnyContext() => ValidationTestSupport.Context(new object(), new FakeUserContext("anna"));

        [Fact]
        public void NoRules_IsValid()
        {
            var validator = new RuleValidator();

            // With an empty rule list the validator reports success, and IsValid is set to match.
            Assert.True(validator.Validate(AnyContext()));
            Assert.True(validator.IsValid);
        }

        [Fact]
        public void AllRulesPass_IsValid()
        {
            var validator = new RuleValidator(new List<IValidationRule> { new FakeRule(true), new FakeRule(true) });

            Assert.True(validator.Validate(AnyContext()));
        }

        [Fact]
        public void OneRuleFails_IsInvalid_AndEveryRuleStillRuns()
        {
            var first = new FakeRule(false);
            var second = new FakeRule(true);
            // The failing rule comes first, so the call counts below show that a failure does not
            // stop the later rules from running.
            var validator = new RuleValidator(new List<IValidationRule> { first, second });

            Assert.False(validator.Validate(AnyContext()));
            Assert.False(validator.IsValid);
            // Each rule counts its own Validate calls, so one call each means no rule was skipped
            // or run twice.
            Assert.Equal(1, first.Calls);
            Assert.Equal(1, second.Calls);
        }
    }

    /// <summary>
    /// Each rule: one passing case and one failing case, as far as a rule can be judged without cards
    /// read from the database. Rules that only look at database cards get their usage checks here.
    /// </summary>
    public class RequirePrivilegeValidationRuleTests
    {
        [Fact]
        public void Pass_WhenTheUserHoldsOneOfThePrivileges()
        {
            // The privileges are alternatives: holding any one of them passes, here the second of
            // two.
            var rule = new RequirePrivilegeValidationRule("VPRIVILEGEA", "VPRIVILEGEB");
            var context = ValidationTestSupport.Context(new object(), new FakeUserContext("anna", "VPRIVILEGEB"));

            Assert.True(rule.Validate(context));
            Assert.True(rule.IsValid);
        }

        [Fact]
        public void Fail_WhenTheUserHoldsNone()
        {
            var rule = new RequirePrivilegeValidationRule("VPRIVILEGEA");
            // The user holds a privilege, just not the required one, so the rule gets a false
            // answer from HasPrivilege and fails.
            var context = ValidationTestSupport.Context(new object(), new FakeUserContext("anna", "VPRIVILEGEOTHER"));

            Assert.False(rule.Validate(context));
            Assert.False(rule.IsValid);
        }

        [Fact]
        public void Fail_Throws_WhenTheContextAsksForIt()
        {
            var rule = new RequirePrivilegeValidationRule("VPRIVILEGEA");
            // With throwException set, a failing rule throws instead of returning false, and
            // IsValid is still left false afterwards.
            var context = ValidationTestSupport.Context(new object(), new FakeUserContext("anna"), throwException: true);

            Assert.Throws<NotEnoughPrivilegesException>(() => rule.Validate(context));
            Assert.False(rule.IsValid);
        }

        [Fact]
        public void EmptyAndDuplicateNamesAreDropped_AnEmptyListIsRejected()
        {
            // A null params array gives ArgumentNullException. An empty list, or one whose names
            // are all empty or null, gives ArgumentException because no usable name remains.
            Assert.Throws<ArgumentNullException>(() => new RequirePrivilegeValidationRule(null));
            Assert.Throws<ArgumentException>(() => new RequirePrivilegeValidationRule());
            Assert.Throws<ArgumentException>(() => new RequirePrivilegeValidationRule("", null));

            var userContext = new FakeUserContext("anna");
            // The user holds nothing, so the rule asks about every name it kept. The recorded
            // queries show that the empty name was dropped and the duplicate was asked only once.
            new RequirePrivilegeValidationRule("", "VPRIVILEGEA", "VPRIVILEGEA").Validate(ValidationTestSupport.Context(new object(), userContext));
            Assert.Equal(new[] { "VPRIVILEGEA" }, userContext.PrivilegeQueries);
        }

        [Fact]
        public void NullContext_Throws()
        {
            // A null context is rejected with ArgumentNullException rather than treated as a
            // failed check.
            Assert.Throws<ArgumentNullException>(() => new RequirePrivilegeValidationRule("VPRIVILEGEA").Validate(null));
        }
    }

    public class DenyReadOnlyValidationRuleTests
    {
        [Fact]
        public void Pass_ForAWritableCard()
        {
            // The rule reads ReadOnly() from the card, and FakeLevelCard answers it from its
            // constructor flag.
            var rule = new DenyReadOnlyValidationRule();

            Assert.True(rule.Validate(ValidationTestSupport.Context(new FakeLevelCard(readOnly: false), new FakeUserContext("anna"))));
            Assert.True(rule.IsValid);
        }

        [Fact]
        public void Fail_ForAReadOnlyCard()
        {
            var rule = new DenyReadOnlyValidationRule();

            Assert.False(rule.Validate(ValidationTestSupport.Context(new FakeLevelCard(readOnly: true), new FakeUserContext("anna"))));
            Assert.False(rule.IsValid);
        }

        [Fact]
        public void UnsupportedOrMissingResource_Throws()
        {
            var rule = new DenyReadOnlyValidationRule();
            var userContext = new FakeUserContext("anna");

            // A resource the rule cannot turn into a card gives ArgumentException, and a null
            // resource or null context gives ArgumentNullException; neither counts as a plain
            // failure.
            Assert.Throws<ArgumentException>(() => rule.Validate(ValidationTestSupport.Context("not a card", userContext)));
            Assert.Throws<ArgumentNullException>(() => rule.Validate(ValidationTestSupport.Context(null, userContext)));
            Assert.Throws<ArgumentNullException>(() => rule.Validate(null));
        }

        [Fact]
        public void Fail_WhenNoCardCanBeDerived_AfterAWritableCard()
        {
            var rule = new DenyReadOnlyValidationRule();
            var userContext = new FakeUserContext("anna");
            // This first, passing call shows that the later false result comes from the second
            // resource and is not left over from an earlier failure.
            Assert.True(rule.Validate(ValidationTestSupport.Context(new FakeLevelCard(readOnly: false), userContext)));

            // The first constructor argument is null, so no card can be derived from this
            // assignee; the test expects a false result rather than an exception.
            var assigneeWithoutProject = new ProjectAssigneeObject(null, new Assignee(1, ComponentsTestFakes.ProjectConfiguration()));

            Assert.False(rule.Validate(ValidationTestSupport.Context(assigneeWithoutProject, userContext)));
        }
    }

    /// <summary>
    /// Rules whose pass and fail cases need cards from the database (components, publications,
    /// folders, users, event details). Without a database only their guards can be exercised: an
    /// unsupported resource is a usage error, not a rule failure.
    /// </summary>
    public class CardBoundValidationRuleGuardTests
    {
        [Fact]
        public void UnsupportedResource_IsAUsageError()
        {
            // A Uri is not a resource type the checked-out rule accepts, so Validate throws
            // ArgumentException.
            var context = ValidationTestSupport.Context(new Uri("http://localhost/DenyCheckedOut"), new FakeUserContext("anna"));

            Assert.Throws<ArgumentException>(() => new DenyCheckedOutValidationRule(false).Validate(context));
        }

        [Fact]
        public void MissingResource_Throws()
        {
            var context = ValidationTestSupport.Context(null, new FakeUserContext("anna"));

            // A null resource fails the equal-rights rule's argument check with
            // ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new RequireEqualRightsValidationRule().Validate(context));
        }

        [Fact]
        public void RequireCertainDocumentType_RejectsNonDocumentResources()
        {
            var rule = new RequireCertainDocumentTypeValidationRule(ISHType.ISHModule);
            var userContext = new FakeUserContext("anna");

            // This rule reports an unusable resource with NotSupportedObjectTypeException instead
            // of ArgumentException, while a null resource still gives ArgumentNullException.
            Assert.Throws<NotSupportedObjectTypeException>(() => rule.Validate(ValidationTestSupport.Context("not a document", userContext)));
            Assert.Throws<ArgumentNullException>(() => rule.Validate(ValidationTestSupport.Context(null, userContext)));
        }
    }
}
