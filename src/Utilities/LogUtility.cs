using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Brimerel.TriPlusII.DataObjects;

namespace Brimerel.TriPlusII.Utilities
{
    /// <summary>
    /// Tool to record message into different file
    /// </summary>
    public class LogUtility
    {
        /// <summary>
        /// log record abstraction
        /// </summary>
        public abstract class Log
        {
            /// <summary>
            /// message type 
            /// </summary>
            public enum MessageType
            {
                /// <summary>
                /// The file log writes these names into entries, and the event log maps them by
                /// upper-cased name. Renaming a member changes both outputs.
                /// </summary>
                Informational = 1,
                Failure = 2,
                Warning = 3,
                Error = 4
            }
            /// <summary>
            /// record the exception to current log file.
            /// </summary>
            /// <param name="Message"></param>
            /// <param name="Severity"></param>
            public abstract void RecordMessage(Exception Message, MessageType Severity);

            /// <summary>
            /// record the message to current log file.
            /// </summary>
            /// <param name="Message"></param>
            /// <param name="Severity"></param>
            public abstract void RecordMessage(string Message, MessageType Severity);
        }

        /// <summary>
        /// Text file Based Logging Implementation. 
        /// </summary>
        public class FileLog : Log
        {
            /// <summary>
            /// The log path is FileLocation followed by FileName. FileNameBase only supplies the
            /// stem for numbered rollover files.
            /// </summary>
            private string _FileName = "";
            private string _FileNameBase = "";
            private string _FileLocation = "";

            #region "Construction"

            /// <summary>
            /// Placeholder defaults. The static LogUtility constructor replaces all three.
            /// </summary>
            public FileLog()
            {
                FileLocation = "C:\\";
                FileName = "MyDebugLog.txt";
                FileNameBase = "MyDebugLog.txt";
            }
            #endregion

            /// <summary>
            /// log file name
            /// </summary>
            public string FileName
            {
                get { return _FileName; }
                set
                {
                    // Only the stem is checked, without directory or extension. If it holds a
                    // character invalid in file names, the whole name becomes TriPlusII.txt in the
                    // same directory, and the original extension is dropped.
                    _FileName = value;
                    char[] arrInvalid = Path.GetInvalidFileNameChars();
                    string fileName = Path.GetFileNameWithoutExtension(_FileName);
                    string fileDirectory = Path.GetDirectoryName(_FileName);
                    foreach (char cf in fileName)
                    {
                        foreach (char ci in arrInvalid)
                        {
                            if (cf.CompareTo(ci) == 0)
                            {
                                _FileName = Path.Combine(fileDirectory, "TriPlusII.txt");
                                break;

                            }
                        }
                    }
                }
            }

