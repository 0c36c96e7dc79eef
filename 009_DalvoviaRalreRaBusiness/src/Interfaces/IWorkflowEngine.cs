/*
 * Declares how the business layer reads status information: one call maps an element string to a
 * StatusType, and overloads return, as a Lov, the target statuses for a given object, filtered by
 * the caller's role list and an ActivityFilter.
 */
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.ProjectObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.Interfaces
{
   using Annotation = Dalvovia.RalreRa.Components.AnnotationObjects.Annotation;
   using Project = Dalvovia.RalreRa.Components.ProjectObjects.Project;

   public interface IWorkflowEngine
   {
      /// <summary>
      /// Provides a read only access to the TargetStatus for the WorkflowEngine
      /// </summary>
      TargetStatus TargetStatusType { get; }
      StatusType GetStatusType(string element);
      /// <summary>
      /// Each of these overloads takes the same role list and activity filter and differs only in
      /// the kind of object it inspects.
      /// </summary>
      Lov GetPossibleTargetStatuses(ComponentObject componentObject, UniqueStringList userRoles, ActivityFilter activityFilter);
      Lov GetPossibleTargetStatuses(Annotation annotation, UniqueStringList userRoles, ActivityFilter activityFilter);
      Lov GetPossibleTargetStatuses(PublicationOutputObject publicationOutputObject, UniqueStringList userRoles, ActivityFilter activityFilter);
      Lov GetPossibleTargetStatuses(Project project, UniqueStringList userRoles, ActivityFilter activityFilter);
      /// <summary>
      /// This overload takes only an object type, not an instance.
      /// </summary>
      Lov GetPossibleTargetStatuses(ISHType ishObjectType, UniqueStringList userRoles, ActivityFilter activityFilter);
   }
}
