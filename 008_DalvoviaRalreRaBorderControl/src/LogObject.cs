/*
 * Gathers log entries in order, counting errors and warnings as each one is added, and writes them
 * as XML. The XML is a "logger" element whose attributes carry the application name, user name,
 * server request id and host name, wrapping a "logs" element that holds each entry. The static
 * start and end writers emit the same wrapper for callers that write their own entries in between.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.RalreRa.BorderControl
{
    public class LogObject
    {
        private readonly IProjectConfiguration _projectConfiguration;
        private readonly List<LogEntry> _logEntries;
        public IProjectConfiguration ProjectConfiguration
        {
            // A null configuration given to the constructor is not stored as a default, so each
            // read falls back to whatever ProjectConfiguration.Current is at that moment.
            get { return _projectConfiguration ?? Dalvovia.RalreRa.Configuration.ProjectConfiguration.Current; }
        }

        public LogEntry this[int i]
        {
            get { return _logEntries[i]; }
            set { _logEntries[i] = value; }
        }
        public long Count
        {
            get { return _logEntries.Count; }
        }

        /// <summary>
        /// This count and WarningCount change only inside Add(LogEntry); replacing an entry through
        /// the indexer leaves both unchanged.
        /// </summary>
        public long ErrorCount { get; private set; }

        public long WarningCount { get; private set; }

        public LogObject(IProjectConfiguration projectConfiguration = null)
        {
            _logEntries = new List<LogEntry>();
            _projectConfiguration = projectConfiguration;
        }

        /// <param name="logEntry"></param>
        public void Add(LogEntry logEntry)
        {
            if (logEntry.Type == LogType.error)
                ErrorCount++;
            else if (logEntry.Type == LogType.warning)
                WarningCount++;
            _logEntries.Add(logEntry);
        }

        /// <param name="logObject"></param>
        public void Add(LogObject logObject)
        {
            // The foreach loop works because of the public GetEnumerator method, and each entry
            // goes through Add(LogEntry) so the counts stay in step.
            foreach (LogEntry logEntry in logObject)
                Add(logEntry);
        }

        public IEnumerator<LogEntry> GetEnumerator()
        {
            return _logEntries.GetEnumerator();
        }

        public override string ToString()
        {
            // Produces the same text as GetXml(); Close is called before ToString is read.
            IshXmlWriter logObjectIshXmlWriter = new IshXmlWriter(false, null);
            this.GetXml(logObjectIshXmlWriter);
            logObjectIshXmlWriter.Close();
            return logObjectIshXmlWriter.ToString();
        }

        public string GetXml()
        {
            IshXmlWriter logObjectIshXmlWriter = new IshXmlWriter(false, null);
            this.GetXml(logObjectIshXmlWriter);
            logObjectIshXmlWriter.Close();
            return logObjectIshXmlWriter.ToString();
        }

        public void GetXml(IshXmlWriter xmlWriter)
        {
            // When there is no current request id, the attribute is written as an empty string
            // rather than being left out.
            string serverRequestId = "";
            short? currentRequestId = RequestIdHelper.Get();
            if (currentRequestId != null)
            {
                serverRequestId = currentRequestId.ToString();
            }
            xmlWriter.WriteStartElement("logger");
            xmlWriter.WriteAttributeString("applicationname", this.ProjectConfiguration.ApplicationName);
            xmlWriter.WriteAttributeString("userid", Authorization.Current.UserName);
            xmlWriter.WriteAttributeString("serverrequestid", serverRequestId);
            xmlWriter.WriteAttributeString("serverhostname", this.ProjectConfiguration.HostName);
            xmlWriter.WriteStartElement("logs");
            long id = 0;
            foreach (LogEntry logEntry in _logEntries)
            {
                // The ids are post-incremented from zero, so with three entries they get 0, 1 and
                // 2.
                logEntry.GetXml(ref xmlWriter, id++);
            }
            // The first call closes "logs" and the second closes "logger", in the reverse of the
            // order they were opened.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Leaves "logger" and "logs" open, so the caller must finish with WriteEndElementsTo.
        /// </summary>
        public static void WriteStartElementsTo(XmlWriter writer)
        {
            string serverRequestId = "";
            short? currentRequestId = RequestIdHelper.Get();
            if (currentRequestId != null)
            {
                serverRequestId = currentRequestId.ToString();
            }
            writer.WriteStartElement("logger");
            // Always reads ProjectConfiguration.Current, because there is no instance whose
            // configuration could be used.
            writer.WriteAttributeString("applicationname", Dalvovia.RalreRa.Configuration.ProjectConfiguration.Current.ApplicationName);
            writer.WriteAttributeString("userid", Authorization.Current.UserName);
            writer.WriteAttributeString("serverrequestid", serverRequestId);
            writer.WriteAttributeString("serverhostname", Dalvovia.RalreRa.Configuration.ProjectConfiguration.Current.HostName);
            writer.WriteStartElement("logs");
        }

        public static void WriteEndElementsTo(XmlWriter writer)
        {
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
