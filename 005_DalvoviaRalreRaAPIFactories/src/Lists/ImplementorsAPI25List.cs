/*
 * Ties the registry to the IBaseAPI25 interface family; Factory25 reads instances of it.
 */
using Dalvovia.RalreRa.API.Factories.Lists.Base;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Factories.Lists
{
    public class ImplementorsAPI25List : BaseImplementorsList<IBaseAPI25, IBaseAPI25WithAC>
    {
        public ImplementorsAPI25List()
        {
        }
    }
}
