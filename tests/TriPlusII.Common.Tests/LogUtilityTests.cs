/*
 * Checks the logging chain: LogUtility's static calls write to a debug file under the common
 * documents folder, FileLog rolls over or empties its file once the size limit from the shared
 * settings is passed, Logger passes each message to every log it holds, and EventLog writes to the
 * system event log with severity mapped to an entry type. The rollover test changes
 * InstEnvironment.Instance and puts it back in a finally block.
 */
namespace TriPlusII.Common.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Brimerel.TriPlusII.DataObjects;
    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class LogUtilityTests
    {
        /// <summary>
        /// A log that keeps what it is handed.
        /// </summary>
        private class ListLog : LogUtility.Log
        {
            /// <summary>
            /// Each entry is the severity name, a space and the message text, so order and severity
            /// can be compared directly.
            /// </summary>
            public List<string> Messages = new List<string>();

            public override void RecordMessage(Exception Message, MessageType Severity)
            {
                Messages.Add(Severity + " " + Message.Message);
            }

            public override void RecordMessage(string Message, MessageType Severity)
            {
                Messages.Add(Severity + " " + Message);
            }
        }

        /// <summary>
        /// Both names get the same full path and the location is empty, so the log writes to
        /// exactly that file; the rollover test expects the next file to be named from it with _1
        /// before the extension.
        /// </summary>
        private static LogUtility.FileLog NewFileLog(string file)
        {
            LogUtility.FileLog log = new LogUtility.FileLog();
            log.FileLocation = "";
            log.FileName = file;
            log.FileNameBase = file;
            return log;
        }

        [Fact]
        public void LogErrorAndLogMessageWriteIntoTheLogFileUnderCommonDocuments()
        {
            string file = Path.Combine(PathAndFileTests.Documents(), "TriPlus100LS", "LogFile", InstEnvironment.Instance.DebugFileName);
            // A fresh GUID in each message lets the assertions find this run's lines in a file
            // that other runs also append to.
            string id = Guid.NewGuid().ToString();

            LogUtility.LogMessage("message " + id);
            LogUtility.LogError(new InvalidOperationException("outer " + id, new ArgumentException("inner " + id)));
            LogUtility.LogMessage("src", "warning " + id, LogUtility.Log.MessageType.Warning);

            string log = File.ReadAllText(file);
            // The informational line carries the device name and then the text, after a comma.
            Assert.Contains(",CDS::TriPlus 100 LS message " + id, log);
            Assert.Contains("*** Error ***", log);
            // Both the outer exception and its inner one are written, each under an Error Message
            // label.
            Assert.Contains("Error Message: outer " + id, log);
            Assert.Contains("Error Message: inner " + id, log);
            // A warning with a source puts a Warning banner on its own line, then the source and
            // the text.
            Assert.Contains("*** Warning ***" + Environment.NewLine + "src warning " + id, log);
        }

        [Fact]
        public void FileLogRollsOverInMultipleFileModeAndEmptiesTheFileInSingleFileMode()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            AppEnvironment settings = InstEnvironment.Instance;
            // With a ten-character limit the first entry alone fills the file, so the second write
            // goes to a new file in multiple-file mode and clears the file in single-file mode.
            settings.DebugFileNameSize = 10;
            try
            {
                settings.MultipleLogFiles = true;
                LogUtility.FileLog rolling = NewFileLog(Path.Combine(dir, "roll.txt"));
                rolling.RecordMessage("first", LogUtility.Log.MessageType.Informational);
                rolling.RecordMessage("second", LogUtility.Log.MessageType.Informational);
                // Each entry ends with a comma before its text, so EndsWith checks that each
                // file's last entry is the expected one.
                Assert.EndsWith(",first" + Environment.NewLine, File.ReadAllText(Path.Combine(dir, "roll.txt")));
                Assert.EndsWith(",second" + Environment.NewLine, File.ReadAllText(Path.Combine(dir, "roll_1.txt")));

                settings.MultipleLogFiles = false;
                LogUtility.FileLog single = NewFileLog(Path.Combine(dir, "single.txt"));
                single.RecordMessage("first", LogUtility.Log.MessageType.Informational);
                single.RecordMessage("second", LogUtility.Log.MessageType.Informational);
                string text = File.ReadAllText(Path.Combine(dir, "single.txt"));
                Assert.DoesNotContain("first", text);
                Assert.EndsWith(",second" + Environment.NewLine, text);
            }
            finally
            {
                settings.MultipleLogFiles = false;
                // Restores the default size from a new AppEnvironment, because the instance is
                // shared with every other test.
                settings.DebugFileNameSize = new AppEnvironment().DebugFileNameSize;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LoggerHandsEachMessageToEachOfItsLogs()
        {
            LogUtility.Logger logger = new LogUtility.Logger();
            ListLog first = new ListLog();
            ListLog second = new ListLog();
            logger.Loggers.Add(first);
            logger.Loggers.Add(second);
            logger.RecordMessage("text", LogUtility.Log.MessageType.Warning);
            logger.RecordMessage(new Exception("failed"), LogUtility.Log.MessageType.Error);
            // Both logs get both messages in call order; the exception overload records the
            // exception's Message.
            Assert.Equal(new[] { "Warning text", "Error failed" }, first.Messages);
            Assert.Equal(first.Messages, second.Messages);
        }

        [Fact]
        public void EventLogWritesEntriesWithTheSeverityMapped()
        {
            // A unique source keeps entries from earlier runs out of the filter below.
            string source = "TriPlusII.Tests." + Guid.NewGuid().ToString("N");
            LogUtility.EventLog log = new LogUtility.EventLog();
            log.EventLogName = "TriPlusIITests";
            log.EventLogSource = source;
            log.RecordMessage("stopped", LogUtility.Log.MessageType.Failure);
            log.RecordMessage(new Exception("broken"), LogUtility.Log.MessageType.Error);

            List<string> entries = new List<string>();
            foreach (System.Diagnostics.EventLogEntry entry in new System.Diagnostics.EventLog("TriPlusIITests").Entries)
            {
                if (entry.Source == source)
                {
                    // Keeps the entry type, the text before the first comma and the text after the
                    // last comma, so the fields in between do not matter.
                    entries.Add(entry.EntryType + " " + entry.Message.Split(',')[0] + " " + entry.Message.Substring(entry.Message.LastIndexOf(',') + 1));
                }
            }

            // Failure maps to a FailureAudit entry and Error to an Error entry; the message's
            // first field is the severity name.
            Assert.Equal(new[] { "FailureAudit Failure stopped", "Error Error broken" }, entries);
        }
    }
}
