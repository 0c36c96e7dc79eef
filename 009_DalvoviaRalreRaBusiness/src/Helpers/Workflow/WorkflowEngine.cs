using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.ProjectObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Components.Settings.Status;
using Dalvovia.RalreRa.Components.Settings.Status.Base;
using Dalvovia.RalreRa.Components.TranslationJobObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business.Helpers.Workflow
{
    using Annotation = Dalvovia.RalreRa.Components.AnnotationObjects.Annotation;
    using Project = Dalvovia.RalreRa.Components.ProjectObjects.Project;
    using TranslationJob = Dalvovia.RalreRa.Components.TranslationJobObjects.TranslationJob;

    /// <summary>
    /// The WorkflowEngine transforms pre-configured workflow statuses and transitions into practical use.
    /// For instance the engine and respecting the scope you decide via service settings.
    /// </summary>
    public class WorkflowEngine : IWorkflowEngine
    {
        /// <summary>
        /// Fixed at construction; decides which status configuration Initialize loads.
        /// </summary>
        public TargetStatus TargetStatusType { get; }
        public StatusConfiguration StatusConfiguration { get; private set; }

        /// <summary>
        /// When false, field filters on transitions are skipped for component objects, publication
        /// outputs and annotations. Translation jobs are always filtered and projects never,
        /// whatever this flag says.
        /// </summary>
        private readonly bool _shouldFilterStatusesWithFieldValues;

        /// <summary>
        /// Private so every instance goes through Create, which runs Initialize; without that
        /// StatusConfiguration stays null and every query fails.
        /// </summary>
        private WorkflowEngine(TargetStatus targetStatus, bool shouldFilterStatusesWithFieldValues)
        {
            TargetStatusType = targetStatus;
            _shouldFilterStatusesWithFieldValues = shouldFilterStatusesWithFieldValues;
        }

        /// <summary>
        /// Loads the configuration for the target once per engine; all later queries reuse it.
        /// Targets not listed throw NotImplementedException.
        /// </summary>
        private void Initialize()
        {
            switch (TargetStatusType)
            {
                case TargetStatus.ContentObject:
                    StatusConfiguration = ContentObjectStatusConfiguration.Get();
                    break;
                case TargetStatus.Publication:
                    StatusConfiguration = PublicationOutputStatusConfiguration.Get();
                    break;
                case TargetStatus.TranslationJob:
                    StatusConfiguration = TranslationJobStatusConfiguration.Get();
                    break;
                case TargetStatus.Annotation:
                    StatusConfiguration = AnnotationStatusConfiguration.Get();
                    break;
                case TargetStatus.Project:
                    StatusConfiguration = ProjectStatusConfiguration.Get();
                    break;
                default:
                    throw new NotImplementedException($"TargetStatusType '{TargetStatusType}' is not supported");
            }
        }

        /// <summary>
        /// Tries to return an object with status field and a status property block with all the possibles statuses the feedback user his userRoles can select.  Those possibles statusses are based on the configured workflow in the DB.  DCTM operators are adhered and all possible workflow properies are taken in consideration.
        /// </summary>
        /// <param name="ishObjectType">ISHType supported ones are: Annotation, Project, Version..., other ISHTypes? </param>
        /// <param name="userRoles">Adhere OR operators on the workflow properties like userRoles</param>
        /// <param name="activityFilter">Indicates if all, only active or only inactive statuses need to be returned.</param>
        /// <returns>Lov of Status with all the possible statuses</returns>
        public Lov GetPossibleTargetStatuses(ISHType ishObjectType, UniqueStringList userRoles, ActivityFilter activityFilter)
        {
            // There is no current status here, so only initial statuses are offered and field
            // filters never apply.
            return PossibleStatusTransitions.Create(StatusConfiguration, ishObjectType, userRoles).GetStatuses(activityFilter);
        }

        /// <summary>
        /// Tries to return a Status to update the status of the object and a status property block with all the possibles statuses the feedback user his userRoles can select.  Those possibles statusses are based on the configured workflow in the DB.  DCTM operators are adhered and all possible workflow properies are taken in consideration.
        /// </summary>
        /// <param name="ishObjectType">ISHType supported ones are: Annotation, Project, Version..., other ISHTypes? </param>
        /// <param name="userRoles">Adhere OR operators on the workflow properties like userRoles</param>
        /// <param name="fromStatus">status in where the original object is currently in ...</param>
        /// <param name="activityFilter">Indicates if all, only active or only inactive statuses need to be returned.</param>
        /// <returns>Status with all the possible statuses</returns>
        public Lov GetPossibleTargetStatuses(ISHType ishObjectType, UniqueStringList userRoles, string fromStatus, ActivityFilter activityFilter)
        {
            // Resolves the status element to its list value. If the lookup yields null, Create
            // treats it as no current status and offers the initial statuses.
            var lovValue = new LOVValueManagement().GetLOVValue(StatusConfiguration.StatusLovDefinition.Id, fromStatus, true);
            return GetPossibleTargetStatuses(ishObjectType, userRoles, lovValue, activityFilter);
        }

        /// <summary>
        /// Tries to return a Status to update the status of the object and a status property block with all the possibles statuses the feedback user his userRoles can select.  Those possibles statusses are based on the configured workflow in the DB.  DCTM operators are adhered and all possible workflow properies are taken in consideration.
        /// </summary>
        /// <param name="ishObjectType">ISHType supported ones are: Annotation, Project, Version..., other ISHTypes? </param>
        /// <param name="userRoles">Adhere OR operators on the workflow properties like userRoles</param>
        /// <param name="fromStatus">status in where the original object is currently in ...</param>
        /// <param name="activityFilter">Indicates if all, only active or only inactive statuses need to be returned.</param>
        /// <returns>Status with all the possible statuses</returns>
        public Lov GetPossibleTargetStatuses(ISHType ishObjectType, UniqueStringList userRoles, LOVValue fromStatus, ActivityFilter activityFilter)
        {
            // A null fromStatus gives the initial statuses; field filters never apply on this
            // path.
            return PossibleStatusTransitions.Create(StatusConfiguration, ishObjectType, userRoles, fromStatus).GetStatuses(activityFilter);
        }

        /// <summary>
        /// Tries to return a Status to update the status of the object and a status property block with all the possibles statuses the feedback user his userRoles can select.  Those possibles statusses are based on the configured workflow in the DB.  DCTM operators are adhered and all possible workflow properies are taken in consideration.
        /// </summary>
        /// <param name="componentObject">ComponentObject</param>
        /// <param name="userRoles">Adhere OR operators on the workflow properties like userRoles</param>
        /// <param name="activityFilter">Indicates if all, only active or only inactive statuses need to be returned.</param>
        /// <returns>Lov with all the possible statuses</returns>
        public Lov GetPossibleTargetStatuses(ComponentObject componentObject, UniqueStringList userRoles, ActivityFilter activityFilter = ActivityFilter.None)
        {
            // The status comes from the language card, but field filters below are checked against
            // the logical card.
            var fromStatus = componentObject.Language.Status.OriginalValue;
            // The object's own IshType drives card-type matching, so transitions restricted to
            // other card types are dropped.
            var possibleStatusTransitions = PossibleStatusTransitions.Create(StatusConfiguration, componentObject.IshType, userRoles, fromStatus);
            if (_shouldFilterStatusesWithFieldValues)
                possibleStatusTransitions.Filter(componentObject.Logical);
            return possibleStatusTransitions.GetStatuses(activityFilter);
        }

        /// <summary>
        /// Tries to return a Status to update the status of the object and a status property block with all the possibles statuses the feedback user his userRoles can select.  Those possibles statusses are based on the configured workflow in the DB.  DCTM operators are adhered and all possible workflow properies are taken in consideration.
        /// </summary>
        /// <param name="publicationOutputObject">PublicationOutputObject</param>
        /// <param name="userRoles">Adhere OR operators on the workflow properties like userRoles</param>
        /// <param name="activityFilter">Indicates if all, only active or only inactive statuses need to be returned.</param>
        /// <returns>Lov with all the possible statuses</returns>
        public Lov GetPossibleTargetStatuses(PublicationOutputObject publicationOutputObject, UniqueStringList userRoles, ActivityFilter activityFilter = ActivityFilter.None)
        {
            var fromStatus = publicationOutputObject.PublicationOutput.Status.OriginalValue;
            // ISHNone disables card-type matching, so card types on transitions are ignored for
            // publication outputs.
            var possibleStatusTransitions = PossibleStatusTransitions.Create(StatusConfiguration, ISHType.ISHNone, userRoles, fromStatus);
            if (_shouldFilterStatusesWithFieldValues)
                possibleStatusTransitions.Filter(publicationOutputObject.Logical);
            return possibleStatusTransitions.GetStatuses(activityFilter);
        }

        /// <summary>
        /// Tries to return a Status to update the status of the object and a status property block with all the possibles statuses the feedback user his userRoles can select.  Those possibles statusses are based on the configured workflow in the DB.  DCTM operators are adhered and all possible workflow properies are taken in consideration.
        /// </summary>
        /// <param name="translationJob">TranslationJob</param>
        /// <param name="userRoles">Adhere OR operators on the workflow properties like userRoles</param>
        /// <param name="activityFilter">Indicates if all, only active or only inactive statuses need to be returned.</param>
        /// <returns>Lov with all the possible statuses</returns>
        public Lov GetPossibleTargetStatuses(TranslationJob translationJob, UniqueStringList userRoles, ActivityFilter activityFilter)
        {
            var fromStatus = translationJob.Status.OriginalValue;
            var possibleStatusTransitions = PossibleStatusTransitions.Create(StatusConfiguration, ISHType.ISHNone, userRoles, fromStatus);
            // Filtered even when the engine was created with filtering off.
            possibleStatusTransitions.Filter(translationJob);
            return possibleStatusTransitions.GetStatuses(activityFilter);
        }

        /// <summary>
        /// Tries to return a Status to update the status of the object and a status property block with all the possibles statuses the feedback user his userRoles can select.  Those possibles statusses are based on the configured workflow in the DB.  DCTM operators are adhered and all possible workflow properies are taken in consideration.
        /// </summary>
        /// <param name="annotation">Annotation</param>
        /// <param name="userRoles">Adhere OR operators on the workflow properties like userRoles</param>
        /// <param name="activityFilter">Indicates if all, only active or only inactive statuses need to be returned.</param>
        /// <returns>Lov with all the possible statuses</returns>
        public Lov GetPossibleTargetStatuses(Annotation annotation, UniqueStringList userRoles, ActivityFilter activityFilter)
        {
            var fromStatus = annotation.Status.OriginalValue;
            // Passing Annotation means card-type restrictions on transitions are applied.
            var possibleStatusTransitions = PossibleStatusTransitions.Create(StatusConfiguration, ISHType.ISHAnnotation, userRoles, fromStatus);
            if (_shouldFilterStatusesWithFieldValues)
                possibleStatusTransitions.Filter(annotation);
            return possibleStatusTransitions.GetStatuses(activityFilter);
        }

        /// <summary>
        /// Tries to return a Status to update the status of the object and a status property block with all the possibles statuses the feedback user his userRoles can select.  Those possibles statusses are based on the configured workflow in the DB.  DCTM operators are adhered and all possible workflow properies are taken in consideration.
        /// </summary>
        /// <param name="project">Project</param>
        /// <param name="userRoles">Adhere OR operators on the workflow properties like userRoles</param>
        /// <param name="activityFilter">Indicates if all, only active or only inactive statuses need to be returned.</param>
        /// <returns>Lov with all the possible statuses</returns>
        public Lov GetPossibleTargetStatuses(Project project, UniqueStringList userRoles, ActivityFilter activityFilter)
        {
            var fromStatus = project.Status.OriginalValue;
            // No field filtering for projects, even when the engine was created with it on.
            return PossibleStatusTransitions.Create(StatusConfiguration, ISHType.ISHProject, userRoles, fromStatus).GetStatuses(activityFilter);
        }

        public StatusType GetStatusType(string element)
        {
            return StatusConfiguration.StatusDefinitions[element].StatusType;
        }

        /// <summary>
        /// Field-value filtering is on by default.
        /// </summary>
        public static WorkflowEngine Create(TargetStatus targetStatus)
        {
            var userWorkflowEngine = new WorkflowEngine(targetStatus, true);
            userWorkflowEngine.Initialize();
            return userWorkflowEngine;
        }

        /// <summary>
        /// Pass false to skip field filters on the paths that honour the flag; translation jobs are
        /// filtered regardless.
        /// </summary>
        public static WorkflowEngine Create(TargetStatus targetStatus, bool shouldFilterStatusesWithFieldValues)
        {
            var userWorkflowEngine = new WorkflowEngine(targetStatus, shouldFilterStatusesWithFieldValues);
            userWorkflowEngine.Initialize();
            return userWorkflowEngine;
        }
    }
}
