/*
 * Merges several XML event payloads that describe one status change into a single payload.
 * Aggregate resets the shared fields and feeds each stream to Add, which parses it through
 * GetEventDataInformation; GenerateStream then writes one Transitions document. The first stream
 * sets the expected from and to status. Every later stream must repeat them or a
 * SystemFailureException stops the merge, and its Lngref text is appended after a comma separator.
 */
using Dalvovia.RalreRa.Business.BackgroundTasks.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Aggregators
{
    public class StatusTransitionAggregator : IAggregator
    {
        private const string RootElementName = "Transitions";

        private const string FromStatusElementName = "FromStatus";
        private const string ToStatusElementName = "ToStatus";
        private const string StatusReferenceAttributeName = "ref";

        private const string LanguageReferenceElementName = "Lngref";
        private const string LanguageReferenceSeparator = ", ";

        /// <summary>
        /// Accumulated state for one Aggregate run, reset at its start so nothing carries over from
        /// an earlier call on the same instance.
        /// </summary>
        private string _fromStatus = String.Empty;
        private string _toStatus = string.Empty;
        private StringBuilder _lngRefs = new StringBuilder();

        public StatusTransitionAggregator()
        {
        }

        public Stream Aggregate(IEnumerable<Stream> data)
        {
            // A single stream is handed back as is, without parsing or checking. An empty sequence
            // skips the loop and yields a document with empty ref attributes and empty Lngref
            // text.
            if (data.Count() == 1)
            {
                return data.First();
            }

            _fromStatus = String.Empty;
            _toStatus = string.Empty;
            _lngRefs = new StringBuilder();

            foreach (Stream stream in data)
            {
                Add(stream);
            }

            return GenerateStream();
        }

        private Stream GenerateStream()
        {
            var document = new XDocument(new XElement(RootElementName));
            document.Root.Add(new XElement(FromStatusElementName, new XAttribute(StatusReferenceAttributeName, _fromStatus)));
            document.Root.Add(new XElement(ToStatusElementName, new XAttribute(StatusReferenceAttributeName, _toStatus)));
            document.Root.Add(new XElement(LanguageReferenceElementName, new XText(_lngRefs.ToString())));

            MemoryStream stream = new MemoryStream();
            IshConverter.ToStream(document, true, stream);
            return stream;
        }

        private void Add(Stream eventData)
        {
            string fromStatus;
            string toStatus;
            string lngRef;
            GetEventDataInformation(eventData, out fromStatus, out toStatus, out lngRef);

            // An empty builder marks the first stream, whose statuses become the pair all later
            // streams are compared with.
            if (_lngRefs.Length == 0)
            {
                _fromStatus = fromStatus;
                _toStatus = toStatus;
                _lngRefs.Append(lngRef);
            }
            else
            {
                if (_fromStatus != fromStatus)
                {
                    throw new SystemFailureException($"The value of '{FromStatusElementName}' must be the same for all StatusTransitionEventData [expected:{_fromStatus} actual:{fromStatus}]");
                }

                if (_toStatus != toStatus)
                {
                    throw new SystemFailureException($"The value of '{ToStatusElementName}' must be the same for all StatusTransitionEventData [expected:{_toStatus} actual:{toStatus}]");
                }

                // For example, Lngref values 12, 13 and 14 with matching statuses build the text
                // "12, 13, 14".
                _lngRefs.Append(LanguageReferenceSeparator);
                _lngRefs.Append(lngRef);
            }
        }

        private void GetEventDataInformation(Stream eventData, out string fromStatus, out string toStatus, out string lngRef)
        {
            // Each stream needs a root holding FromStatus and ToStatus elements with a ref
            // attribute, plus a Lngref element. If one is missing, Element returns null and the
            // chain below throws NullReferenceException.
            var document = XDocument.Load(eventData);

            //Get eventdata information
            fromStatus = document.Root.Element(FromStatusElementName).Attribute(StatusReferenceAttributeName).Value;
            toStatus = document.Root.Element(ToStatusElementName).Attribute(StatusReferenceAttributeName).Value;
            lngRef = document.Root.Element(LanguageReferenceElementName).Value;
        }
    }
}
