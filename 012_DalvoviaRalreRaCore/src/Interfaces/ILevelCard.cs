/*
 * Minimal view of a level card: its id, card type, element, display name and a read-only check.
 * LevelCard implements it, and its ReadOnly returns false unless overridden.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers.Diagnostics;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Interfaces
{
    public interface ILevelCard
    {
        long CardId { get; }
        CardType CardType { get; }
        string Element { get; }
        string ObjectName { get; }
        bool ReadOnly();
    }
}
