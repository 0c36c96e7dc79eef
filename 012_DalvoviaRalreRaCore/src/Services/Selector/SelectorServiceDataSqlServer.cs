/*
 * SQL Server variant of the selector data layer, using only the shared base behaviour.
 */
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    internal class SelectorServiceDataSqlServer : SelectorServiceData
    {
        internal SelectorServiceDataSqlServer(IProjectConfiguration projectConfiguration)
            : base(projectConfiguration)
        {
        }
    }
}
