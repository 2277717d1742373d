/*
 * Holds the data for one error incident and writes it to the "Zalvario" Windows event log under
 * the "MEEP Connector" source, through one EventLog instance shared across the process. Initialize
 * must run before Log, because it sets the log name and source that WriteEntry relies on.
 */
using System;
using System.Diagnostics;
using System.Xml.Linq;

namespace Zalvario.Meep.Connector
{
    public class DiagnosticLog
    {
        private static string ZalvarioEventLog
        {
            get { return "Zalvario"; }
        }

        private static string MeepConnectorEventSource
        {
            get { return "MEEP Connector"; }
        }

        public static readonly EventLog EventLog = new EventLog();

        public short DictionaryId { get; set; }

        public string CreatedUser { get; set; }

        public string IncidentOrigin { get; set; }

        public int IncidentCode { get; set; }

        public string IncidentText { get; set; }

        public XElement XmlData { get; set; }

        /// <summary>
        /// Writes an Error entry. IncidentText becomes the message, IncidentCode the event id, and
        /// Utils.MeepDictionary the category, overwriting any DictionaryId set earlier.
        /// </summary>
        public void Log()
        {
            DictionaryId = Utils.MeepDictionary;
            EventLog.WriteEntry(IncidentText, EventLogEntryType.Error, IncidentCode, DictionaryId, RawData());
        }

        public DiagnosticLog()
        {
        }
        public DiagnosticLog(Exception ex)
        {
            IncidentText = ex.Message;
            XmlData = ToXml(ex);
        }

        /// <summary>
        /// Builds one Exception element per level of the exception chain, with each inner exception
        /// nested in its parent. The innermost call returns null, which adds no child element.
        /// </summary>
        private XElement ToXml(Exception ex)
        {
            if (ex == null)
                return null;
            return new XElement("Exception", 
                new XElement("Source", ex.Source),
                new XElement("Message", ex.Message),
                ToXml(ex.InnerException));
        }
        public static void Initialize()
        {
            EventLog.Log = ZalvarioEventLog;
            EventLog.Source = MeepConnectorEventSource;
            // Creating an event source requires administrator rights. Once it is created, the
            // information entry confirms the setup in the new log.
            if (!EventLog.SourceExists(MeepConnectorEventSource))
            {
                EventLog.CreateEventSource(MeepConnectorEventSource,
                                           ZalvarioEventLog);
                EventLog.WriteEntry("Event Source Created", EventLogEntryType.Information);
            }
        }
        private byte[] RawData()
        {
            return new byte[0];
        }
    }
}
