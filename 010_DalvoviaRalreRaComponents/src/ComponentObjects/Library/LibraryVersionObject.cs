/*
 * Pairs a library logical card with one of its versions, passing both to the base and keeping them
 * as typed properties so callers get the library types.
 */
using System;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Library {
    public class LibraryVersionObject : ComponentVersionObject {
        public LibraryLogical Logical { get; private set; }
        public LibraryVersion Version { get; private set; }
        public LibraryVersionObject(LibraryLogical logical, LibraryVersion version) : base(logical, version) {
            Logical = logical;
            Version = version;
        }
    }
}
