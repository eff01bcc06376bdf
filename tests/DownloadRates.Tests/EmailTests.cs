/*
 * Checks the e-mail sender against a one-connection SMTP listener on the loopback interface that
 * records every line the client sends. Each test builds EmailSettings aimed at that listener's
 * port, calls Send, then searches the recorded dialogue for the envelope, subject and body lines.
 * The bool passed to Send picks the content: true sends the settings' Body, false sends the
 * Logging text. The refusing-server test instead aims at a port nobody listens on and reads the
 * protocol log file that Send writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace DownloadRates.Tests
{
    /// <summary>
    /// The e-mail report and the test e-mail, sent to a small SMTP server on 127.0.0.1.
    /// </summary>
    public class EmailTests
    {
        /// <summary>
        /// Answers one SMTP session only: the thread accepts a single client and ends on QUIT or
        /// end of stream, so each test needs its own server.
        /// </summary>
        private sealed class SmtpServer : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port; Port reads it back once Start has bound it.
            /// </summary>
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly List<string> Lines = new List<string>();
            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            public SmtpServer()
            {
                _listener.Start();
                // As a background thread it cannot keep the test process alive while it is still
                // blocked in AcceptTcpClient or ReadLine.
                new Thread(() =>
                {
                    using (var client = _listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    using (var reader = new StreamReader(stream))
                    using (var writer = new StreamWriter(stream) {AutoFlush = true, NewLine = "\r\n"})
                    {
                        writer.WriteLine("220 localhost");
                        var data = false;
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Each line is recorded before its reply is written, so once the
                            // client has the reply to a command, that command is already in Lines.
                            lock (Lines) Lines.Add(line);
                            if (data)
                            {
                                if (line == ".") { data = false; writer.WriteLine("250 queued"); }
                                continue;
                            }
                            // While in DATA, only a lone dot ends the message. Other commands get
                            // a plain 250, and EHLO's single-line reply advertises no extensions,
                            // so STARTTLS is never offered and the tests expect usedStarttls to be
                            // false.
                            if (line.StartsWith("DATA")) { data = true; writer.WriteLine("354 go on"); }
                            else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
                            else writer.WriteLine(line.StartsWith("EHLO") ? "250 localhost" : "250 ok");
                        }
                    }
                }) {IsBackground = true}.Start();
            }

            public string Text
            {
                // Taken under the same lock as the thread's Add, because the thread may still be
                // appending.
                get { lock (Lines) return string.Join("\n", Lines); }
            }

            public void Dispose() => _listener.Stop();
        }

        /// <summary>
        /// To holds two recipients separated by "; ", which the first test expects to see as two
        /// RCPT TO commands.
        /// </summary>
        private static EmailSettings Settings(int port) => new EmailSettings
        {
            ServerName = "127.0.0.1", ServerPort = port, From = "rates@company.test",
            To = "first@company.test; second@company.test", Body = "Test body"
        };

        [Fact]
        public void ATestEmailSendsItsBody()
        {
            using (var smtp = new SmtpServer())
            {
                Assert.True(Settings(smtp.Port).Send(new Logging(), true, out var usedStarttls, "Download Rates"));
                Assert.False(usedStarttls);
                Assert.Contains("MAIL FROM:<rates@company.test>", smtp.Text);
                Assert.Contains("RCPT TO:<first@company.test>", smtp.Text);
                Assert.Contains("RCPT TO:<second@company.test>", smtp.Text);
                Assert.Contains("Subject: Download Rates", smtp.Text);
                Assert.Contains("Test body", smtp.Text);
            }
        }

        [Fact]
        public void ARunsReportSendsTheLog()
        {
            using (var smtp = new SmtpServer())
            {
                var log = new Logging();
                log.Append("Inserting rates into Sage 300 succeeded.");
                Assert.True(Settings(smtp.Port).Send(log, false, out _, "Download Rates: Succeeded"));
                Assert.Contains("Inserting rates into Sage 300 succeeded.", smtp.Text);
                Assert.DoesNotContain("Test body", smtp.Text);
            }
        }

        [Fact]
        public void ARefusingServerGivesFalseAndTheProtocolLog()
        {
            // Deleting the log first means the later read sees only what this Send wrote.
            File.Delete(EmailSettings.EmailLogFile);
            var log = new Logging();
            // FreePort releases the port it found, so the connection is refused; with EnableSsl
            // set, the failure comes before any STARTTLS, which leaves usedStarttls false.
            var settings = Settings(FeedServer.FreePort());
            settings.EnableSsl = true;
            Assert.False(settings.Send(log, false, out var usedStarttls, "Download Rates"));
            Assert.False(usedStarttls);
            Assert.True(log.Errors);
            Assert.Contains("127.0.0.1:" + settings.ServerPort, File.ReadAllText(EmailSettings.EmailLogFile));
        }
    }
}
