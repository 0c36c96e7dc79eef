/*
 * Gathers background tasks into one list and writes them as an ishbackgroundtasks XML element.
 * History entries come first, then pending tasks whose id matches no history entry. A task found
 * in both sources therefore appears once, built from its history object, and GetXml writes the
 * tasks in that order.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.BackgroundTaskObjects;

namespace Dalvovia.RalreRa.BorderControl.BackgroundTask
{
    public class IshBackgroundTasks
    {
        private List<IshBackgroundTask> _list = new List<IshBackgroundTask>();

        public IshBackgroundTasks(BackgroundTasks backgroundTasks, IshBackgroundTaskRequestedFields requestedFields)
        {
            // Task ids of the history entries, used to skip pending tasks that are already listed.
            var ids = new List<long>();
            foreach (BackgroundTaskHistoryObject backgroundTaskHistoryObject in backgroundTasks.TaskHistoryList.Values)
            {
                _list.Add(new IshBackgroundTask(backgroundTaskHistoryObject, requestedFields));
                ids.Add(backgroundTaskHistoryObject.BackgroundTask.TaskId);
            }

            foreach (
                    Dalvovia.RalreRa.Components.BackgroundTaskObjects.BackgroundTask pendingBackgroundTask in backgroundTasks.TaskList.Values)
            {
                if (!ids.Contains(pendingBackgroundTask.TaskId))
                {
                    _list.Add(new IshBackgroundTask(pendingBackgroundTask, requestedFields));
                }
            }
        }

        public override string ToString()
        {
            // Uses a new writer for each call. GetXml adds the container element and each task's
            // XML before the text is read.
            using (var xmlWriter = new IshXmlWriter(false, null))
            {
                GetXml(xmlWriter);
                return xmlWriter.ToString();
            }
        }

        public void GetXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(Constants.IshBackgroundTasksNode);
            foreach (IshBackgroundTask ishBackgroundTask in _list)
            {
                ishBackgroundTask.WriteXml(xmlWriter);
            }

            xmlWriter.WriteEndElement();
        }
    }
}
