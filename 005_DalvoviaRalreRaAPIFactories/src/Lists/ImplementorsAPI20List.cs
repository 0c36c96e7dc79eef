/*
 * Ties the registry to the IBaseAPI20 interface family; Factory20 reads instances of it.
 */
using Dalvovia.RalreRa.API.Factories.Lists.Base;
using Dalvovia.RalreRa.API.Interfaces.API20.Base;

namespace Dalvovia.RalreRa.API.Factories.Lists
{
    public class ImplementorsAPI20List : BaseImplementorsList<IBaseAPI20, IBaseAPI20WithAC>
    {
        public ImplementorsAPI20List()
        {
        }
    }
}
