/*
 * Shared fixtures for the tests. Sage copies a sample company into a temporary folder and names
 * that folder through SAGE300_SHARED_DATA; FeedServer answers HTTP on the loopback with a fixed
 * body; Ui reaches Form1's private members and answers its dialogs. A provider test builds
 * Settings, downloads rate tables from a FeedServer, passes them to Sage.Update, then reads the
 * stored rows back with Sage.Rate. Parallel runs are turned off because these fixtures change
 * process-wide state: an environment variable, TZ, the application's user settings and the open
 * forms that Ui.Answer scans.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DownloadRates.Tests
{
    /// <summary>
    /// A copy of the Sage 300 stand-in's sample company (stubs/sample), named by SAGE300_SHARED_DATA.
    /// </summary>
    public sealed class Sage : IDisposable
    {
        /// <summary>
        /// A fresh folder for each instance, so tests never see each other's writes.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "sage-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The rate date that the provider tests serve in their feeds and look up with Rate.
        /// </summary>
        public DateTime Day = new DateTime(2026, 11, 16);

        public Sage()
        {
            var sample = Path.Combine(Here, "sample");
            foreach (var file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                // Cutting off the sample folder and its separator keeps each file's relative path
                // under Folder.
                var target = Path.Combine(Folder, file.Substring(sample.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // Set only after the copy is complete.
            Environment.SetEnvironmentVariable("SAGE300_SHARED_DATA", Folder);
        }

        /// <summary>
        /// The tests' folder (not the shadow copy's).
        /// </summary>
        public static string Here => Path.GetDirectoryName(new Uri(typeof(Sage).Assembly.CodeBase).LocalPath);

        public string CompanyFile => Path.Combine(Folder, "COMPANY", "SAMINC.xml");

        /// <summary>
        /// Loaded afresh on every read, so it shows whatever the code under test has written since.
        /// </summary>
        public XElement Company => XDocument.Load(CompanyFile).Root;

        public void Add(XElement row)
        {
            // The file is loaded, extended and saved at once, so the row is on disk before
            // anything reads it.
            var company = XDocument.Load(CompanyFile);
            company.Root.Add(row);
            company.Save(CompanyFile);
        }

        public IEnumerable<XElement> Rows(string table) => Company.Elements(table);

        /// <summary>
        /// The stored rate and spread of one detail row, or null when there is none.
        /// </summary>
        public Tuple<decimal, decimal> Rate(string home, string type, string source, DateTime date)
        {
            // SingleOrDefault throws if two rows share home, type, source and date; the date is
            // matched as a yyyyMMdd string.
            var row = Rows("CSCRD").SingleOrDefault(r => (string)r.Attribute("HOMECUR") == home &&
                (string)r.Attribute("RATETYPE") == type && (string)r.Attribute("SOURCECUR") == source &&
                (string)r.Attribute("RATEDATE") == date.ToString("yyyyMMdd"));
            return row == null ? null : Tuple.Create(Number(row, "RATE"), Number(row, "SPREAD"));
        }

        /// <summary>
        /// Invariant culture means a stored value such as 1.35 parses the same on a machine whose
        /// decimal separator is a comma.
        /// </summary>
        public static decimal Number(XElement row, string name) =>
            decimal.Parse((string)row.Attribute(name), CultureInfo.InvariantCulture);

        /// <summary>
        /// Detail level with both delays at zero; AFailingServerRunsOutOfRetries counts on this log
        /// reporting MaximumDelayTimeReached.
        /// </summary>
        public static Logging Log() => new Logging {Level = Logging.LogLevel.Detail, Delay = 0, MaximumDelay = 0};

        /// <summary>
        /// Signs on and sends the tables through AccpacRateTable.Update, as Form1.DownloadRates does.
        /// </summary>
        public void Update(Settings settings, Logging log, IEnumerable<AccpacRateTable> tables,
            Action<AccpacCurrencyViews> after = null)
        {
            var link = new AccpacLink {CompanyId = "SAMINC", UserId = "ADMIN", Password = "ADMIN"};
            // The log text is the failure message, so a refused sign-on shows why.
            Assert.True(link.Login(log), log.Text);
            var views = new AccpacCurrencyViews();
            views.Open(link);
            try
            {
                // A null table list is treated as empty, so a download that returned null still
                // signs on and off.
                foreach (var table in tables ?? new List<AccpacRateTable>())
                {
                    // Each table takes Propagate from the settings before it is written.
                    table.Propagate = settings.Propagate;
                    table.Update(settings, log, views);
                }
                // after runs while the views are still open.
                after?.Invoke(views);
            }
            finally
            {
                // Runs even when an update or an assertion in after throws, so the views are
                // closed and the session is logged off.
                views.Close();
                link.Logoff();
            }
        }

        /// <summary>
        /// The rate type is always SP, the type that Rate is queried with in the provider tests.
        /// </summary>
        public static CurrencyRate Pair(string functional, string source, decimal spread = 0, decimal adjustment = 0) =>
            new CurrencyRate {Functional = functional, Source = source, Ratetype = "SP", Spread = spread, Adjustment = adjustment};

        public void Dispose()
        {
            // The variable is cleared before the folder is deleted.
            Environment.SetEnvironmentVariable("SAGE300_SHARED_DATA", null);
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// A provider's web service on 127.0.0.1: answers every request with the body and status given,
    /// and keeps the requests' addresses and headers.
    /// </summary>
    public sealed class FeedServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly List<HttpListenerRequest> Requests = new List<HttpListenerRequest>();
        public string Url { get; }

        public FeedServer(string body, int status = 200)
        {
            var port = FreePort();
            Url = "http://127.0.0.1:" + port + "/feed";
            // The prefix ends in a slash so the listener takes every path on the port; Url adds
            // /feed to it.
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    try
                    {
                        // GetContext blocks until a request comes. After Dispose closes the
                        // listener it throws, and the catch ends the thread.
                        var context = _listener.GetContext();
                        // Requests are kept so tests can check the user agent, query and headers
                        // afterwards.
                        lock (Requests) Requests.Add(context.Request);
                        // Every request gets the same body and status, whatever its path or query.
                        var bytes = Encoding.UTF8.GetBytes(body);
                        context.Response.StatusCode = status;
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }) {IsBackground = true}.Start();
        }

        /// <summary>
        /// Binding port 0 and reading the endpoint gives a port the system has just found free. The
        /// port is released before returning, so nothing listens there until a caller binds it.
        /// </summary>
        public static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        public void Dispose() => _listener.Close();
    }

    /// <summary>
    /// Reaches Form1's private members, and answers the message boxes and dialogs that a handler
    /// opens so that no test waits on one.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Static is included so Call, Get and Set also reach static members.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Matches by name and argument count only; if no method fits, or more than one does,
        /// Single throws. Exceptions thrown by the method come back wrapped in
        /// TargetInvocationException.
        /// </summary>
        public static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethods(Any).Single(m => m.Name == name && m.GetParameters().Length == args.Length)
                .Invoke(target, args);

        public static T Get<T>(object target, string name)
        {
            var field = target.GetType().GetField(name, Any);
            // A field of that name wins over a property; with neither, GetProperty returns null
            // and the call fails.
            return (T)(field != null ? field.GetValue(target) : target.GetType().GetProperty(name, Any).GetValue(target));
        }

        /// <summary>
        /// Works on fields only.
        /// </summary>
        public static void Set(object target, string name, object value) => target.GetType().GetField(name, Any).SetValue(target, value);

        /// <summary>
        /// A Form1 shown without its load checks and closing handlers (Load, Activated, Shown,
        /// FormClosing and FormClosed are detached), with the currency list read from Currencies.xml
        /// beside the tests.
        /// </summary>
        public static Form1 NewForm()
        {
            var form = new Form1();
            foreach (var name in new[] {"Load", "Activated", "Shown", "FormClosing", "FormClosed"})
            {
                // Builds a delegate to the form's own Form1_<event> method. RemoveEventHandler
                // removes a delegate with the same target and method, which undoes the form's own
                // subscription. CreateDelegate throws if Form1 has no such method.
                var handler = Delegate.CreateDelegate(typeof(Form).GetEvent(name).EventHandlerType, form, "Form1_" + name);
                typeof(Form).GetEvent(name).RemoveEventHandler(form, handler);
            }
            Set(form, "_currencyList", Currencies());
            // Show raises Load, but the handler detached above does not run.
            form.Show();
            return form;
        }

        /// <summary>
        /// The currency list from Currencies.xml beside the tests.
        /// </summary>
        public static CurrencyList Currencies()
        {
            using (var reader = new StreamReader(Path.Combine(Sage.Here, "Currencies.xml")))
                return (CurrencyList)new XmlSerializer(typeof(CurrencyList)).Deserialize(reader);
        }

        /// <summary>
        /// Runs the action, answering each message box with the answer and closing each other dialog
        /// through its close; returns the message boxes' texts and the dialogs' titles.
        /// </summary>
        public static List<string> Answer(DialogResult answer, Action action, Action<Form> onDialog = null)
        {
            var seen = new List<string>();
            var handled = new HashSet<Form>();
            // A Windows Forms timer ticks on this thread's message loop, which a modal dialog runs
            // while action waits in ShowDialog, so the tick handler sees the dialogs opened inside
            // action.
            var timer = new System.Windows.Forms.Timer {Interval = 50};
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // handled keeps a dialog from being recorded or answered twice if it is still
                    // open at the next tick.
                    if (!handled.Add(form)) continue;
                    // A form with a msgbox_text field is taken as a message box: its text is
                    // recorded and the form is closed with the given answer.
                    var text = form.GetType().GetField("msgbox_text", Any);
                    if (text != null)
                    {
                        seen.Add((string)text.GetValue(form));
                        form.DialogResult = answer;
                    }
                    else
                    {
                        // Any other modal form is recorded by its title and handed to onDialog, or
                        // cancelled when there is no onDialog.
                        seen.Add(form.Text);
                        if (onDialog != null) onDialog(form);
                        else form.DialogResult = DialogResult.Cancel;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopped in finally, so a failing action leaves no timer behind for the next
                // test.
                timer.Stop();
                timer.Dispose();
            }
            // Empty when action opened no modal form.
            return seen;
        }
    }
}
