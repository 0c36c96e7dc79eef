/*
 * Checks how status transitions are read from their XML and how changes are written back. Read
 * parses a Transitions element into StatusTransitions and copies its enumeration into a list, so
 * tests can index the transitions in document order. Each transition exposes its from status, its
 * role and its target, and the target holds its field and card type conditions. The last test
 * builds publication output status settings on a fake configuration and renames a status through
 * SetValue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Dalvovia.RalreRa.Components.Settings.Status;
using Xunit;
using System;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.Tests.Components.Settings
{
    /// <summary>
    /// The status transitions of the status settings as read from their XML.
    /// </summary>
    public class StatusTransitionTests
    {
        /// <summary>
        /// Two FromStatus elements, one with a role and a conditional target and one with neither,
        /// plus an Other element that must not become a transition.
        /// </summary>
        private const string TransitionsXml =
            "<Transitions>" +
            "  <FromStatus ref=\"VSTATUSDRAFT\" userrole=\"Author\">" +
            "    <ToStatus ref=\"VSTATUSRELEASED\">" +
            "      <MetaDataCondition>" +
            "        <ISHField ref=\"FAUTHOR\" value=\"admin\" />" +
            "        <ISHField ref=\"FREVIEWER\" />" +
            "      </MetaDataCondition>" +
            "    </ToStatus>" +
            "  </FromStatus>" +
            "  <FromStatus ref=\"VSTATUSRELEASED\">" +
            "    <ToStatus ref=\"VSTATUSDRAFT\" />" +
            "  </FromStatus>" +
            "  <Other ref=\"IGNORED\" />" +
            "</Transitions>";

        private static List<StatusTransition> Read(string xml)
        {
            // The status list definition is only needed when checking whether a value is used.
            StatusTransitions transitions = new StatusTransitions(null, XElement.Parse(xml));
            List<StatusTransition> list = new List<StatusTransition>();
            foreach (StatusTransition transition in transitions)
            {
                list.Add(transition);
            }
            return list;
        }

        [Fact]
        public void Transitions_OtherElements_AreNotTransitions()
        {
            // Only the two FromStatus elements count; the Other element is skipped.
            Assert.Equal(2, Read(TransitionsXml).Count);
        }

        [Fact]
        public void Transition_ReadsFromToAndRole()
        {
            StatusTransition first = Read(TransitionsXml)[0];
            Assert.Equal("VSTATUSDRAFT", first.FromStatus);
            Assert.Equal("VSTATUSRELEASED", first.ToStatus.Name);
            Assert.Equal("Author", first.UserRole);
        }

        [Fact]
        public void Transition_WithoutRoleHasAnEmptyRole()
        {
            StatusTransition second = Read(TransitionsXml)[1];
            // A missing userrole attribute reads as an empty string, not null.
            Assert.Equal(string.Empty, second.UserRole);
            Assert.Equal("VSTATUSDRAFT", second.ToStatus.Name);
        }

        [Fact]
        public void Transition_ReadsTheFieldConditionsOfTheTarget()
        {
            ToStatus toStatus = Read(TransitionsXml)[0].ToStatus;
            // Field conditions keep document order, and FREVIEWER has no value attribute, so its
            // value reads as an empty string.
            Assert.Equal(new[] { "FAUTHOR", "FREVIEWER" }, toStatus.Fields.Select(f => f.Name));
            Assert.Equal("admin", toStatus.Fields[0].Value);
            Assert.Equal(string.Empty, toStatus.Fields[1].Value);
            // A condition with only ISHField entries gives no card type conditions.
            Assert.Empty(toStatus.CardTypes);
        }

        [Fact]
        public void Transition_WithoutConditionHasNoFieldsAndNoCardTypes()
        {
            ToStatus toStatus = Read(TransitionsXml)[1].ToStatus;
            // A target without a MetaDataCondition still has empty lists rather than null ones.
            Assert.Empty(toStatus.Fields);
            Assert.Empty(toStatus.CardTypes);
        }

        [Fact]
        public void Transition_WithoutTargetHasNoToStatus()
        {
            // A FromStatus without a ToStatus child still counts as a transition, with a null
            // target.
            List<StatusTransition> transitions = Read("<Transitions><FromStatus ref=\"VSTATUSDRAFT\" /></Transitions>");
            Assert.Single(transitions);
            Assert.Null(transitions[0].ToStatus);
        }

        [Fact]
        public void FieldCondition_ValueChangesAreWrittenIntoTheXml()
        {
            StatusTransition first = Read(TransitionsXml)[0];
            first.ToStatus.Fields[0].Value = "editor";
            // The new value lands in the value attribute, so the transition's XML text shows it.
            Assert.Contains("value=\"editor\"", first.ToString());
            // An empty value leaves the attribute as it was.
            first.ToStatus.Fields[0].Value = string.Empty;
            Assert.Equal("editor", first.ToStatus.Fields[0].Value);
        }

        [Fact]
        public void PublicationOutputStatus_RenamedStatus_ReachesItsDefinition()
        {
            // The fake answers only GetLOVDefinition: DUSERROLE gets definition 2, and every other
            // name gets DPUBSTATUS with 1.
            IProjectConfiguration configuration = FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetLOVDefinition"] = args => "DUSERROLE".Equals(args[0]) ? new LOVDefinition(2, "DUSERROLE") : new LOVDefinition(1, "DPUBSTATUS"),
            });
            PublicationOutputStatusConfiguration statusConfiguration = PublicationOutputStatusConfiguration.Create(ComponentsTestFakes.SettingsValue(
                "<pubstatusconfiguration version=\"1.0\"><StateDefinition><DraftStates><Status Elm=\"VPUBSTATUSDRAFT\" value=\"Draft\" /></DraftStates></StateDefinition><Transitions /></pubstatusconfiguration>",
                stored: true), configuration);

            // The value's first argument, 1, is the same number the fake gives DPUBSTATUS, and its
            // element matches the VPUBSTATUSDRAFT status, so the test expects that status's value
            // Draft to become Concept.
            statusConfiguration.SetValue(new Dalvovia.RalreRa.Components.LovObjects.LovValue(1, "VPUBSTATUSDRAFT", "Concept", string.Empty));

            Assert.Equal("Concept", statusConfiguration.StatusDefinitions["VPUBSTATUSDRAFT"].Value);
        }
    }
}
