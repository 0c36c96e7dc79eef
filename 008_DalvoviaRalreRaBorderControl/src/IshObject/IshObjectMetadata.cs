/*
 * Pairs one ISH object with its list of metadata fields, and both start out null.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Fields;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public class IshObjectMetadata
    {
        public BaseIshObject IshObject;
        public List<IshMetadataField> Metadata;
    }
}
