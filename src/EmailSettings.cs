using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Xml.Serialization;

namespace DownloadRates
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot(ElementName = "EMAIL")]
    public class EmailSettings
    {
        private bool _notification;
        private string _serverName;
        private int _serverPort;
        private bool _enableSsl;
        private string _account;
        private byte[] _password;
        private string _from;
        private string _to;
        private string _subject;

        public EmailSettings()
        {
            Notification = false;
            ServerName = Properties.Settings.Default.DEFAULT_MAIL_SERVER;
            ServerPort = Properties.Settings.Default.DEFAULT_MAIL_PORT;
            EnableSsl = Properties.Settings.Default.DEFAULT_MAIL_ENABLE_SSL;
            Account = Properties.Settings.Default.DEFAULT_MAIL_ACCOUNT;
            ClearPassword = Properties.Settings.Default.DEFAULT_MAIL_PASSWORD;
            From = Properties.Settings.Default.DEFAULT_MAIL_FROM;
            To = Properties.Settings.Default.DEFAULT_MAIL_TO;
            Subject = Properties.Settings.Default.DEFAULT_MAIL_SUBJECT;
            Body = string.Empty;
        }

        /// <summary>
        /// Each setter marks Changed only on a real change or on the first assignment, as
        /// AccpacSettings does. Changed is never cleared here.
        /// </summary>
        [XmlElement("NOTIFICATION")]
        public bool Notification
        {
            get => _notification;
            set
            {
                SetChanged(_notification != value);
                _notification = value;
            }
        }

        [XmlElement("SERVERNAME")]
        public string ServerName
        {
            get => _serverName;
            set
            {
                SetChanged(_serverName == null || _serverName != value);
                _serverName = value;
            }
        }

        [XmlElement("SERVERPORT")]
        public int ServerPort
        {
            get => _serverPort;
            set
            {
                SetChanged(_serverPort != value);
                _serverPort = value;
            }
        }

        [XmlElement("ENABLESSL")]
        public bool EnableSsl
        {
            get => _enableSsl;
            set
            {
                SetChanged(_enableSsl != value);
                _enableSsl = value;
            }
        }

        [XmlElement("ACCOUNT")]
        public string Account
        {
            get => _account;
            set
            {
                SetChanged(_account == null || _account != value);
                _account = value;
            }
        }

        /// <summary>
        /// Stored encrypted; two values are compared decrypted, as AccpacSettings does.
        /// </summary>
        [XmlElement("PASSWORD")]
        public byte[] Password
        {
            get => _password;
            set
            {
                if (_password != null && value != null)
                    SetChanged(!TripleDES.Decrypt(_password).Equals(TripleDES.Decrypt(value)));
                else
                    SetChanged(true);
                _password = value;
            }
        }

        [XmlIgnore]
        public string ClearPassword
        {
            get => (Password == null) ? string.Empty : TripleDES.Decrypt(Password);
            set => Password = TripleDES.Encrypt(value);
        }

        [XmlElement("FROM")]
        public string From
        {
            get => _from;
            set
            {
                SetChanged(_from == null || _from != value);
                _from = value;
            }
        }

        /// <summary>
        /// One or more addresses, separated by semicolons or commas.
        /// </summary>
        [XmlElement("TO")]
        public string To
        {
            get => _to;
            set
            {
                SetChanged(_to == null || _to != value);
                _to = value;
            }
        }

        /// <summary>
        /// May hold the MAIL_SUBJECT_* tokens, which the main form replaces before sending.
        /// </summary>
        [XmlElement("SUBJECT")]
        public string Subject
        {
            get => _subject;
            set
            {
                SetChanged(_subject == null || _subject != value);
                _subject = value;
            }
        }

        /// <summary>
        /// The body of a test e-mail; a run's report sends the run's log instead.
        /// </summary>
        [XmlIgnore]
        public string Body { get; set; }

        [XmlIgnore] public bool Changed { get; set; }

        private void SetChanged(bool bChanged)
        {
            if (!bChanged) return;
            Changed = true;
        }

        /// <summary>
        /// The details of the last failed send.
        /// </summary>
        public static string EmailLogFile => Path.Combine(Settings.ApplicationLogFolder, "Email.log");

        /// <summary>
        /// Sends From to To, with Body for a test and the run's log otherwise. When a send with SSL
        /// fails, it is tried once more without; usedStarttls tells that only that one worked. A
        /// failure is logged (on the Log tab only for a test), its details are written to
        /// EmailLogFile, and false is returned.
        /// </summary>
        public bool Send(Logging log, bool test, out bool usedStarttls, string subject)
        {
            usedStarttls = false;
            var body = test ? Body : log.Text;
            try
            {
                Send(EnableSsl, body, subject);
                return true;
            }
            catch (Exception ex)
            {
                if (EnableSsl)
                {
                    try
                    {
                        Send(false, body, subject);
                        usedStarttls = true;
                        return true;
                    }
                    catch (Exception)
                    {
                        // The first failure is the one reported.
                    }
                }

                var message = string.Format(Properties.Resources.ERROR_EXCEPTION, "Send", ex.Message);
                if (test)
                    log.Screen(message);
                else
                    log.Append(message, EventLogEntryType.Error);
                try
                {
                    File.WriteAllText(EmailLogFile, DateTime.Now + " " + ServerName + ":" + ServerPort + Environment.NewLine + ex);
                }
                catch (Exception)
                {
                    // The failure is logged above even when its details can't be written.
                }
                return false;
            }
        }

        private void Send(bool enableSsl, string body, string subject)
        {
            using (var message = new MailMessage())
            using (var client = new SmtpClient(ServerName, ServerPort))
            {
                message.From = new MailAddress(From);
                foreach (var address in To.Split(new[] {';', ','}, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!string.IsNullOrWhiteSpace(address)) message.To.Add(address.Trim());
                }
                message.Subject = subject;
                message.Body = body;
                client.EnableSsl = enableSsl;
                if (!string.IsNullOrEmpty(Account))
                    client.Credentials = new NetworkCredential(Account, ClearPassword);
                client.Send(message);
            }
        }
    }
}
