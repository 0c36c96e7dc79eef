/*
 * Builds the XML view of one background task, optionally joined with one history entry, by copying
 * each requested metadata field out of the task or history object. Each constructor reads a
 * field's value from the task when the field's level is Task, and the history-aware one reads
 * every other level from the history entry. The fields are kept in request order, and WriteXml
 * writes them under an ishbackgroundtask element after the task and history references.
 */
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.BackgroundTaskObjects;

namespace Dalvovia.RalreRa.BorderControl.BackgroundTask
{
    public class IshBackgroundTask
    {
        /// <summary>
        /// Gets the IshTask ID.
        /// </summary>
        /// <value>The IshTask ID.</value>
        public long TaskId { get; }

        /// <summary>
        /// Gets the IshHistory ID.
        /// </summary>
        /// <value>The IshHistory ID.</value>
        public long? HistoryId { get; }

        /// <summary>
        /// Gets the IshFields
        /// </summary>
        private IshBackgroundTaskFields _ishFields = new IshBackgroundTaskFields();

        /// <summary>
        /// Constructor for an BackgroundTask only
        /// </summary>
        /// <param name="backgroundTask"></param>
        /// <param name="requestedMetadata"></param>
        public IshBackgroundTask(Dalvovia.RalreRa.Components.BackgroundTaskObjects.BackgroundTask backgroundTask, IshBackgroundTaskRequestedFields requestedMetadata)
        {
            TaskId = backgroundTask.TaskId;
            // There is no history here, so WriteXml leaves out the ishhistoryref attribute.
            HistoryId = null;
            foreach (var requestedField in requestedMetadata)
            {
                // Requested fields of any level other than Task are dropped without error, so the
                // output can hold fewer fields than were requested.
                if (requestedField.Level == Configuration.ISHBackgroundTaskLevel.Task)
                    _ishFields.Add(new IshBackgroundTaskField(requestedField.Element,
                                                              requestedField.Level,
                                                              backgroundTask.GetXmlValue(requestedField.Element,requestedField.ValueType),
                                                              requestedField.ValueType));
            }
        }

        /// <summary>
        /// Constructor for an BackgroundTask with History.
        /// </summary>
        /// <param name="backgroundTaskHistoryObject"></param>
        /// <param name="requestedMetadata"></param>
        public IshBackgroundTask(BackgroundTaskHistoryObject backgroundTaskHistoryObject, IshBackgroundTaskRequestedFields requestedMetadata)
        {
            TaskId = backgroundTaskHistoryObject.BackgroundTask.TaskId;
            HistoryId = backgroundTaskHistoryObject.BackgroundTaskHistory.HistoryId;
            foreach (var requestedField in requestedMetadata)
            {
                // Every non-Task level is read from the history entry, so each requested field
                // yields exactly one output field.
                if (requestedField.Level == Configuration.ISHBackgroundTaskLevel.Task)
                    _ishFields.Add(new IshBackgroundTaskField(requestedField.Element,
                                                              requestedField.Level,
                                                              backgroundTaskHistoryObject.BackgroundTask.GetXmlValue(requestedField.Element, requestedField.ValueType),
                                                              requestedField.ValueType));
                else
                     _ishFields.Add(new IshBackgroundTaskField(requestedField.Element,
                                                              requestedField.Level,
                                                              backgroundTaskHistoryObject.BackgroundTaskHistory.GetXmlValue(requestedField.Element, requestedField.ValueType),
                                                              requestedField.ValueType));
            }
        }
        
        /// <summary>
        /// Writes the xml representation given xmlWriter.
        /// </summary>
        /// <param name="xmlWriter"></param>
        public void WriteXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishbackgroundtask");
            xmlWriter.WriteAttributeString("ishtaskref", TaskId.ToString());
            // This attribute is written only when the history constructor set an ID; for example,
            // TaskId 12 with HistoryId 40 gives ishtaskref="12" ishhistoryref="40".
            if (HistoryId.HasValue)  xmlWriter.WriteAttributeString("ishhistoryref", HistoryId.ToString());
            // The fields are written as a nested ishfields element inside ishbackgroundtask, in
            // the order the constructor added them.
            _ishFields.WriteXml(xmlWriter);
            xmlWriter.WriteEndElement();
        }
    }
}
