using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.Validation;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// A language object with its revision log, written as an ishobject element holding the
    /// requested fields and an ishchanges element.
    /// </summary>
    public class IshObjectRevisionInfo
    {
        /// <summary>
        /// The language object
        /// </summary>
        public IshObjectComponent IshObjectComponent { get; }

        /// <summary>
        /// Available actions for this object
        /// </summary>
        public IList<IshAction> AvailableActions { get; set; }

        public IshObjectRevisionInfo(IshObjectComponent ishObjectComponent)
        {
            IshObjectComponent = ishObjectComponent;
        }

        /// <summary>
        /// Writes the object; the fields only when requested, the revision log always.
        /// </summary>
        public void GetXml(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata)
        {
            IshObjectComponent.InitializeXml(ref xmlWriter);
            if (requestedMetadata != null && requestedMetadata.Count > 0)
            {
                IshObjectComponent.AppendIshFieldsXml(ref xmlWriter, requestedMetadata);
            }
            IshObjectComponent.AppendRevisionInfoXml(ref xmlWriter);
            xmlWriter.WriteEndElement();
        }
    }
}
