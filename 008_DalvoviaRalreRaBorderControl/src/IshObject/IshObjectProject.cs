/*
 * Wraps a project as an ISHProject object keyed by the project's element, optionally paired with
 * an assignee. The first publication's title and version are read once during construction. The
 * title, the field set and the publication list are built on first read and then cached. When an
 * assignee is present, its card id is written as ishassigneeref and its fields are added after the
 * project's own.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Components.ProjectObjects;
using Dalvovia.RalreRa.BorderControl.Helpers;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public class IshObjectProject : BaseIshObject
    {
        private readonly Assignee _assignee;
        private IshFields _ishFields;
        private string _projectTitle;
        private IList<IshObjectPublicationOutput> _publications;

        /// <summary>
        /// Built once, with one IshObjectPublicationOutput per item enumerated from
        /// Project.Publications, or an empty list when that collection is null.
        /// </summary>
        public IList<IshObjectPublicationOutput> Publications => _publications ?? (_publications = InitializePublications());
        public Project Project { get; }
        public long? AssigneeReference { get; }
        public string AssigneeName => _assignee?.Name;
        public string PublicationTitle { get; private set; }
        public string PublicationVersionNumber { get; private set; }
        public override IshFields IshFields => _ishFields ?? (_ishFields = GetIshFields());
        public override string ObjectTitle => _projectTitle ?? (_projectTitle = GetProjectTitle());
        public string ObjectName { get; }

        public override void InitializeXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishobject");
            xmlWriter.WriteAttributeString("ishref", IshRef);
            xmlWriter.WriteAttributeString("ishtype", IshType.ToStringFast());
            if (_assignee != null)
                xmlWriter.WriteAttributeString("ishassigneeref", IshConverter.ToString(_assignee.CardId));
        }

        /// <summary>
        /// A null project throws ArgumentNullException. Publication title and version are captured
        /// here and never refreshed.
        /// </summary>
        public IshObjectProject(Project project) : base(ISHType.ISHProject, project?.Element)
        {
            Project = project ?? throw new ArgumentNullException(nameof(project));
            ObjectName = project.ObjectName;
            SetPublicationTitleAndVersion();
        }

        /// <summary>
        /// AssigneeReference stays null when the pair has no assignee, and ObjectName comes from
        /// the pair rather than from the project.
        /// </summary>
        public IshObjectProject(ProjectAssigneeObject projectAssignee) : base(ISHType.ISHProject, projectAssignee?.Project.Element)
        {
            if (projectAssignee == null) throw new ArgumentNullException(nameof(projectAssignee));
            Project = projectAssignee.Project;
            _assignee = projectAssignee.Assignee;
            AssigneeReference = _assignee?.CardId;
            ObjectName = projectAssignee.ObjectName;
            SetPublicationTitleAndVersion();
        }

        protected override bool GetReadOnly()
        {
            return Project.ReadOnly();
        }

        private string GetProjectTitle()
        {
            if (!Project.FieldValues.TryGetValue("FTITLE", out FieldValue title))
                return null;

            return title.ToString();
        }

        /// <summary>
        /// Project fields come first at the project's level, followed by assignee fields at the
        /// assignee's level when there is an assignee.
        /// </summary>
        private IshFields GetIshFields()
        {
            var ishFields = new IshFields
            {
                { Project.FieldValues, Project.IshLevel }
            };
            if (_assignee != null)
                ishFields.Add(_assignee.FieldValues, _assignee.IshLevel);
            return ishFields;
        }

        /// <summary>
        /// Only the first value of Project.Publications is used. When there is none, both
        /// properties stay null, and each one is also null when the publication lacks a version
        /// number or FTITLE.
        /// </summary>
        private void SetPublicationTitleAndVersion()
        {
            var publication = Project.Publications?.Values.FirstOrDefault();
            if (publication == null)
                return;
            PublicationVersionNumber = publication.VersionNumber?.ToString();
            PublicationTitle = publication.Logical.FieldValues.TryGetValue("FTITLE", out FieldValue title) ? title.ToString() : null;
        }

        private List<IshObjectPublicationOutput> InitializePublications()
        {
            var publications = new List<IshObjectPublicationOutput>();
            if (Project.Publications == null)
                return publications;

            foreach (var publicationOutput in Project.Publications)
                publications.Add(new IshObjectPublicationOutput(publicationOutput));

            return publications;
        }
    }
}
