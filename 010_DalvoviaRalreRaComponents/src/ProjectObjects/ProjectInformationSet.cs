/*
 * Collects projects, assignees and project-assignee pairs for the base InformationSet, keyed by
 * card id. Existing cards are recorded in private dictionaries as they are added. Cards with
 * Create status go only to the base. Validate then rebuilds the public dictionaries from the
 * private ones. It keeps only card ids still present in the base LevelCards, so the public views
 * stay empty until Validate runs. Filter results add projects, or project-assignee pairs, one
 * entry at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Interfaces.Project;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.ProjectObjects
{
    public class ProjectInformationSet : InformationSet
    {
        /// <summary>
        /// The three public views are replaced on each Validate call. The three readonly
        /// dictionaries below hold everything added so far.
        /// </summary>
        private Dictionary<long, Project> _projects = new Dictionary<long, Project>();
        private Dictionary<long, Assignee> _assignees = new Dictionary<long, Assignee>();
        private Dictionary<long, ProjectAssigneeObject> _projectAssigneeObject = new Dictionary<long, ProjectAssigneeObject>();
        private readonly Dictionary<long, Project> _internalProjects = new Dictionary<long, Project>();
        private readonly Dictionary<long, Assignee> _internalAssignees = new Dictionary<long, Assignee>();
        private readonly Dictionary<long, ProjectAssigneeObject> _internalProjectAssigneeObject = new Dictionary<long, ProjectAssigneeObject>();

        public IDictionary<long, Project> Projects
        {
            get { return _projects; }
        }

        public IDictionary<long, Assignee> Assignees
        {
            get { return _assignees; }
        }

        public IDictionary<long, ProjectAssigneeObject> ProjectAssigneeObject
        {
            get { return _projectAssigneeObject; }
        }

        public override void Validate()
        {
            base.Validate();
            // An entry survives only if base.Validate left its card id in LevelCards. Calling
            // Validate again recomputes from the full private sets.
            _projects = _internalProjects
                .Where(project => LevelCards.ContainsKey(project.Key))
                .ToDictionary(project => project.Key, project => project.Value);
            _assignees = _internalAssignees
                .Where(assignee => LevelCards.ContainsKey(assignee.Key))
                .ToDictionary(assignee => assignee.Key, assignee => assignee.Value);
            _projectAssigneeObject = _internalProjectAssigneeObject
                .Where(projectAssigneeObject => LevelCards.ContainsKey(projectAssigneeObject.Key))
                .ToDictionary(projectAssigneeObject => projectAssigneeObject.Key, projectAssigneeObject => projectAssigneeObject.Value);
        }

        public override void Add(LevelCard levelCard)
        {
            var project = levelCard as Project;
            if (project != null)
            {
                Add(project);
                return;
            }
            var assignee = levelCard as Assignee;
            if (assignee != null)
            {
                Add(assignee);
                return;
            }
            // Only Project and Assignee cards are accepted through the LevelCard overload.
            throw new RalreRaInvalidOperationException("'levelCard' parameter has unsupported type '" + levelCard.GetType().Name + "'");
        }

        public void Add(Project project)
        {
            // A new card has no stable card id yet, so it goes only to the base and never appears
            // in Projects.
            if (project.LevelCardStatus == LevelCardStatus.Create)
            {
                base.Add(project);
                return;
            }
            // A card id already recorded is ignored, so adding the same project twice registers it
            // once.
            if (_internalProjects.ContainsKey(project.CardId))
            {
                return;
            }
            base.Add(project);
            _internalProjects[project.CardId] = project;
        }

        public void Add(Assignee assignee)
        {
            if (assignee.LevelCardStatus == LevelCardStatus.Create)
            {
                base.Add(assignee);
                return;
            }
            if (_internalAssignees.ContainsKey(assignee.CardId))
            {
                return;
            }
            base.Add(assignee);
            _internalAssignees[assignee.CardId] = assignee;
        }

        /// <summary>
        /// Pairs are keyed by assignee card id. A second pair for the same assignee is ignored, and
        /// its project and assignee are not added.
        /// </summary>
        public void Add(ProjectAssigneeObject projectAssigneeObject)
        {
            if (!_internalProjectAssigneeObject.ContainsKey(projectAssigneeObject.Assignee.CardId))
            {
                Add(projectAssigneeObject.Project);
                Add(projectAssigneeObject.Assignee);
                _internalProjectAssigneeObject[projectAssigneeObject.Assignee.CardId] = projectAssigneeObject;
            }
        }

        public void Add(IProjectFilterResultSet projectFilterResultSet)
        {
            foreach (IProjectFilterResultSetEntry entry in projectFilterResultSet)
            {
                Project project;
                // Entries for the same project share one Project instance once it has been
                // recorded, so its assignees point at the same ancestor.
                if (!_internalProjects.TryGetValue(entry.ProjectCardId, out project))
                {
                    project = new Project(entry.ProjectCardId);
                }
                switch (entry.IshLevel)
                {
                    case ISHLevel.Project:
                        Add(project);
                        break;
                    case ISHLevel.ProjectAssignee:
                        // A new Assignee is built for every entry. If that assignee id is already
                        // paired, Add discards it.
                        var assignee = new Assignee(entry.AssigneeCardId);
                        var projectAssigneeObject = new ProjectAssigneeObject(project, assignee);
                        Add(projectAssigneeObject);
                        break;
                    default:
                        throw new NotImplementedException(string.Format("Unsupported ISHLevel '{0}'", entry.IshLevel));
                }
            }
        }
    }
}
