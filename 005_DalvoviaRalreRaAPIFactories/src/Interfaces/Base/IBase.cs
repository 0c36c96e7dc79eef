namespace Dalvovia.RalreRa.API.Interfaces.Base
{
    /// <summary>
    /// Marks a service that the factories create for an operation.
    /// </summary>
    public interface IBase
    {
    }
}
