/*
 * Declares inbox lookups: definitions and names can be listed, and an inbox's content fetched
 * either by name with requested fields or by id without them; MEF exports implementers.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.IshObject;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Defines inbox operations for accessing the predefined "queue" folders.
    /// </summary>
    [InheritedExport(typeof(IInbox))]
    public interface IInbox : IBusinessClass {
        IList<IshInboxDefinition> GetInboxDefinitions();
        IshObjects GetInboxContentByName(string inboxName, Dalvovia.RalreRa.BorderControl.Fields.IshRequestedFields ishRequestedFields);
        IList<string> GetInboxNames();
        IshObjects GetInboxContentById(string inboxId);
    }
}
