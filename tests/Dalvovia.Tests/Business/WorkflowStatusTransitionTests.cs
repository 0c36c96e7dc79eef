/*
 * Checks PossibleStatusTransitions.Create and Filter against a status configuration assembled from
 * two XML snippets. CreateConfiguration allocates a ContentObjectStatusConfiguration without
 * running its constructor and sets only StatusTransitions and InitialStatuses by reflection, so
 * every other member keeps its default. Results are also read by reflection: Targets reads the
 * private _list field, and UniqueTargets calls the private ToUniqueElementList. Passing a current
 * status selects the transitions out of that status; omitting it or passing null selects the
 * initial statuses instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.RalreRa.Components.Settings.Status;
using Dalvovia.RalreRa.Components.Settings.Status.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Business
{
    /// <summary>
    /// The workflow status-transition checks: which target statuses a user may pick, by current
    /// status, user role and card type. No database: the status configuration is built straight
    /// from its XML, and only the steps before the list-of-values lookup (GetStatuses) are run.
    /// </summary>
    public class WorkflowStatusTransitionTests
    {
        /// <summary>
        /// There are four FromStatus entries: two draft entries limited to a role, one draft entry
        /// with no role that every role receives, and one to-be-reviewed entry. The Author draft
        /// entry and the open draft entry lead to the same target, which the duplicate test relies
        /// on.
        /// </summary>
        private const string TransitionsXml =
            "<Transitions>" +
            "  <FromStatus ref=\"VSTATUSDRAFT\" userrole=\"Author\">" +
            "    <ToStatus ref=\"VSTATUSTOBEREVIEWED\" />" +
            "  </FromStatus>" +
            "  <FromStatus ref=\"VSTATUSDRAFT\" userrole=\"Reviewer\">" +
            "    <ToStatus ref=\"VSTATUSRELEASED\" />" +
            "  </FromStatus>" +
            "  <FromStatus ref=\"VSTATUSDRAFT\">" +
            "    <ToStatus ref=\"VSTATUSTOBEREVIEWED\" />" +
            "  </FromStatus>" +
            "  <FromStatus ref=\"VSTATUSTOBEREVIEWED\" userrole=\"Reviewer\">" +
            "    <ToStatus ref=\"VSTATUSDRAFT\" />" +
            "  </FromStatus>" +
            "</Transitions>";

        /// <summary>
        /// There are three initial-status groups: Author, Translator, and one with no role. Every
        /// MetaDataCondition element is empty.
        /// </summary>
        private const string InitialStatusesXml =
            "<Root>" +
            "  <InitialStates userrole=\"Author\">" +
            "    <Status ref=\"VSTATUSDRAFT\"><MetaDataCondition /></Status>" +
            "  </InitialStates>" +
            "  <InitialStates userrole=\"Translator\">" +
            "    <Status ref=\"VSTATUSINTRANSLATION\"><MetaDataCondition /></Status>" +
            "  </InitialStates>" +
            "  <InitialStates>" +
            "    <Status ref=\"VSTATUSNEW\"><MetaDataCondition /></Status>" +
            "  </InitialStates>" +
            "</Root>";

        /// <summary>
        /// A content object status configuration holding only transitions and initial statuses; its
        /// constructor would read the status list definition from the database.
        /// </summary>
        private static StatusConfiguration CreateConfiguration()
        {
            // GetUninitializedObject skips every constructor, so all fields start at zero or null.
            var configuration = (StatusConfiguration)RuntimeHelpers.GetUninitializedObject(typeof(ContentObjectStatusConfiguration));
            // The properties are set through reflection on the base StatusConfiguration type. Both
            // the StatusTransitions and InitialStatuses constructors receive null as their first
            // argument.
            typeof(StatusConfiguration).GetProperty(nameof(StatusConfiguration.StatusTransitions))
                .SetValue(configuration, new StatusTransitions(null, XElement.Parse(TransitionsXml)));
            typeof(StatusConfiguration).GetProperty(nameof(StatusConfiguration.InitialStatuses))
                .SetValue(configuration, new InitialStatuses(null, XElement.Parse(InitialStatusesXml)));
            return configuration;
        }

        private static LOVValue Status(string element)
        {
            // The id is 1 and the element doubles as the label. Only the element matters, because
            // FromStatus ref is matched against it.
            return new LOVValue(1, element, element, string.Empty);
        }

        private static List<string> Targets(PossibleStatusTransitions transitions)
        {
            // Reads the list that Create filled, before any de-duplication, in the order the
            // matching entries appear in the XML.
            var list = (List<ToStatus>)typeof(PossibleStatusTransitions)
                .GetField("_list", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(transitions);
            return list.Select(toStatus => toStatus.Name).ToList();
        }

        private static List<string> UniqueTargets(PossibleStatusTransitions transitions)
        {
            // Calls the private helper that collapses repeated target elements into one each.
            return (List<string>)typeof(PossibleStatusTransitions)
                .GetMethod("ToUniqueElementList", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(transitions, null);
        }

        [Fact]
        public void FromStatus_OffersTheTransitionsOfTheUsersRoles()
        {
            // Only Reviewer is held, so of the three draft entries the Author one is excluded, and
            // the targets follow XML order.
            var transitions = PossibleStatusTransitions.Create(CreateConfiguration(), ISHType.ISHNone, new UniqueStringList("Reviewer"), Status("VSTATUSDRAFT"));

            // The Reviewer transition and the one without a role; the Author one is left out.
            Assert.Equal(new[] { "VSTATUSRELEASED", "VSTATUSTOBEREVIEWED" }, Targets(transitions));
        }

        [Fact]
        public void FromStatus_IsComparedByElementCaseSensitively()
        {
            // The lower-case element does not match the upper-case ref, so no entry applies, not
            // even the one without a role.
            var transitions = PossibleStatusTransitions.Create(CreateConfiguration(), ISHType.ISHNone, new UniqueStringList("Reviewer"), Status("vstatusdraft"));

            Assert.Empty(Targets(transitions));
        }

        [Fact]
        public void SameTargetTwice_IsListedOnceWhenLookedUp()
        {
            var transitions = PossibleStatusTransitions.Create(CreateConfiguration(), ISHType.ISHNone, new UniqueStringList("Author"), Status("VSTATUSDRAFT"));

            // Both the Author transition and the open one lead to VSTATUSTOBEREVIEWED.
            Assert.Equal(new[] { "VSTATUSTOBEREVIEWED", "VSTATUSTOBEREVIEWED" }, Targets(transitions));
            // Targets keeps both copies in entry order, while the unique list keeps only one.
            Assert.Equal(new[] { "VSTATUSTOBEREVIEWED" }, UniqueTargets(transitions));
        }

        [Fact]
        public void NoCurrentStatus_OffersTheInitialStatusesOfTheUsersRoles()
        {
            var transitions = PossibleStatusTransitions.Create(CreateConfiguration(), ISHType.ISHNone, new UniqueStringList("Author"));

            // The Author initial status and the one without a role; not the Translator one.
            Assert.Equal(new[] { "VSTATUSDRAFT", "VSTATUSNEW" }, Targets(transitions).OrderBy(name => name));
        }

        [Fact]
        public void NullCurrentStatus_FallsBackToTheInitialStatuses()
        {
            // Passing null explicitly takes the same initial-status path as omitting the status.
            var transitions = PossibleStatusTransitions.Create(CreateConfiguration(), ISHType.ISHNone, new UniqueStringList("Translator"), null);

            Assert.Equal(new[] { "VSTATUSINTRANSLATION", "VSTATUSNEW" }, Targets(transitions).OrderBy(name => name));
        }

        [Fact]
        public void NullUserRoles_Throw()
        {
            // Null roles are rejected with RequiredParameterNotFoundException on both paths, with
            // and without a current status.
            Assert.Throws<RequiredParameterNotFoundException>(
                () => PossibleStatusTransitions.Create(CreateConfiguration(), ISHType.ISHNone, null, Status("VSTATUSDRAFT")));
            Assert.Throws<RequiredParameterNotFoundException>(
                () => PossibleStatusTransitions.Create(CreateConfiguration(), ISHType.ISHNone, null));
        }

        [Fact]
        public void Filter_KeepsTargetsThatHaveNoFieldConditions()
        {
            var transitions = PossibleStatusTransitions.Create(CreateConfiguration(), ISHType.ISHNone, new UniqueStringList("Reviewer"), Status("VSTATUSDRAFT"));

            // Without field conditions the card is never read, so no card is needed.
            transitions.Filter(null);

            Assert.Equal(new[] { "VSTATUSRELEASED", "VSTATUSTOBEREVIEWED" }, Targets(transitions));
        }

        [Fact]
        public void WorkflowEngine_AnUnsupportedTargetThrowsBeforeAnyLookup()
        {
            // The integer is cast to TargetStatus, and the test expects Create to reject it with
            // NotImplementedException.
            Assert.Throws<NotImplementedException>(() => WorkflowEngine.Create((TargetStatus)99));
        }
    }
}
