/*
 * Pairs a project with one of its assignees and points the assignee's Ancestor at the project, so
 * the assignee's object name includes the project. Create also appends a new assignee sub-card to
 * the project.
 */
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Components.ProjectObjects
{
    public class ProjectAssigneeObject
    {
        public ProjectAssigneeObject(Project project, Assignee assignee)
        {
            Project = project;
            Assignee = assignee;
            // Assigning the ancestor here changes Assignee.GetObjectName from the bare element to
            // the project=name form.
            assignee.Ancestor = project;
        }

        public Project Project { get; }

        public Assignee Assignee { get; }

        public string ObjectName
        {
            get { return Assignee.ObjectName; }
        }

        public static ProjectAssigneeObject Create(Project project, CardValue user)
        {
            Assignee assignee = project.CreateNewAssignee(user);
            return new ProjectAssigneeObject(project, assignee);
        }
    }
}
