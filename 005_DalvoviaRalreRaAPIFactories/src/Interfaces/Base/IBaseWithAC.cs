namespace Dalvovia.RalreRa.API.Interfaces.Base
{
    /// <summary>
    /// Marks a service that the factories create for an operation and that works on an authentication context.
    /// </summary>
    public interface IBaseWithAC
    {
    }
}
