using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.FieldSetup;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers.Diagnostics;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.RalreRa.Core.Library;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Planned change for a level card, as opposed to its current status below.
    /// </summary>
    public enum LevelCardAction { NoAction, Create, Update, Delete };
    /// <summary>
    /// Unlike document cards, level cards have an UpdatePending state between Update and the stored
    /// result.
    /// </summary>
    public enum LevelCardStatus { Read, Create, Update, UpdatePending, FlaggedForDeletion, Deleted };
}
