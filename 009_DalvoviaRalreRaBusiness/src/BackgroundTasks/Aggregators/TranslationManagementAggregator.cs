/*
 * Merges several translation event payloads into one. It collects the IshObjects of each payload
 * into a shared list and writes them back out as a single
 * OnReleasedCreateTranslationFromListEventData XML stream. A lone stream passes through unchanged.
 */
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Business.BackgroundTasks.Interfaces;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.Utilities.Common;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Aggregators
{
    public class TranslationManagementAggregator : IAggregator
    {
        /// <summary>
        /// Holds the collected objects. It is replaced with a fresh list at the start of each
        /// multi-stream Aggregate call and left untouched when only one stream arrives.
        /// </summary>
        public IshObjects IshObjects { get; set; }

        public TranslationManagementAggregator()
        {
        }

        public Stream Aggregate(IEnumerable<Stream> data)
        {
            if (data.Count() == 1)
            {
                return data.First();
            }

            IshObjects = new IshObjects();
            foreach (Stream stream in data)
            {
                Add(stream);
            }

            return GenerateStream();
        }

        private Stream GenerateStream()
        {
            var outputData = new OnReleasedCreateTranslationFromListEventData();
            outputData.IshObjects = IshObjects;

            MemoryStream stream = new MemoryStream();
            IshConverter.ToStream(outputData.ToXml(), true, stream);
            return stream;
        }

        private void Add(Stream eventData)
        {
            // Objects are added in stream order, and within each stream in that stream's own
            // order.
            var data = new OnReleasedCreateTranslationFromListEventData(eventData);
            foreach (var ishObject in data.IshObjects)
            {
                IshObjects.Add(ishObject);
            }
        }
    }
}
