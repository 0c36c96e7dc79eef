/*
 * Oracle variant of the selector data layer, using only the shared base behaviour.
 */
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    internal class SelectorServiceDataOracle : SelectorServiceData
    {
        internal SelectorServiceDataOracle(IProjectConfiguration projectConfiguration)
            : base(projectConfiguration)
        {
        }
    }
}
