/*
 * CRUD modes that CheckSystemFields and FilterSystemFields take as their mode argument.
 */
namespace Dalvovia.RalreRa.Business
{
    public enum crudMode { Create = 0, Read = 1, Update = 2, Delete = 3 };
}
