using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.BackgroundTaskObjects;
using Dalvovia.RalreRa.Core.Table;

namespace Dalvovia.RalreRa.BorderControl.BackgroundTask
{
    /// <summary>
    /// Small wrapper on IBackgroundTaskData
    /// </summary>
    public class IshBackgroundTaskDataObject: IshTableRow<IBackgroundTaskData>
    {
        /// <summary>
        /// Create a new IshBackgroundTaskDataObject
        /// </summary>
        /// <param name="obj"></param>
        public IshBackgroundTaskDataObject(IBackgroundTaskData obj = null): base(obj)
        {
            
        }
        
        /// <summary>
        /// Create a new IshBackgroundTaskDataObject
        /// </summary>
        /// <param name="itemNavigator"></param>
        public IshBackgroundTaskDataObject(XPathNavigator itemNavigator): base(itemNavigator)
        {
            
        }

        public override void InitializeFromXml(XPathNavigator navigator)
        {
            // Only the reference is read back; the data stays with the stored task.
            if (long.TryParse(navigator.GetAttribute("ishdataref", string.Empty), out long dataRef))
            {
                ObjectId = dataRef;
            }
        }

        public override void WriteXml(IshXmlWriter xmlWriter)
        {
            // The component must implement IBlobTableRow; otherwise the cast throws.
            using (var dbStream = ((IBlobTableRow)Component).CreateStream())
            {
                // When there is no stream, nothing is written, not even an empty element.
                if (dbStream?.Stream == null) return;
                xmlWriter.WriteStartElement("ishbackgroundtaskdataobject");
                // The attribute is written before the data, because attributes cannot follow
                // content.
                xmlWriter.WriteAttributeString("ishdataref", Component.DataId.ToString());
                xmlWriter.WriteData(dbStream.Stream);
                xmlWriter.WriteEndElement();
            }
        }
    }
}
