/*
 * Declares three enums for document cards: the result of checking or changing a field value, the
 * life-cycle state of a card, and the database action to take for it.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers.Diagnostics;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// LevelCard treats Updated as a change that needs storing and raises FieldValueException for
    /// InvalidValue, NotEnoughValues and TooManyValues.
    /// </summary>
    public enum FieldValueStatus { Valid, TooManyValues, NotEnoughValues, Updated, InvalidValue };
    /// <summary>
    /// Unlike LevelCardStatus, it has no UpdatePending or CheckedOut state.
    /// </summary>
    public enum DocumentCardStatus { Read, Create, Update, FlaggedForDeletion, Deleted };
    public enum DocumentCardAction { NoAction, Create, Update, Delete }
}
