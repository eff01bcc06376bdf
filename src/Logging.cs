using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AccpacCOMAPI;

namespace DownloadRates
{
    /// <summary>
    /// The run's log: each line goes to the Log tab, to the run's log file and to Text, which the
    /// e-mail report sends. Nesting indents the lines appended.
    /// </summary>
    public class Logging
    {
        public enum LogLevel
        {
            Summary,
            Detail
        }

        public enum ExitCodes
        {
            Success = 0,
            Notes = 1,
            Fail = 2
        }

        private readonly StringBuilder _text = new StringBuilder();
        private string _logFile;
        private DateTime _firstAttempt;

        public LogLevel Level { get; set; }
        public int Nesting { get; set; }
        public TextBox TextBox { get; set; }
        /// <summary>
        /// The folder of the log files; the run's file is created there on the first line.
        /// </summary>
        public string LogFilePath { get; set; }
        /// <summary>
        /// Minutes; the first wait of BinaryExponentialBackoff.
        /// </summary>
        public int Delay { get; set; }
        /// <summary>
        /// Minutes; the longest total wait of BinaryExponentialBackoff.
        /// </summary>
        public int MaximumDelay { get; set; }
        public bool Errors { get; private set; }
        public bool Warnings { get; private set; }
        public bool Canceled { get; set; }
        public bool MaximumDelayTimeReached { get; private set; }
        public string Text => _text.ToString();

        public ExitCodes ExitCode => Errors ? ExitCodes.Fail : Warnings ? ExitCodes.Notes : ExitCodes.Success;

        /// <summary>
        /// The run is on the UI thread, so a Cancel click waiting in the queue is handled first.
        /// </summary>
        public bool CancelButtonPressed
        {
            get
            {
                Application.DoEvents();
                return Canceled;
            }
        }

        public static bool Interactive => Environment.GetCommandLineArgs().Length != 2;

        private string Indent(string message)
        {
            return new string(' ', Math.Max(Nesting, 0) * 4) + message;
        }

        public void Screen(string message)
        {
            if (TextBox == null) return;
            TextBox.AppendText(Indent(message) + Environment.NewLine);
            TextBox.Refresh();
        }

        public void Screen(AccpacSession session, string where, Exception ex)
        {
            foreach (var line in ExceptionLines(session, where, ex)) Screen(line);
        }

        public void Append(string message)
        {
            Screen(message);
            var line = Indent(message);
            _text.AppendLine(line);
            if (string.IsNullOrEmpty(LogFilePath)) return;
            if (_logFile == null)
            {
                Directory.CreateDirectory(LogFilePath);
                _logFile = Path.Combine(LogFilePath, Application.ProductName + DateTime.Now.ToString("_yyyyMMdd_HHmmss") + ".log");
            }
            File.AppendAllText(_logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + line + Environment.NewLine);
        }

        public void Append(string message, EventLogEntryType type)
        {
            if (type == EventLogEntryType.Error) Errors = true;
            if (type == EventLogEntryType.Warning) Warnings = true;
            Append(message);
        }

        public void Append(string where, Exception ex)
        {
            Append(null, where, ex);
        }

        public void Append(AccpacSession session, string where, Exception ex)
        {
            Errors = true;
            foreach (var line in ExceptionLines(session, where, ex)) Append(line);
        }

        /// <summary>
        /// The exception's message, then the session's error list, which is cleared once read.
        /// </summary>
        private static string[] ExceptionLines(AccpacSession session, string where, Exception ex)
        {
            var lines = new StringBuilder();
            lines.AppendLine(string.Format(Properties.Resources.ERROR_EXCEPTION, where, ex?.Message));
            if (session != null)
            {
                for (var i = 0; i < session.Errors.Count; i++) lines.AppendLine(session.Errors.Item(i).Description);
                session.Errors.Clear();
            }
            return lines.ToString().TrimEnd().Split(new[] {Environment.NewLine}, StringSplitOptions.None);
        }

        /// <summary>
        /// Waits Delay minutes times 2 to the power attempt - 1 before the next attempt, keeping the
        /// window responsive. Returns false, without waiting, on Cancel or once the wait would take
        /// the total past MaximumDelay minutes.
        /// </summary>
        public bool BinaryExponentialBackoff(int attempt)
        {
            if (attempt <= 1) _firstAttempt = DateTime.Now;
            var waited = DateTime.Now - _firstAttempt;
            var wait = TimeSpan.FromMinutes(Delay * Math.Pow(2, Math.Max(attempt - 1, 0)));
            if (waited.TotalMinutes >= MaximumDelay || (waited + wait).TotalMinutes > MaximumDelay)
            {
                MaximumDelayTimeReached = true;
                Append(string.Format(Properties.Resources.MSG_MAXIMUM_WAIT_TIME, MaximumDelay), EventLogEntryType.Warning);
                return false;
            }
            Append(string.Format(Properties.Resources.MSG_WAITING, wait.TotalMinutes, attempt + 1));
            var until = DateTime.Now + wait;
            while (DateTime.Now < until)
            {
                if (CancelButtonPressed) return false;
                Thread.Sleep(100);
            }
            return !CancelButtonPressed;
        }

        public static void DisplayError(string message)
        {
            Display(message, MessageBoxIcon.Error, EventLogEntryType.Error);
        }

        public static void DisplayMessage(string message)
        {
            Display(message, MessageBoxIcon.Information, EventLogEntryType.Information);
        }

        public static void DisplayException(string where, Exception ex)
        {
            DisplayError(string.Format(Properties.Resources.ERROR_EXCEPTION, where, ex.Message));
        }

        /// <summary>
        /// A message box when a user is there; the Windows event log in an unattended run.
        /// </summary>
        private static void Display(string message, MessageBoxIcon icon, EventLogEntryType type)
        {
            if (Interactive)
                MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, icon);
            else
                WriteToEventLog(message, type);
        }

        public static void WriteToEventLog(string message, EventLogEntryType type)
        {
            try
            {
                if (!EventLog.SourceExists(Application.ProductName))
                    EventLog.CreateEventSource(Application.ProductName, "Application");
                EventLog.WriteEntry(Application.ProductName, message, type);
            }
            catch (Exception)
            {
                // No event log can be written here (for example, no right to create the source).
            }
        }
    }
}