            /// <summary>
            /// BaseLog file name use for in-line message write
            /// </summary>
            public string FileNameBase
            {
                get { return _FileNameBase; }
                set
                {
                    // Same check as FileName, applied to the rollover base.
                    _FileNameBase = value;
                    char[] arrInvalid = Path.GetInvalidFileNameChars();
                    string fileName = Path.GetFileNameWithoutExtension(_FileNameBase);
                    string fileDirectory = Path.GetDirectoryName(_FileNameBase);
                    foreach (char cf in fileName)
                    {
                        foreach (char ci in arrInvalid)
                        {
                            if (cf.CompareTo(ci) == 0)
                            {
                                _FileNameBase = Path.Combine(fileDirectory, "TriPlusII.txt");
                                break;

                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Location of the log file
            /// </summary>
            public string FileLocation
            {
                get { return _FileLocation; }
                set
                {
                    _FileLocation = value;
                    // Appends a trailing backslash when it is missing. An empty value stays empty:
                    // LastIndexOf returns -1 and Length - 1 is also -1. The static constructor
                    // relies on this so that FileName can carry the full path.
                    if ((_FileLocation.LastIndexOf("\\") != _FileLocation.Length - 1))

                        _FileLocation += "\\";
                }
            }

            /// <summary>
            /// This counter is to be used in tracking file sizes for changing files
            /// </summary>
            private int _NextLogFileIndex = 0;

            /// <summary>
            /// record the exception to current log file.
            /// </summary>
            /// <param name="Message">exception message</param>
            /// <param name="Severity">severity of the exception</param>
            public override void RecordMessage(Exception Message, MessageType Severity)
            {
                try
                {

                    string excMsg = "";
                    Exception exception = Message;

                    // Walks at most 10 levels of the InnerException chain, outermost first. Each
                    // level adds its message, Data entries and stack trace.
                    for (int cnt = 0; exception != null && cnt < 10; exception = exception.InnerException, cnt++)
                    {
                        excMsg += Environment.NewLine;
                        excMsg = excMsg + Environment.NewLine + "Error Message: " + exception.Message;
                        if (exception.Data != null)
                        {
                            foreach (System.Collections.DictionaryEntry el in exception.Data)
                            {
                                excMsg = excMsg + " " + el.Key + "=" + el.Value;
                            }
                        }
                        excMsg = excMsg + Environment.NewLine + "Stack Trace: ";
                        excMsg = excMsg + Environment.NewLine + exception.StackTrace;
                    }
                    // Any failure while formatting is swallowed, so recording an exception never
                    // throws to the caller.
                    this.RecordMessage(excMsg, Severity);
                }
                catch
                {
                }
            }
            /// <summary>
            /// record the message to current log file.
            /// </summary>
            /// <param name="Message">message string</param>
            /// <param name="Severity">severity of the message</param>
            public override void RecordMessage(string Message, MessageType Severity)
            {
                // Serializes writers of this instance. This also keeps the rollover counter and
                // the switch of _FileName consistent.
                lock (this)
                {
                    StringBuilder sText = new StringBuilder();
                    FileStream objFileStream = null;
                    StreamWriter objStreamWriter = null;
                    try
                    {
                        Int64 MaxDebugFileSize;
                        string fileName = this._FileLocation + this._FileName;
                        // Both modes compare the current length with DebugFileNameSize before
                        // writing. A file can therefore end up one message larger than the limit.
                        if (InstEnvironment.Instance.MultipleLogFiles)
                        {
                            MaxDebugFileSize = InstEnvironment.Instance.DebugFileNameSize;
                            // OpenOrCreate creates an empty file on first use, so the length check
                            // also works for a missing file.
                            using (FileStream objStreamTest = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write))
                            {
                                if (objStreamTest.Length > MaxDebugFileSize)
                                {
                                    //Debug file is too big. Move to AppName_NextIndex.txt
                                    string LogBaseName = Path.GetFileNameWithoutExtension(this._FileLocation + this._FileNameBase);
                                    string LogFileLocation = Path.GetDirectoryName(fileName);
                                    string LogFileExt = Path.GetExtension(fileName);
                                    // The counter starts at 0 for each FileLog instance, so the
                                    // first rollover file is always _1. An existing file of that
                                    // name is appended to.
                                    _NextLogFileIndex++;
                                    string newFileName = LogBaseName + "_" + _NextLogFileIndex.ToString() + LogFileExt;
                                    fileName = Path.Combine(LogFileLocation, newFileName);
                                    // Stored as a full path. Later writes go to the new file, and
                                    // the old one is kept.
                                    _FileName = fileName;
                                }
                            }
                        }
                        else
                        {
                            MaxDebugFileSize = InstEnvironment.Instance.DebugFileNameSize;
                            using (FileStream objStreamTest = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write))
                            {
                                if (objStreamTest.Length > MaxDebugFileSize)
                                {
                                    // In single-file mode the log is emptied instead, so earlier
                                    // entries are lost.
                                    objStreamTest.SetLength(0);
                                }
                            }
                        }
                        objFileStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write);
                        objStreamWriter = new StreamWriter(objFileStream);
                        // OpenOrCreate positions the stream at the start. Seeking to the end makes
                        // each entry an append rather than an overwrite.
                        objStreamWriter.BaseStream.Seek(0, SeekOrigin.End);
                        sText.Append(DateTime.Now.ToString());
                        // Error, Failure and Warning get a "time, *** Error ***" header line with
                        // the message below it. Informational entries are "time,message" on one
                        // line.
                        if (Severity == MessageType.Error || Severity == MessageType.Failure || Severity == MessageType.Warning)
                        {
                            sText.Append(", *** ").Append(Severity.ToString()).Append(" ***").AppendLine();
                            sText.Append(Message);
                        }
                        else
                        {
                            sText.Append(",").Append(Message);
                        }
                        objStreamWriter.WriteLine(sText.ToString());
                        objStreamWriter.Flush();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Write failures are swallowed above, so file logging never throws.
                        // Closing the writer also closes the stream, and the second Close has no
                        // further effect.
                        if (objStreamWriter != null)
                            objStreamWriter.Close();
                        if (objFileStream != null)
                            objFileStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Event Log Based Logging Implementation
        /// </summary>
        public class EventLog : Log
        {
            /// <summary>
            /// Writes through System.Diagnostics.EventLog. Unlike FileLog, errors here are not
            /// caught and reach the caller.
            /// </summary>
            private string _EventLogName = "";
            private string _MachineName = "";
            private string _EventLogSource;

            #region "Construction "
            public EventLog()
            {
                MachineName = ".";
                EventLogName = "MyEventLog";
                EventLogSource = "MyApplication";
            }

            #endregion
            /// <summary>
            /// EventLog Name
            /// </summary>
            public string EventLogName
            {
                get { return _EventLogName; }
                set { _EventLogName = value; }
            }
            /// <summary>
            /// EventLog source
            /// </summary>
            public string EventLogSource
            {
                get { return _EventLogSource; }
                set { _EventLogSource = value; }
            }

            /// <summary>
            /// machine name where EventLog it to be written on
            /// </summary>
            public string MachineName
            {
                get { return _MachineName; }
                set { _MachineName = value; }
            }
            /// <summary>
            /// record the exception to current log file.
            /// </summary>
            /// <param name="Message">exception message</param>
            /// <param name="Severity">severity of the exception</param>
            public override void RecordMessage(Exception Message, MessageType Severity)
            {
                // Only the outer exception's Message is written. Inner exceptions and stack traces
                // are dropped.
                RecordMessage(Message.Message, Severity);
            }
            /// <summary>
            /// record the message to current log file.
            /// </summary>
            /// <param name="Message">message string</param>
            /// <param name="Severity">severity of the message</param>
            public override void RecordMessage(string Message, MessageType Severity)
            {
                StringBuilder sText = new StringBuilder();
                using (System.Diagnostics.EventLog logEntry = new System.Diagnostics.EventLog())
                {
                    // Registering a source is a machine-wide change. A source that already exists
                    // keeps the log it was first registered under.
                    if (!(System.Diagnostics.EventLog.SourceExists(_EventLogSource)))
                    {
                        System.Diagnostics.EventLog.CreateEventSource(_EventLogSource, _EventLogName);
                    }

                    logEntry.Source = _EventLogSource;
                    logEntry.MachineName = _MachineName;
                    System.Diagnostics.EventLogEntryType entryType = EventLogEntryType.Information;
                    // Failure maps to FailureAudit. Any value not listed keeps the Information
                    // default.
                    switch (Severity.ToString().ToUpper())
                    {
                        case "INFORMATIONAL":
                            entryType = EventLogEntryType.Information;
                            break;
                        case "FAILURE":
                            entryType = EventLogEntryType.FailureAudit;
                            break;
                        case "WARNING":
                            entryType = EventLogEntryType.Warning;
                            break;
                        case "ERROR":
                            entryType = EventLogEntryType.Error;
                            break;
                    }
                    // The entry reads severity name, then current time, then message, for example
                    // "Warning,<time>,text".
                    sText.Append(Severity.ToString()).Append(",").Append(DateTime.Now).Append(",").Append(Message);
                    logEntry.WriteEntry(sText.ToString(), entryType);
                }
            }
        }


        /// <summary>
        /// The choice lies with the using code as to which implementation they 
        /// use, or in fact if a new implementation is required, this can be 
        /// inherited from the main classes and then utilised within the Logger object.
        /// 
        /// Example... All logging output to a file and the system Event Log.
        /// </summary>
        public class Logger
        {
            /// <summary>
            /// Every logger receives each message in list order. An exception from one logger stops
            /// the loggers after it.
            /// </summary>
            public List<Log> Loggers;
            /// <summary>
            /// logger
            /// </summary>
            public Logger()
            {
                Loggers = new List<Log>();
            }
            /// <summary>
            /// record the exception to all the loggers.
            /// </summary>
            /// <param name="Message">exception message</param>
            /// <param name="Severity">severity of the exception</param>
            public void RecordMessage(Exception Message, Log.MessageType Severity)
            {
                foreach (Log l in Loggers)
                {
                    l.RecordMessage(Message, Severity);
                }
            }
            /// <summary>
            /// record the message to all the loggers.
            /// </summary>
            /// <param name="Message">message string</param>
            /// <param name="Severity">severity of the message</param>
            public void RecordMessage(string Message, Log.MessageType Severity)
            {
                foreach (Log l in Loggers)
                {
                    l.RecordMessage(Message, Severity);
                }
            }
        }

        private static Logger m_logger;
        /// <summary>
        /// static initialization of logger
        /// logger will use file log by default
        /// </summary>
        static LogUtility()
        {
            // Runs once, on first use of LogUtility. An exception here makes every later use of
            // the class throw TypeInitializationException.
            m_logger = new Logger();
            //by default we will use fileLog
            FileLog logger = new FileLog();
            // Left empty so that FileName carries the full path returned by GetLogFilePath.
            logger.FileLocation = "";
            if (InstEnvironment.Instance.MultipleLogFiles)
            {
                // A per-run name, so each process start writes its own file set. The characters
                // '/', ':' and space become '_'. Other separators a culture may use are kept.
                string fileName = (Process.GetCurrentProcess().ProcessName + "_" + DateTime.Now.ToShortDateString().Replace('/', '_') + "_" + DateTime.Now.ToLongTimeString().Replace(':', '_')
                        + "_" + InstEnvironment.Instance.DebugFileName).Replace(' ', '_');

                logger.FileName = GenericUtilities.GetLogFilePath(fileName);
                // Set to the same value as FileName so rollover names derive from the per-run
                // name.
                logger.FileNameBase = GenericUtilities.GetLogFilePath(fileName);
            }
            else
            {
                logger.FileName = GenericUtilities.GetLogFilePath(InstEnvironment.Instance.DebugFileName);
                logger.FileNameBase = GenericUtilities.GetLogFilePath(InstEnvironment.Instance.DebugFileName);
            }
            m_logger.Loggers.Add(logger);
        }

        /// <summary>
        /// log error message
        /// </summary>
        /// <param name="source">source of the error</param>
        /// <param name="ex">exception</param>
        public static void LogError(string source, Exception ex)
        {
            try
            {
                string msg = source + " " + ex.Message;
                if (InstEnvironment.Instance.ShowDebugInfo)
                {
                    // Shows a modal box, which blocks the calling thread until it is dismissed.
                    MessageBox.Show(msg, InstEnvironment.Instance.DeviceName);
                }

                if (InstEnvironment.Instance.LogDebugInfo && m_logger != null)
                {
                    // The exception is recorded, not msg, so the source text appears only in the
                    // message box.
                    m_logger.RecordMessage(ex, Log.MessageType.Error);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Log error message
        /// </summary>
        /// <param name="ex">exception to log</param>
        public static void LogError(Exception ex)
        {
            // The source is "CDSSystemName::DeviceName".
            LogError(InstEnvironment.Instance.CDSSystemName + "::" + InstEnvironment.Instance.DeviceName, ex);
        }

        /// <summary>
        /// log message
        /// </summary>
        /// <param name="source">source of the message</param>
        /// <param name="message">message string</param>
        /// <param name="type">severity of the message</param>
        public static void LogMessage(string source, string message, Log.MessageType type)
        {
            try
            {
                string msg = source + " " + message;


                if (InstEnvironment.Instance.ShowDebugInfo)
                {
                    MessageBox.Show(msg, InstEnvironment.Instance.DeviceName);
                }

                if (InstEnvironment.Instance.LogDebugInfo && m_logger != null)
                {
                    // Unlike LogError, the source prefix here is part of the logged text.
                    m_logger.RecordMessage(msg, type);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// log message with informational severity
        /// </summary>
        /// <param name="message">message string</param>
        public static void LogMessage(string message)
        {
            LogMessage(InstEnvironment.Instance.CDSSystemName + "::" + InstEnvironment.Instance.DeviceName, message, Log.MessageType.Informational);
        }

        /// <summary>
        /// log message with specified severity
        /// </summary>
        /// <param name="message"></param>
        /// <param name="type"></param>
        public static void LogMessage(string message, Log.MessageType type)
        {
            LogMessage(InstEnvironment.Instance.CDSSystemName + "::" + InstEnvironment.Instance.DeviceName, message, type);
        }
    }
}
