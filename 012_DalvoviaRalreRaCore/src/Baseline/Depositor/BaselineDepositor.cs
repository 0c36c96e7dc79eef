using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.Baseline.Depositor
{
  /// <summary>This makes RalreRa baseline operations possible.</summary>
  public class BaselineDepositor
  {
    private BaselineDepositorData _baselineDepositorData;

    /// <summary>Creates an instance of this class and let it operate.</summary>
    public BaselineDepositor() : base()
    {
      // The data subclass is chosen once, from the configured database type.
      _baselineDepositorData = BaselineDepositorData.Create();
    }

    /// <summary>Adding baseline entries at once.</summary>
    /// <param name="baselineInsertActions"></param>
    public void Insert(List<BaselineInsertAction> baselineInsertActions)
    {
      _baselineDepositorData.Insert(baselineInsertActions);
    }

    /// <summary>Updating baseline entries at once.</summary>
    /// <param name="baselineUpdateActions"></param>
    public void Update(List<BaselineUpdateAction> baselineUpdateActions)
    {
      _baselineDepositorData.Update(baselineUpdateActions);
    }

    /// <summary>Deleting baseline entries at once.</summary>
    /// <param name="baselineDeleteActions"></param>
    public void Delete(List<BaselineDeleteAction> baselineDeleteActions)
    {
      _baselineDepositorData.Delete(baselineDeleteActions);
    }
  }
}
