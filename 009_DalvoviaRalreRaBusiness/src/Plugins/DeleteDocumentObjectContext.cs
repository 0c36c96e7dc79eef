/*
 * Describes a document object being deleted, at logical, version or language level, to the plugin
 * engine. It also carries a separate OriginalLevel supplied by the caller. Field writes are
 * refused, and the product definition adds both levels as conditions alongside the basic ones.
 */
using Dalvovia.RalreRa.Business.Plugins.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.ConditionFilter;
using System;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Business.Plugins
{
  public class DeleteDocumentObjectContext : BaseDocumentObjectContext
  {
    public DeleteDocumentObjectContext(ComponentLogical componentLogical, CurrentAction currentAction, IshLevel originalLevel)
        : base(componentLogical, currentAction)
    {
      OriginalLevel = originalLevel;
    }

    public DeleteDocumentObjectContext(ComponentVersionObject componentVersionObject, CurrentAction currentAction, IshLevel originalLevel)
        : base(componentVersionObject, currentAction)
    {
      OriginalLevel = originalLevel;
    }

    public DeleteDocumentObjectContext(ComponentObject componentObject, CurrentAction currentAction, IshLevel originalLevel)
        : base(componentObject, currentAction)
    {
      OriginalLevel = originalLevel;
    }

    public IshLevel OriginalLevel { get; }

    /// <summary>
    /// Field writes are refused outright with NotSupportedException at every level.
    /// </summary>
    protected override void SetFieldValueByLevel(string name, IshLevel level, FieldValue fieldValue)
    {
      throw new NotSupportedException();
    }

    protected override ProductDefinition GenerateProductDefinition()
    {
      var conditions = BuildBasicCondition();
      // Both levels share this mapping. A version-level context created with OriginalLevel
      // Logical, for instance, gives ISHLevel version and OriginalLevel logical.
      var mapping = new Dictionary<IshLevel, List<string>>
      {
        {IshLevel.Logical, new List<string> {"logical"}},
        {IshLevel.Version, new List<string> {"version"}},
        {IshLevel.Language, new List<string> {"lng"}}
      };
      AppendIshLevelCondition(conditions, IshLevel, "ISHLevel", mapping);
      AppendIshLevelCondition(conditions, OriginalLevel, "OriginalLevel", mapping);
      return new ProductDefinition(conditions);
    }
  }
}
