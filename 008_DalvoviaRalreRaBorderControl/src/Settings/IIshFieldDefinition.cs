/*
 * Exposes a field definition's name, labels, level, type, value list reference and the object
 * types it applies to, plus flags for where the field may be used, and writes the definition out
 * through an IshXmlWriter.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.Settings
{
    public interface IIshFieldDefinition
    {
        string Name { get; }
        string Label { get; }
        string Description { get; }
        bool IsMandatory();
        bool IsMultiValue();
        bool IsSystem();
        int MaximumLength();
        bool IsDescriptive();
        bool IsBasic();
        bool AllowOnRead();
        bool AllowOnSmartTagging();
        string MetadataBindingSourceRef { get; }
        bool AllowOnCreate();
        bool AllowOnUpdate();
        bool AllowOnSearch();
        ISHLevel Level { get; }
        IshFieldType Type { get; }
        string IshLovRef { get; }
        List<IshType> IshTypes { get; }

        /// <summary>
        /// Writes into the supplied writer instead of returning the XML.
        /// </summary>
        void GetXml(Helpers.IshXmlWriter xmlWriter);
    }
}
