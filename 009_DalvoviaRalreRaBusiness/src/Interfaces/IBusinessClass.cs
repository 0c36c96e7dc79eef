/*
 * Shared base contract for business classes. It checks system fields for each kind of field set
 * and filters them per CRUD mode.
 */
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Business.Interfaces
{
    public interface IBusinessClass
    {
        void CheckSystemFields(IEnumerable<IIshField> ishFields, crudMode crudMode);

        void CheckSystemFields(IshRequestedFields ishRequestedFields);

        void CheckSystemFields(IshFilterFields ishFilterFields);

        void CheckSystemFields(IshRequiredCurrentFields ishRequiredCurrentFields);

        IshFields FilterSystemFields(IshFields ishFields, crudMode crudMode);
    }
}
