/*
 * Pairs an illustration logical card with one of its versions, passing both to the base and
 * keeping them as typed properties so callers get the illustration types.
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

namespace Dalvovia.RalreRa.Components.ComponentObjects.Illustration {
    public class IllustrationVersionObject : ComponentVersionObject {
        public IllustrationLogical Logical { get; private set; }
        public IllustrationVersion Version { get; private set; }
        public IllustrationVersionObject(IllustrationLogical logical, IllustrationVersion version) : base(logical, version) {
            Logical = logical;
            Version = version;
        }
    }
}
