/*
 * Main window of a currency-rate downloader. It edits a settings object kept in an XML file, then
 * fetches rates from the chosen provider and writes them through Accpac currency views. With
 * exactly one command-line argument, the constructor reads that file and Form1_Load checks the
 * license, fills the controls, runs DownloadRates and exits; otherwise the last-used file is
 * loaded and licensing is checked on first activation. LoadForm copies _settings into the controls
 * and UnloadForm copies them back, so UnloadForm must run before _settings is read after user
 * edits. DownloadRates owns _log for one run, and Cancel sets a flag on it that the download loops
 * poll.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Linq;
using AccpacCOMAPI;
using LansaTra.AccpacAPI;
using DownloadRates.Properties;

namespace DownloadRates
{
    // ReSharper disable InconsistentNaming
    public partial class Form1 : Form
    {
        // ReSharper restore InconsistentNaming
        private AccpacLink _accpac;
        /// <summary>
        /// Created fresh at the start of each DownloadRates call and set back to null in its
        /// finally block, so it is non-null only while a run is in progress; btnCancel_Click relies
        /// on that null check, and LicenseValid, LogHeader and LogLicense are only called while it
        /// is set.
        /// </summary>
        private Logging _log;
        /// <summary>
        /// Guards Form1_Activated so the license dialogs and LoadForm run only on the first
        /// activation; the scheduled path in Form1_Load sets it first so a later activation does
        /// nothing.
        /// </summary>
        private bool _bDisplayed;

        /// <summary>
        /// cboProvider is bound to Settings.RateProviderChoices, so every item is a KeyValuePair of
        /// display text and enum value; this reads the enum half of the selected item. A selection
        /// is required, because with SelectedIndex -1 the Items indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private Settings.RateProviders RateProvider
        {
            get { return ((KeyValuePair<string, Settings.RateProviders>)cboProvider.Items[cboProvider.SelectedIndex]).Value; }
        }

        /// <summary>
        /// The text half of the selected provider item, used in log lines and messages rather than
        /// the enum name.
        /// </summary>
        private string RateProviderDescription
        {
            get { return ((KeyValuePair<string, Settings.RateProviders>)cboProvider.Items[cboProvider.SelectedIndex]).Key; }
        }

        /// <summary>
        /// Indexes into dgCurrencyRates cells; they must follow the order in which the designer
        /// adds the columns (Functional, Source, RateType, AverageRatetype, Rate, RateAdjustment,
        /// Spread, RateEnabled), or LoadForm, UnloadForm and the validation handlers will read and
        /// write the wrong cells.
        /// </summary>
        private const int ColumnFunctionalCurrency = 0;
        private const int ColumnSourceCurrency = 1;
        private const int ColumnRateType = 2;
        private const int ColumnAverageRateType = 3;
        private const int ColumnRate = 4;
        private const int ColumnAdjustment = 5;
        private const int ColumnSpread = 6;
        private const int ColumnEnabled = 7;

        /// <summary>
        /// Indexes into dgCurrencyCodeMap, which has exactly two columns: the code as received and
        /// the code it is mapped to.
        /// </summary>
        private const int ColumnISOCurrencyCode = 0;
        private const int ColumnAccpacCurrencyCode = 1;
        /// <summary>
        /// Number of days before expiry in which Expired(period, ref days) reports true; within
        /// that window a scheduled run logs a warning and an interactive start offers renewal, but
        /// the run is not blocked.
        /// </summary>
        private const int LicenseGracePeriod = 30;
        private License.LicenseData _licenseData;
        /// <summary>
        /// Remembers, per provider, whether its link label has been clicked, so LinkVisited can be
        /// restored when the user switches providers and back.
        /// </summary>
        private readonly Dictionary<Settings.RateProviders, bool> _providerVisited = new Dictionary<Settings.RateProviders, bool>();

        /// <summary>
        /// Held as a field so the unlocked library object lives as long as the form after
        /// UnlockChilkat succeeds.
        /// </summary>
        private Chilkat.Global _chilkatGlobal;
        private Settings _settings;
        private CurrencyList _currencyList;
        /// <summary>
        /// Set by IsKeyNonNumeric in each KeyDown and read by the KeyPress that follows for the
        /// same key; shared by the port, delay and maximum-delay boxes.
        /// </summary>
        private bool _nonNumberEntered;
        /// <summary>
        /// Placeholder recipient; any To address containing it, compared without case, is treated
        /// as unset and no mail is sent.
        /// </summary>
        private const string YourCompanyEmail = "emailto@yourcompany.com";
        /// <summary>
        /// Designer position of txtCBUrl, captured in the constructor before any layout change; the
        /// Singapore layout moves the box back here while other providers move it up into the date
        /// row.
        /// </summary>
        private Point _txtCBUrlLocation;
        /// <summary>
        /// Reader over the log text that persists across PrintPage callbacks, so each page
        /// continues from the line where the previous one stopped.
        /// </summary>
        private StreamReader _readerLog;

        /// <summary>
        /// Position of _settings.Provider among the values of RateProviderChoices, found by walking
        /// the values in order; the combo items follow that same order because the dictionary is
        /// the combo's data source. Example: if the provider is the third value, the loop returns
        /// 2. With no settings it looks up BankOfCanada, and a provider not in the dictionary gives
        /// 0.
        /// </summary>
        private int RateProviderSelectedIndex
        {
            get
            {
                // Used only while _settings is still null, during construction before any file has
                // been read.
                var provider = Settings.RateProviders.BankOfCanada;
                if (_settings != null)
                {
                    provider = _settings.Provider;
                }
                // Counts positions while the values are enumerated, so the result matches the
                // order the combo shows.
                var iIndex = 0;
                foreach (var value in Settings.RateProviderChoices.Values)
                {
                    if (provider == value)
                    {
                        return iIndex;
                    }
                    iIndex++;
                }
                return 0;
            }
        }

        /// <summary>
        /// Order matters here: the designer controls must exist before binding, the provider combo
        /// must be bound before settings are read, and _settings must be assigned before
        /// cboProvider_SelectedIndexChanged will act on a selection.
        /// </summary>
        public Form1()
        {
            InitializeComponent();

            // Populate the provider combo box
            cboProvider.Items.Clear();
            // Binding may raise SelectedIndexChanged; the handler returns at once because
            // _settings is still null at this point.
            cboProvider.DataSource = new BindingSource(Settings.RateProviderChoices, null);
            cboProvider.DisplayMember = "Key";
            cboProvider.ValueMember = "Value";

            // Captured before RateProviderChanged can move the box, so this is the designer
            // location.
            _txtCBUrlLocation = txtCBUrl.Location;

            // Populate the dropdown list control
            Rate.Items.Clear();
            // The Rate column offers every UseRate name, so its cells hold enum names; LoadForm
            // writes them with Enum.GetName and UnloadForm turns them back with Enum.Parse.
            foreach (var useRate in Enum.GetNames(typeof(CurrencyRate.UseRate)))
            {
                Rate.Items.Add(useRate);
            }
            // Both pickers start at today; LoadForm never changes them, so a scheduled run keeps
            // this value.
            dateFrom.Value = DateTime.Now;
            dateTo.Value = DateTime.Now;

            // Synchronize buttons with Task Scheduler
            btnCreateScheduledTask.Visible = Environment.OSVersion.Version.Major >= 6;
            btnStartTaskScheduler.Visible = Environment.OSVersion.Version.Major >= 6;

            // GetCommandLineArgs includes the program path, so length 2 means exactly one
            // argument, the settings file passed by the scheduled task; the Interactive property
            // makes the same test. A null result means the failure was already written to the
            // event log, and the process exits with the Fail code.
            if (Environment.GetCommandLineArgs().Length == 2)
            {
                // Also copies the argument into txtSettingsFile, so later messages name that file.
                _settings = ReadStartupSettings();
                if (_settings == null)
                {
                    // Error has been logged
                    Environment.Exit((int)Logging.ExitCodes.Fail);
                }
            }
            else
            {
                // Uses the file remembered from the last save or run, or else the default file
                // name in the user's documents folder; ReadSettings returns a default Settings
                // object when that file does not exist.
                txtSettingsFile.Text = string.IsNullOrEmpty(Properties.Settings.Default.LAST_XML_FILE) ? Helper.AppendPath(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Properties.Settings.Default.DEFAULT_SETTINGS_XML_FILE) : Properties.Settings.Default.LAST_XML_FILE;
                _settings = ReadSettings();
            }

            // The same resource text is used in the blank-server error messages, so the label and
            // the messages stay in step.
            lblSmtpServer.Text = Resources.MAIL_SERVER_LABEL;
        }

        /// <summary>
        /// Construct the notification subject using set coded substitutions. 
        /// </summary>
        /// <param name="exitCode"></param>
        /// <returns>Subject</returns>
        private string Subject(Logging.ExitCodes exitCode)
        {
            // Maps the run's exit code to a status word, with any code other than Success or Notes
            // reported as failure.
            string sStatus;
            switch (exitCode)
            {
                case Logging.ExitCodes.Success:
                    sStatus = Resources.STATUS_SUCCESS;
                    break;
                case Logging.ExitCodes.Notes:
                    sStatus = Resources.STATUS_NOTES;
                    break;
                case Logging.ExitCodes.Fail:
                    sStatus = Resources.STATUS_FAIL;
                    break;
                default:
                    sStatus = Resources.STATUS_FAIL;
                    break;
            }
            // Each Replace substitutes every occurrence of one token from the application
            // settings: both the job and the task token become JobName, the date token becomes the
            // current time in DATE_FORMAT, and the status token becomes sStatus. Example: a
            // subject holding the job token and the status token, with JobName "Nightly" and exit
            // code Notes, becomes "Nightly" followed by the STATUS_NOTES text.
            return _settings.Email.Subject
                .Replace(Properties.Settings.Default.MAIL_SUBJECT_JOB, _settings.JobName)
                .Replace(Properties.Settings.Default.MAIL_SUBJECT_TASK, _settings.JobName) //v1.8 backward compatibility
                .Replace(Properties.Settings.Default.MAIL_SUBJECT_DATETIME, DateTime.Now.ToString(Properties.Settings.Default.DATE_FORMAT))
                .Replace(Properties.Settings.Default.MAIL_SUBJECT_STATUS, sStatus);
        }

        /// <summary>
        /// Checked at the start of every download. Inactive and expired licenses are logged as
        /// errors, shown to the user and stop the run by returning false; a license inside the
        /// grace period only adds a log line and the run continues.
        /// </summary>
        private bool LicenseValid()
        {
            string sMsg;
            if (!_licenseData.Activated())
            {
                sMsg = string.Format(Resources.ERROR_LICENSE_INVALID, Application.ProductName);
                _log.Append(sMsg, EventLogEntryType.Error);
                Logging.DisplayError(sMsg);
                return false;
            }

            if (_licenseData.Expired())
            {
                sMsg = string.Format(Resources.ERROR_LICENSE_EXPIRED, Application.ProductName);
                _log.Append(sMsg, EventLogEntryType.Error);
                Logging.DisplayError(sMsg);
                return false;
            }

            // Filled by Expired(period, ref days) with the days left: 0 selects the expires-today
            // text, 1 the one-day text, and any other count is placed in the general message.
            var iDays = 0;
            if (_licenseData.Expired(LicenseGracePeriod, ref iDays))
            {
                switch (iDays)
                {
                    case 0:
                        _log.Append(string.Format(Resources.ERROR_LICENSE_EXPIRES_TODAY, Application.ProductName));
                        break;
                    case 1:
                        _log.Append(string.Format(Resources.ERROR_LICENSE_EXPIRES_IN_ONE_DAY, Application.ProductName));
                        break;
                    default:
                        _log.Append(string.Format(Resources.ERROR_LICENSE_ABOUT_TO_EXPIRE, Application.ProductName, iDays));
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// Batch provider: one Download call returns every table for the configured rates. The
        /// checks run in a fixed order: a retry time limit reached is logged as a failure, a cancel
        /// returns quietly because DownloadRates logs it in its finally block, and a null result is
        /// only a warning. Each returned table is written in turn.
        /// </summary>
        private void DownloadRatesFromBankOfCanada(AccpacCurrencyViews views)
        {
            _log.Append(string.Format(Resources.MSG_STARTED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));

            // The rate list from settings drives what is requested; the log carries the retry
            // delay and cancel state that Download consults.
            var rateTables = _settings.BankOfCanada.Download(_settings.CurrencyRates, _log, RateProviderDescription);
            // Tested before the cancel flag, so a run that both timed out and was cancelled is
            // recorded as failed.
            if (_log.MaximumDelayTimeReached)
            {
                _log.Append(string.Format(Resources.MSG_FAILED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)), EventLogEntryType.Error);
                return;
            }
            // Returning here skips the success line; the cancel message is written once by
            // DownloadRates.
            if (_log.CancelButtonPressed)
            {
                return;
            }
            if (rateTables == null)
            {
                _log.Append(Resources.WARNING_NO_RATES_DOWNLOADED, EventLogEntryType.Warning);
                return;
            }
            // Cancel is polled between tables, so a cancel stops after the table currently being
            // written.
            foreach (var table in rateTables)
            {
                if (_log.CancelButtonPressed)
                {
                    return;
                }
                // Propagate must be set before Update, since it is copied from settings onto each
                // table rather than read by Update from settings.
                table.Propagate = _settings.Propagate;
                table.Update(_settings, _log, views);
            }
            _log.Append(string.Format(Resources.MSG_SUCCEEDED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
        }


        /// <summary>
        /// Same flow as the Canada method, except that the currency list is also passed to
        /// Download.
        /// </summary>
        private void DownloadRatesFromUSFed(AccpacCurrencyViews views)
        {
            _log.Append(string.Format(Resources.MSG_STARTED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
            // _currencyList is loaded in Form1_Shown or, for scheduled runs, in Form1_Load, so it
            // is set by the time a download runs.
            var rateTables = _settings.USFed.Download(_settings.CurrencyRates, _log, RateProviderDescription, _currencyList);
            if (_log.MaximumDelayTimeReached)
            {
                _log.Append(string.Format(Resources.MSG_FAILED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)), EventLogEntryType.Error);
                return;
            }
            if (_log.CancelButtonPressed)
            {
                return;
            }
            if (rateTables == null)
            {
                _log.Append(Resources.WARNING_NO_RATES_DOWNLOADED, EventLogEntryType.Warning);
                return;

            }
            foreach (var table in rateTables)
            {
                if (_log.CancelButtonPressed)
                {
                    return;
                }
                table.Propagate = _settings.Propagate;
                table.Update(_settings, _log, views);
            }
            _log.Append(string.Format(Resources.MSG_SUCCEEDED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
        }

        /// <summary>
        /// Per-day, per-rate provider: each enabled rate is fetched separately for each day of the
        /// range, and a day that returns nothing is skipped with a warning instead of ending the
        /// run.
        /// </summary>
        private void DownloadRatesFromCurrencyLayer(AccpacCurrencyViews views)
        {
            DateTime startDate;
            DateTime endDate;
            // Interactive runs step both picked dates back one day before downloading; if that
            // step throws, the picked dates are used unchanged. Scheduled runs read the pickers
            // directly, and since they still hold the constructor's DateTime.Now, start and end
            // are both today and one day is fetched.
            if (Interactive)
            {
                try
                {

                    startDate = dateFrom.Value.Date.AddDays(-1); // USE v1.7.2.1
                    endDate = dateTo.Value.Date.AddDays(-1);    // USE v1.7.2.1
                }
                catch (Exception)
                {
                    // Get the equivalent value for v1.7.2 and before
                    startDate = dateFrom.Value.Date;            // USE v1.7.2
                    endDate = dateTo.Value.Date;                //USE v1.7.2
                }
            }
            else
            {
                startDate = dateFrom.Value.Date;            // USE v1.7.2
                endDate = dateTo.Value.Date;                //USE v1.7.2
            }
            // Only whole days count. Example: From 10th and To 12th become 9th and 11th
            // interactively, Days is 2, and the loop below runs for i = 0, 1 and 2, so three days
            // are fetched.
            var timeSpan = endDate - startDate;

            // A reversed range is logged as an error naming both pickers by their Tag text, and
            // nothing is downloaded.
            if (timeSpan.Days < 0)
            {
                _log.Append(string.Format(Resources.ERROR_RATE_DATES, dateFrom.Tag, dateFrom.Value.ToString("d"), dateTo.Tag, dateTo.Value.ToString("d")), EventLogEntryType.Error);
                return;
            }

            _log.Append(string.Format(Resources.MSG_STARTED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
            // The loop bound is inclusive, so equal start and end dates still fetch one day.
            for (var i = 0; i <= timeSpan.Days; i++)
            {
                foreach (var rate in _settings.CurrencyRates)
                {
                    if (_log.CancelButtonPressed)
                    {
                        return;
                    }

                    // Disabled rows are skipped without a message; NothingToDownload has already
                    // ensured at least one is enabled.
                    if (rate.Enabled == false)
                    {
                        continue;
                    }
                    var dtDownload = startDate.AddDays(i);
                    // The Live or Historical choice from the settings is passed on each call.
                    var table = _settings.CurrencyLayer.Download(rate, dtDownload, _settings.CurrencyLayer.Rates, _log);
                    if (_log.MaximumDelayTimeReached)
                    {
                        _log.Append(string.Format(Resources.MSG_FAILED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)), EventLogEntryType.Error);
                        return;
                    }
                    if (_log.CancelButtonPressed)
                    {
                        return;
                    }
                    // A missing table affects only this rate and day; the loops carry on with the
                    // rest.
                    if (table == null)
                    {
                        _log.Append(Resources.WARNING_NO_RATES_DOWNLOADED, EventLogEntryType.Warning);
                        continue;
                    }
                    table.Propagate = _settings.Propagate;
                    table.Update(_settings, _log, views);
                }
            }
            _log.Append(string.Format(Resources.MSG_SUCCEEDED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
        }

        /// <summary>
        /// Batch provider with the same flow as the Canada method.
        /// </summary>
        private void DownloadRatesFromBankOfAustralia(AccpacCurrencyViews views)
        {
            _log.Append(string.Format(Resources.MSG_STARTED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));

            var rateTables = _settings.BankOfAustralia.Download(_settings.CurrencyRates, _log, RateProviderDescription);
            if (_log.MaximumDelayTimeReached)
            {
                _log.Append(string.Format(Resources.MSG_FAILED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)), EventLogEntryType.Error);
                return;
            }
            if (_log.CancelButtonPressed)
            {
                return;
            }
            if (rateTables == null)
            {
                _log.Append(Resources.WARNING_NO_RATES_DOWNLOADED, EventLogEntryType.Warning);
                return;
            }
            foreach (var table in rateTables)
            {
                if (_log.CancelButtonPressed)
                {
                    return;
                }
                table.Propagate = _settings.Propagate;
                table.Update(_settings, _log, views);
            }
            _log.Append(string.Format(Resources.MSG_SUCCEEDED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
        }

        /// <summary>
        /// Same per-day, per-rate flow as the CurrencyLayer method, using the APILayer settings
        /// block.
        /// </summary>
        private void DownloadRatesFromAPILayer(AccpacCurrencyViews views)
        {
            DateTime startDate;
            DateTime endDate;
            // The same one-day shift for interactive runs and the same "today" behaviour for
            // scheduled runs as the CurrencyLayer method.
            if (Interactive)
            {
                try
                {
                    startDate = dateFrom.Value.Date.AddDays(-1); // USE v1.7.2.1
                    endDate = dateTo.Value.Date.AddDays(-1);    // USE v1.7.2.1
                }
                catch (Exception)
                {
                    // Get the equivalent value for v1.7.2 and before
                    startDate = dateFrom.Value.Date;            // USE v1.7.2
                    endDate = dateTo.Value.Date;                //USE v1.7.2
                }
            }
            else
            {
                startDate = dateFrom.Value.Date;            // USE v1.7.2
                endDate = dateTo.Value.Date;                //USE v1.7.2
            }

            var timeSpan = endDate - startDate;

            if (timeSpan.Days < 0)
            {
                _log.Append(string.Format(Resources.ERROR_RATE_DATES, dateFrom.Tag, dateFrom.Value.ToString("d"), dateTo.Tag, dateTo.Value.ToString("d")), EventLogEntryType.Error);
                return;
            }

            _log.Append(string.Format(Resources.MSG_STARTED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
            // Inclusive bound: equal start and end fetch a single day for each enabled rate.
            for (var i = 0; i <= timeSpan.Days; i++)
            {
                foreach (var rate in _settings.CurrencyRates)
                {
                    if (_log.CancelButtonPressed)
                    {
                        return;
                    }

                    if (rate.Enabled == false)
                    {
                        continue;
                    }
                    var dtDownload = startDate.AddDays(i);
                    var table = _settings.APILayer.Download(rate, dtDownload, _settings.APILayer.Rates, _log);
                    if (_log.MaximumDelayTimeReached)
                    {
                        _log.Append(string.Format(Resources.MSG_FAILED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)), EventLogEntryType.Error);
                        return;
                    }
                    if (_log.CancelButtonPressed)
                    {
                        return;
                    }
                    if (table == null)
                    {
                        _log.Append(Resources.WARNING_NO_RATES_DOWNLOADED, EventLogEntryType.Warning);
                        continue;
                    }
                    table.Propagate = _settings.Propagate;
                    table.Update(_settings, _log, views);
                }
            }
            _log.Append(string.Format(Resources.MSG_SUCCEEDED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
        }

        /// <summary>
        /// Fetches one batch per day of the picked range, with no one-day shift. The pickers are
        /// hidden for this provider, so unless they were changed earlier under another provider,
        /// both dates are today and one day is fetched.
        /// </summary>
        private void DownloadRatesFromMonetaryAuthorityOfSingapore(AccpacCurrencyViews views)
        {
            // Date parts only, so the time of day in the picker does not change the day count.
            var startDate = dateFrom.Value.Date;
            var endDate = dateTo.Value.Date;
            var timeSpan = endDate - startDate;

            if (timeSpan.Days < 0)
            {
                _log.Append(string.Format(Resources.ERROR_RATE_DATES, dateFrom.Tag, dateFrom.Value.ToString("d"), dateTo.Tag, dateTo.Value.ToString("d")), EventLogEntryType.Error);
                return;
            }

            _log.Append(string.Format(Resources.MSG_STARTED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
            // Cancel is checked at the start of each day and again before each table.
            for (var i = 0; i <= timeSpan.Days; i++)
            {
                if (_log.CancelButtonPressed)
                {
                    return;
                }

                var dtDownload = startDate.AddDays(i);
                var rateTables = _settings.MonetaryAuthorityOfSingapore.Download(_settings.CurrencyRates, _log, RateProviderDescription, dtDownload);
                if (_log.MaximumDelayTimeReached)
                {
                    _log.Append(string.Format(Resources.MSG_FAILED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)), EventLogEntryType.Error);
                    return;
                }
                if (_log.CancelButtonPressed)
                {
                    return;
                }
                // A day with no tables is skipped without a warning.
                if (rateTables == null)
                {
                    continue;
                }
                foreach (var table in rateTables)
                {
                    if (_log.CancelButtonPressed)
                    {
                        return;
                    }
                    table.Propagate = _settings.Propagate;
                    table.Update(_settings, _log, views);
                }
            }
            _log.Append(string.Format(Resources.MSG_SUCCEEDED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
        }

        /// <summary>
        /// Batch provider with the same flow as the Canada method.
        /// </summary>
        private void DownloadRatesFromBankAlMaghrib(AccpacCurrencyViews views)
        {
            _log.Append(string.Format(Resources.MSG_STARTED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));

            var rateTables = _settings.BankAlMaghrib.Download(_settings.CurrencyRates, _log, RateProviderDescription);
            if (_log.MaximumDelayTimeReached)
            {
                _log.Append(string.Format(Resources.MSG_FAILED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)), EventLogEntryType.Error);
                return;
            }
            if (_log.CancelButtonPressed)
            {
                return;
            }
            if (rateTables == null)
            {
                _log.Append(Resources.WARNING_NO_RATES_DOWNLOADED, EventLogEntryType.Warning);
                return;
            }
            foreach (var table in rateTables)
            {
                if (_log.CancelButtonPressed)
                {
                    return;
                }
                table.Propagate = _settings.Propagate;
                table.Update(_settings, _log, views);
            }
            _log.Append(string.Format(Resources.MSG_SUCCEEDED, string.Format(Resources.MSG_DOWNLOADING_RATES_FROM, RateProviderDescription)));
        }

        /// <summary>
        /// Runs one complete download. Preconditions are checked first (license, at least one rate,
        /// date order, at least one enabled rate, sign-on), then the settings are logged, the views
        /// opened, the provider-specific method called and average rates inserted. The finally
        /// block always closes views, signs off, writes the summary, sends the optional
        /// notification and clears _log. It reads only _settings, so interactive callers must run
        /// UnloadForm first.
        /// </summary>
        private void DownloadRates()
        {
            // Measures the whole run for the total-time line in the summary.
            var timer = new Stopwatch();
            timer.Start();

            // Built from the settings, not from the text boxes, so edits reach here only through
            // UnloadForm.
            _accpac = new AccpacLink()
            {
                CompanyId = _settings.Accpac.CompanyId,
                UserId = _settings.Accpac.Userid,
                Password = _settings.Accpac.ClearPassword,
            };

            // LogFolder depends on txtAccpacCompany.Text, so the log folder follows the company ID
            // shown in the form. Delay and MaximumDelay are the retry settings the download
            // methods rely on through MaximumDelayTimeReached.
            _log = new Logging()
            {
                LogFilePath = LogFolder,
                TextBox = txtLog,
                Level = _settings.Loglevel,
                Delay = _settings.Delay,
                MaximumDelay = _settings.MaximumDelay,
            };
            // Created before the try so the finally block can close it on every path.
            var views = new AccpacCurrencyViews();

            try
            {
                // Banner line: product name, build number, the started text and the machine name.
                _log.Append(Application.ProductName + " " + Helper.BuildNumber + " " +
                    string.Format(Resources.LOG_BANNER, Resources.STARTED, Environment.MachineName));

                if (!LicenseValid())
                {
                    return;
                }
                LogLicense();

                // An empty rate list is an error, while a list with nothing enabled is only a
                // warning (NothingToDownload below).
                if (_settings.CurrencyRates.Count < 1)
                {
                    _log.Append(Resources.ERROR_NO_RATES_TO_DOWNLOAD, EventLogEntryType.Error);
                    return;
                }

                // Applies to every provider, even those whose pickers are hidden; with the default
                // of today on both pickers the span is 0 and the check passes.
                var timeSpan = dateTo.Value.Date - dateFrom.Value.Date;
                if (timeSpan.Days < 0)
                {
                    _log.Append(string.Format(Resources.ERROR_RATE_DATES, dateFrom.Tag, dateFrom.Value.ToString("d"), dateTo.Tag, dateTo.Value.ToString("d")), EventLogEntryType.Error);
                    return;
                }

                // True when no row has Enabled set.
                if (NothingToDownload())
                {
                    _log.Append(Resources.WARNING_NO_RATES_DEFINED_OR_ENABLED, EventLogEntryType.Warning);
                    return;
                }
                // Login reports its own failure through the log, so returning here adds nothing.
                if (!_accpac.Login(_log))
                {
                    return;
                }

                // Logged after a successful sign-on so the settings echo appears only for runs
                // that reach the download.
                LogHeader();
                views.Open(_accpac);
                // Sets the process-wide protocol for ServicePointManager connections to TLS 1.2
                // before any provider request is made.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // Each case calls the method for one provider; every method handles its own start,
                // success and failure log lines.
                switch (_settings.Provider)
                {
                    case Settings.RateProviders.BankOfCanada:
                        DownloadRatesFromBankOfCanada(views);
                        break;
                    case Settings.RateProviders.USFed:
                        DownloadRatesFromUSFed(views);
                        break;
                    case Settings.RateProviders.CurrencyLayer:
                        DownloadRatesFromCurrencyLayer(views);
                        break;
                    case Settings.RateProviders.BankOfAustralia:
                        DownloadRatesFromBankOfAustralia(views);
                        break;
                    case Settings.RateProviders.MonetaryAuthorityOfSingapore:
                        DownloadRatesFromMonetaryAuthorityOfSingapore(views);
                        break;
                    case Settings.RateProviders.APILayer:
                        DownloadRatesFromAPILayer(views);
                        break;
                    case Settings.RateProviders.BankAlMaghrib:
                        DownloadRatesFromBankAlMaghrib(views);
                        break;
                    // A provider with no case ends the run with an error; the finally block still
                    // runs.
                    default:
                        _log.Append(string.Format(Resources.ERROR_PROVIDER_NOT_SUPPORTED, _settings.Provider), EventLogEntryType.Error);
                        return;
                }
                // Average rates are inserted after all provider tables have been written, and
                // skipped after a cancel.
                if (!_log.CancelButtonPressed)
                {
                    var rateTable = new AccpacRateTable();
                    rateTable.InsertAverageRates(_settings, _log, views);
                }
            }
            catch (Exception ex)
            {
                // The session is passed so the log can include errors reported by the Accpac
                // session along with the exception.
                _log.Append(_accpac.Session, "DownloadRates", ex);
            }
            finally
            {
                // The finally steps run on early returns as well as after exceptions.
                views.Close();
                _accpac.Logoff();
                timer.Stop();
                _log.Append(string.Empty);
                // A cancelled run gets only the cancel line; otherwise the summary reports failed,
                // warnings or succeeded.
                if (_log.CancelButtonPressed)
                {
                    _log.Append(string.Format(Resources.MSG_CANCELED_BY_USER, Application.ProductName));
                }
                else
                {
                    string sSubject;
                    // Errors take precedence over warnings, so a run with both is reported as
                    // failed.
                    if (_log.Errors)
                    {
                        sSubject = Resources.MSG_FAILED;
                    }
                    else if (_log.Warnings)
                    {
                        sSubject = Resources.MSG_WARNINGS;
                    }
                    else
                    {
                        sSubject = Resources.MSG_SUCCEEDED;
                    }
                    sSubject = string.Format(sSubject, Application.ProductName);
                    _log.Append(string.Format(Resources.LOG_BANNER, sSubject, Environment.MachineName) + " " +
                                string.Format(Resources.MSG_TOTAL_TIME, Helper.ElapsedTime(timer)));
                }
                // Notification is tried even after a cancel. A blank server or a placeholder
                // recipient is logged as a warning and no mail is sent.
                if (_settings.Email.Notification)
                {
                    if (!string.IsNullOrWhiteSpace(_settings.Email.ServerName))
                    {
                        if (!EmailToYourCompanyDotCom(_settings.Email.To))
                        {
                            // Counts failed sends for the backoff decision.
                            int iTries = 0;
                            bool bStarttls;
                            // Retries until Send succeeds or BinaryExponentialBackoff(iTries)
                            // returns false, in which case the failure is logged and the loop
                            // ends. The subject is rebuilt from the current exit code on each
                            // attempt, and the StartTLS flag is not used here.
                            while (!_settings.Email.Send(_log, false, out bStarttls, Subject(_log.ExitCode)))
                            {
                                iTries++;
                                if (!_log.BinaryExponentialBackoff(iTries))
                                {
                                    _log.Append(string.Format(Resources.ERROR_EMAIL_FAILED, _settings.Email.To), EventLogEntryType.Error);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // this is the default email so fail gracefully, but log
                            _log.Append(_settings.Email.To + " is not a valid email address.", EventLogEntryType.Warning);
                        }
                    }
                    else
                    {
                        _log.Append(string.Format(Resources.ERROR_CANNOT_BE_BLANK, Resources.MAIL_SERVER_LABEL), EventLogEntryType.Warning);
                    }

                }
                // Marks the run as finished; btnCancel_Click and the next run depend on _log being
                // null between runs.
                _log = null;
            }
        }

        /// <summary>
        /// Puts the form into run mode: every top-level control is disabled, Download and Close are
        /// hidden, and Cancel takes the Download button's place and is the one control enabled.
        /// Exceptions from any single control are ignored so the rest are still disabled.
        /// </summary>
        private void DisableControls()
        {
            // Only direct children of the form; the tab pages and their contents are disabled
            // through tabConfig.
            foreach (Control control in Controls)
            {
                try
                {
                    control.Enabled = false;
                }
                catch (Exception)
                {
                }
            }
            // Re-enabled after the loop, which disabled it along with everything else.
            txtLog.Enabled = true;
            btnProcess.Visible = false;
            btnClose.Visible = false;
            // Cancel shares the Download button's slot, so the bottom row keeps its layout while a
            // run is in progress.
            btnCancel.Location = btnProcess.Location;
            btnCancel.Enabled = true;
            btnCancel.Visible = true;
            // Lets the form repaint before the long-running download, which runs on this same
            // thread.
            Application.DoEvents();
        }


        /// <summary>
        /// Reverses DisableControls: every top-level control is enabled again, Cancel is hidden and
        /// disabled, and Download and Close return.
        /// </summary>
        private void EnableControls()
        {
            foreach (Control control in Controls)
            {
                try
                {
                    control.Enabled = true;
                }
                catch (Exception)
                {
                }
            }
            btnCancel.Visible = false;
            btnCancel.Enabled = false;
            btnProcess.Visible = true;
            btnClose.Visible = true;
            Application.DoEvents();
        }

        /// <summary>
        /// The confirmation defaults to No. The settings file path is saved, the log is cleared and
        /// shown, the controls are copied into _settings, and the download runs; the finally block
        /// restores the controls even if the run throws.
        /// </summary>
        private void btnProcess_Click(object sender, EventArgs e)
        {
            // Button2 (No) is the default, so pressing Enter does not start a run.
            if (MessageBox.Show(Resources.MSG_PROCEED, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return;
            }
            try
            {
                DisableControls();
                // Remembers the file so the next start opens it.
                Properties.Settings.Default.LAST_XML_FILE = txtSettingsFile.Text; // should be the same but you never know
                Properties.Settings.Default.Save();

                txtLog.Clear();
                // Switches to the Log tab and repaints before the run so progress lines are
                // visible.
                tabConfig.SelectTab(tabLog);
                tabConfig.Refresh();
                
                Application.DoEvents();
                // Must come before DownloadRates, which reads only _settings.
                UnloadForm();

                DownloadRates();
            }
            catch (Exception ex)
            {
                Logging.DisplayException("btnProcess_Click", ex);
            }
            finally
            {
                // Runs on success, exception or cancel, so the form never stays locked.
                EnableControls();
            }
        }

        /// <summary>
        /// Tests a sign-on with the values currently typed, not the saved settings, and writes to
        /// the log box only. On success it fills the company name from the session when that box is
        /// empty and shows a message; on failure it points the user to the Log tab.
        /// </summary>
        private void btnSignOnTest_Click(object sender, EventArgs e)
        {
            // No LogFilePath is set, so this log is used only for the on-screen messages.
            var log = new Logging()
            {
                TextBox = txtLog,
            };

            // Separate from the _accpac field, so a test does not disturb a run's connection
            // object.
            var accpac = new AccpacLink()
            {
                CompanyId = txtAccpacCompany.Text,
                UserId = txtAccpacUser.Text,
                Password = txtAccpacPassword.Text,
            };
            try
            {
                log.Screen(string.Format(Resources.MSG_STARTED, btnSignOnTest.Text));
                if (accpac.Login(log, true))
                {
                    var sSuccess = string.Format(Resources.MSG_SUCCEEDED, btnSignOnTest.Text);
                    // A name typed by the user is never overwritten.
                    if (string.IsNullOrEmpty(txtAccpacCompanyName.Text))
                    {
                        txtAccpacCompanyName.Text = accpac.Session.CompanyName;
                    }
                    log.Screen(sSuccess);
                    Logging.DisplayMessage(sSuccess);
                }
                else
                {
                    var sFail = string.Format(Resources.MSG_FAILED, btnSignOnTest.Text);
                    log.Screen(sFail);
                    Logging.DisplayError(sFail + " " + Resources.MSG_SEE_LOG_TAB);
                }
            }
            catch (Exception ex)
            {
                log.Screen(accpac.Session, null, ex);
            }
            finally
            {
                // Signs off on every path, including after an exception.
                accpac.Logoff();
                Enabled = true;
                Cursor = Cursors.Default;
            }
        }

        // Allow numeric data entry in a TextBox
        private static void NumericKeyPress(object sender, KeyPressEventArgs e)
        {
            // Keystroke filter for the adjustment cell: control keys such as Backspace, digits,
            // the minus sign and the decimal point pass; anything else is swallowed. It does not
            // check where or how often these appear, so "1-.2" can be typed;
            // dgCurrencyRates_CellValidating rejects text that does not parse.
            if (char.IsControl(e.KeyChar)) return;
            if (char.IsDigit(e.KeyChar)) return;
            if (e.KeyChar == '-') return;
            if (e.KeyChar == '.') return;
            e.Handled = true;
        }

        // Allow numeric data entry in a TextBox
        private static void NumericNonNegativeKeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter without the minus sign, for the spread cell, which cannot be negative.
            if (char.IsControl(e.KeyChar)) return;
            if (char.IsDigit(e.KeyChar)) return;
            if (e.KeyChar == '.') return;
            e.Handled = true;
        }

        /// <summary>
        /// The grid reuses one editing TextBox across text columns, so handlers added for one
        /// column would still fire in another. Each case first removes the handler it does not want
        /// and then adds the one it needs; removing a handler that is not attached has no effect.
        /// The Rate combo column and the Enabled check column match no case.
        /// </summary>
        private void dgCurrencyRates_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            switch (dgCurrencyRates.CurrentCell.ColumnIndex)
            {
                case ColumnFunctionalCurrency:
                case ColumnSourceCurrency:
                    var txtCurrencyCode = e.Control as TextBox;
                    txtCurrencyCode.CharacterCasing = CharacterCasing.Upper;
                    txtCurrencyCode.MaxLength = 3;
                    // Currency codes are three letters, uppercased as typed, with no numeric
                    // filter.
                    txtCurrencyCode.KeyPress -= NumericKeyPress;
                    txtCurrencyCode.KeyPress -= NumericNonNegativeKeyPress;
                    break;
                case ColumnRateType:
                case ColumnAverageRateType:
                    var txtRateType = e.Control as TextBox;
                    txtRateType.CharacterCasing = CharacterCasing.Upper;
                    txtRateType.MaxLength = 2;
                    txtRateType.KeyPress -= NumericNonNegativeKeyPress;
                    txtRateType.KeyPress -= NumericKeyPress;
                    break;
                // Signed decimal entry; the other filter is removed first so only one of the two
                // is attached.
                case ColumnAdjustment:
                    var txtAdjustment = e.Control as TextBox;
                    txtAdjustment.KeyPress -= NumericNonNegativeKeyPress;
                    txtAdjustment.KeyPress += NumericKeyPress;
                    break;
                // Non-negative decimal entry.
                case ColumnSpread:
                    var txtRate = e.Control as TextBox;
                    txtRate.KeyPress -= NumericKeyPress;
                    txtRate.KeyPress += NumericNonNegativeKeyPress;
                    break;
            }
        }
        /// <summary>
        /// Cells with no value display the defaults of a new CurrencyRate. Only the displayed value
        /// changes, but UnloadForm reads FormattedValue, so these defaults are what get saved for
        /// empty cells.
        /// </summary>
        private void dgCurrencyRates_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            switch (e.ColumnIndex)
            {
                case ColumnRate:
                    if (e.Value == null)
                    {
                        // A new CurrencyRate is the single source of defaults for each empty
                        // column.
                        var r = new CurrencyRate();
                        e.Value = Enum.GetName(typeof(CurrencyRate.UseRate), r.Userate);
                    }
                    break;

                case ColumnRateType:
                    if (e.Value == null || string.IsNullOrEmpty(e.Value.ToString()))
                    {
                        var r = new CurrencyRate();
                        e.Value = r.Ratetype;
                    }
                    break;

                case ColumnAverageRateType:
                    if (e.Value == null || string.IsNullOrEmpty(e.Value.ToString()))
                    {
                        var r = new CurrencyRate();
                        e.Value = r.AverageRatetype;
                    }
                    break;

                case ColumnEnabled:
                    if (e.Value == null)
                    {
                        var r = new CurrencyRate();
                        e.Value = r.Enabled;
                    }
                    break;

                case ColumnAdjustment:
                    if (e.Value == null || string.IsNullOrEmpty(e.Value.ToString()))
                    {
                        var r = new CurrencyRate();
                        e.Value = r.Adjustment;
                    }
                    break;

                case ColumnSpread:
                    if (e.Value == null || string.IsNullOrEmpty(e.Value.ToString()))
                    {
                        var r = new CurrencyRate();
                        e.Value = r.Spread;
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs after Load. It checks the Accpac installation again and loads the currency code
        /// list if the scheduled path has not already done so; a missing or empty list closes the
        /// form, because cell validation depends on it.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            if (AccpacConfig.GetInstance().IsInstalled == false)
            {
                Logging.DisplayError(string.Format(Resources.MSG_ACCPAC_NOT_INSTALLED, Application.ProductName));
                Close();
                return;
            }

            // Loaded once; the scheduled path fills it in Form1_Load.
            if (_currencyList == null)
            {
                _currencyList = Helper.LoadCurrencyList();
                if (_currencyList == null || _currencyList.CurrencyCodes.Count < 1)
                {
                    Logging.DisplayError(Resources.MSG_NO_CURRENCYCODES);
                    Close();
                    return;
                }
            }
        }

        /// <summary>
        /// Rejecting a cell sets e.Cancel, which keeps the user in the cell until the value is
        /// valid. The placeholder new row is never checked.
        /// </summary>
        private void dgCurrencyRates_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Skipping the new row lets the user leave the grid without filling in an empty
            // template row.
            if (dgCurrencyRates.Rows[e.RowIndex].IsNewRow)
            {
                return;
            }

            switch (e.ColumnIndex)
            {
                case ColumnFunctionalCurrency:
                case ColumnSourceCurrency:

                    // (F)unctional and (S)ource Currency must be in our currency table
                    string currencyCode = e.FormattedValue.ToString();
                    // Both currency codes are required, and each must exist in the loaded currency
                    // list.
                    if (string.IsNullOrEmpty(currencyCode))
                    {
                        Logging.DisplayError(string.Format(Resources.ERROR_CANNOT_BE_BLANK, dgCurrencyRates.Columns[e.ColumnIndex].HeaderText));
                        e.Cancel = true;
                    }
                    else
                    {
                        // A null lookup means the code is not in the list.
                        if (_currencyList.GetCurrencyCode(currencyCode) == null)
                        {
                            Logging.DisplayError(string.Format(Resources.ERROR_INVALID_ISO_CURRENCY_CODE, dgCurrencyRates.Columns[e.ColumnIndex].HeaderText, currencyCode));
                            e.Cancel = true;
                        }
                    }
                    break;

                // The rate type is required; the average rate type column has no check.
                case ColumnRateType:
                    string rateType = e.FormattedValue.ToString();
                    if (string.IsNullOrEmpty(rateType))
                    {
                        Logging.DisplayError(string.Format(Resources.ERROR_CANNOT_BE_BLANK, dgCurrencyRates.Columns[e.ColumnIndex].HeaderText));
                        e.Cancel = true;
                    }
                    break;

                // Accepts any text decimal.TryParse can read in the current culture; a failure
                // falls through to the error below.
                case ColumnAdjustment:
                    try
                    {
                        decimal d;
                        if (decimal.TryParse(e.FormattedValue.ToString(), out d))
                        {
                            break;
                        }
                    }
                    catch
                    {
                    }
                    Logging.DisplayError(string.Format(Resources.ERROR_INVALID_VALUE, dgCurrencyRates.Columns[ColumnAdjustment].HeaderText));
                    e.Cancel = true;
                    break;

                // The spread must parse and must not carry more decimals than
                // AccpacRate.SpreadPrecision allows. Example: if the precision were 7, 0.12345678
                // would round to 0.1234568, which differs from the input, so it is rejected;
                // 0.1234567 passes.
                case ColumnSpread:
                    try
                    {
                        decimal r;
                        if (decimal.TryParse(e.FormattedValue.ToString(), out r))
                        {
                            // A value changed by rounding has too many decimals.
                            if (Math.Round(r, AccpacRate.SpreadPrecision) != r)
                            {
                                Logging.DisplayError(string.Format(Resources.ERROR_INVALID_SPREAD, dgCurrencyRates.Columns[ColumnSpread].HeaderText, AccpacRate.SpreadPrecision));
                                e.Cancel = true;
                            }
                            break;
                        }
                    }
                    catch
                    {
                    }
                    Logging.DisplayError(string.Format(Resources.ERROR_INVALID_VALUE, dgCurrencyRates.Columns[ColumnSpread].HeaderText));
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// Copies _settings into every control. Provider-specific boxes are filled per provider,
        /// and layout and date visibility are recomputed. Setting combo indexes here raises their
        /// change handlers, so the order of the steps matters.
        /// </summary>
        private void LoadForm()
        {
            txtTaskName.Text = _settings.JobName;
            // A provider listed as no longer supported is switched to BankOfCanada in interactive
            // use after showing a message; a scheduled run shows the message and exits with the
            // Fail code.
            if (Settings.RateProvidersNoLongerSupported.ContainsKey(_settings.Provider))
            {
                var sMsg = Settings.RateProvidersNoLongerSupported[_settings.Provider] + " is no longer supported.";
                if (Interactive)
                {
                    _settings.Provider = Settings.RateProviders.BankOfCanada;
                    sMsg += " " + RateProviderDescription + " will be used instead.";
                }
                Logging.DisplayError(sMsg);
                // A scheduled run cannot continue with an unsupported provider.
                if (!Interactive)
                {
                    Environment.Exit((int)Logging.ExitCodes.Fail);
                }
            }
            // Changing SelectedIndex raises cboProvider_SelectedIndexChanged, which copies
            // RateProvider back into _settings.Provider and lays out the form; the explicit
            // RateProviderChanged call below covers the case where the index did not change.
            cboProvider.SelectedIndex = RateProviderSelectedIndex;
            txtAccpacCompanyName.Text = _settings.Accpac.CompanyName;
            txtAccpacCompany.Text = _settings.Accpac.CompanyId;
            txtAccpacUser.Text = _settings.Accpac.Userid;
            txtAccpacPassword.Text = _settings.Accpac.ClearPassword;

            // Rows are rebuilt in the settings order; empty values are then shown with defaults by
            // dgCurrencyRates_CellFormatting.
            dgCurrencyRates.Rows.Clear();
            var rowIndex = 0;
            foreach (var r in _settings.CurrencyRates)
            {
                dgCurrencyRates.Rows.Insert(rowIndex, 1);
                var row = dgCurrencyRates.Rows[rowIndex];
                row.Cells[ColumnFunctionalCurrency].Value = r.Functional;
                row.Cells[ColumnSourceCurrency].Value = r.Source;
                row.Cells[ColumnRateType].Value = r.Ratetype;
                row.Cells[ColumnAverageRateType].Value = r.AverageRatetype;
                row.Cells[ColumnRate].Value = Enum.GetName(typeof(CurrencyRate.UseRate), r.Userate);
                row.Cells[ColumnAdjustment].Value = r.Adjustment;
                row.Cells[ColumnSpread].Value = r.Spread;
                row.Cells[ColumnEnabled].Value = r.Enabled;
                rowIndex++;
            }

            // DateMatch and RateOperator are stored 1-based while combo indexes are 0-based.
            // Example: DateMatch 2 selects index 1, "Later"; RateOperator 1 selects index 0,
            // "Multiply".
            cboDateMatch.SelectedIndex = _settings.DateMatch - 1;
            cboRateOperator.SelectedIndex = _settings.RateOperator - 1;
            chkPropagateRates.Checked = _settings.Propagate;
            txtDelay.Text = _settings.Delay.ToString(CultureInfo.InvariantCulture);
            txtMaxDelay.Text = _settings.MaximumDelay.ToString(CultureInfo.InvariantCulture);

            // Shows or hides the provider-specific controls and tabs before their values are
            // filled in.
            RateProviderChanged();

            // Canada, USFed, Australia and Singapore share txtCBUrl; CurrencyLayer, APILayer and
            // BankAlMaghrib share the URL and key boxes on tabCurrencyLayer. Only the active
            // provider's values are shown.
            switch (_settings.Provider)
            {
                case Settings.RateProviders.BankOfCanada:
                    txtCBUrl.Text = _settings.BankOfCanada.Url;
                    break;

                case Settings.RateProviders.USFed:
                    txtCBUrl.Text = _settings.USFed.Url;
                    break;
                    
                case Settings.RateProviders.CurrencyLayer:
                    // Setting cboRates raises cboRates_SelectedIndexChanged, which replaces the
                    // URL with the default for the rate type, so the stored URL must be assigned
                    // after this line, as it is.
                    cboRates.SelectedIndex = (int)_settings.CurrencyLayer.Rates;
                    txtCurrencyLayerAPIAccessKey.Text = _settings.CurrencyLayer.APIAccessKey;
                    txtCurrencyLayerURL.Text = _settings.CurrencyLayer.Url;
                    break;

                case Settings.RateProviders.BankOfAustralia:
                    txtCBUrl.Text = _settings.BankOfAustralia.Url;
                    break;

                case Settings.RateProviders.MonetaryAuthorityOfSingapore:
                    txtCBUrl.Text = _settings.MonetaryAuthorityOfSingapore.Url;
                    break;

                case Settings.RateProviders.APILayer:
                    cboRates.SelectedIndex = (int)_settings.APILayer.Rates;
                    txtCurrencyLayerAPIAccessKey.Text = _settings.APILayer.APIAccessKey;
                    txtCurrencyLayerURL.Text = _settings.APILayer.Url;
                    break;

                case Settings.RateProviders.BankAlMaghrib:
                    txtCurrencyLayerAPIAccessKey.Text = _settings.BankAlMaghrib.APIAccessKey;
                    txtCurrencyLayerURL.Text = _settings.BankAlMaghrib.Url;
                    break;
            }

            // Date pickers are shown only for historical rates from the two providers that use
            // them.
            RatesChanged();

            // Mapping rows are rebuilt in the settings order.
            dgCurrencyCodeMap.Rows.Clear();
            rowIndex = 0;
            foreach (var m in _settings.CurrencyCodeMappings)
            {
                dgCurrencyCodeMap.Rows.Insert(rowIndex, 1);
                var row = dgCurrencyCodeMap.Rows[rowIndex];
                row.Cells[ColumnISOCurrencyCode].Value = m.FromCurrencyCode;
                row.Cells[ColumnAccpacCurrencyCode].Value = m.ToCurrencyCode;
                rowIndex++;
            }

            chkSendMailTo.Checked = _settings.Email.Notification;

            txtSmtpServer.Text = _settings.Email.ServerName;
            txtSmtpPort.Text = _settings.Email.ServerPort.ToString(CultureInfo.InvariantCulture);
            chkEnableSSL.Checked = _settings.Email.EnableSsl;

            txtSMTPAccountName.Text = _settings.Email.Account;
            txtSMTPPassword.Text = _settings.Email.ClearPassword;

            txtMailFrom.Text = _settings.Email.From;
            txtMailTo.Text = _settings.Email.To;
            txtMailSubject.Text = _settings.Email.Subject;

            // Enables the email group box to match the check box just loaded.
            chkSendMailTo_CheckedChanged();
        }

        /// <summary>
        /// Copies the controls back into _settings; callers run this before saving, downloading or
        /// closing. Cells are read through FormattedValue, so the defaults shown for empty cells
        /// are stored. A Rate cell whose text is not a UseRate name, or an adjustment or spread
        /// that is not an invariant-culture decimal, makes this throw.
        /// </summary>
        private void UnloadForm()
        {
            _settings.JobName = txtTaskName.Text;
            _settings.Provider = RateProvider;
            _settings.Accpac.CompanyName = txtAccpacCompanyName.Text;
            _settings.Accpac.CompanyId = txtAccpacCompany.Text;
            _settings.Accpac.Userid = txtAccpacUser.Text;
            _settings.Accpac.ClearPassword = txtAccpacPassword.Text;

            // A new list replaces the old one, so deleted grid rows disappear from the settings.
            var currencyRates = new List<CurrencyRate>();
            foreach (DataGridViewRow row in dgCurrencyRates.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                // Cast to a combo cell because the Rate column is a DataGridViewComboBoxColumn.
                var cell = (DataGridViewComboBoxCell)row.Cells[ColumnRate];
                // Changed is cleared on each rate built from the grid.
                var r = new CurrencyRate
                {
                    Functional = row.Cells[ColumnFunctionalCurrency].FormattedValue.ToString(),
                    Source = row.Cells[ColumnSourceCurrency].FormattedValue.ToString(),
                    Ratetype = row.Cells[ColumnRateType].FormattedValue.ToString(),
                    AverageRatetype = row.Cells[ColumnAverageRateType].FormattedValue.ToString(),
                    Userate = (CurrencyRate.UseRate)Enum.Parse(typeof(CurrencyRate.UseRate), cell.FormattedValue.ToString()),
                    Adjustment = Convert.ToDecimal(row.Cells[ColumnAdjustment].FormattedValue.ToString(), CultureInfo.InvariantCulture),
                    Spread = Convert.ToDecimal(row.Cells[ColumnSpread].FormattedValue.ToString(), CultureInfo.InvariantCulture),
                    Enabled = Convert.ToBoolean(row.Cells[ColumnEnabled].FormattedValue.ToString(), CultureInfo.InvariantCulture),
                    Changed = false,
                };
                currencyRates.Add(r);
            }
            _settings.CurrencyRates = currencyRates;
            // Inverse of LoadForm's minus one. With no selection, -1 becomes 0.
            _settings.DateMatch = cboDateMatch.SelectedIndex + 1;
            _settings.RateOperator = cboRateOperator.SelectedIndex + 1;
            _settings.Propagate = chkPropagateRates.Checked;
            // A box left blank or not holding a whole number keeps the value loaded; so does the
            // port below.
            _settings.Delay = int.TryParse(txtDelay.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var delay) ? delay : _settings.Delay;
            _settings.MaximumDelay = int.TryParse(txtMaxDelay.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var maximumDelay) ? maximumDelay : _settings.MaximumDelay;

            // Only the active provider's block is written; the other blocks keep the values that
            // were loaded.
            switch (_settings.Provider)
            {
                case Settings.RateProviders.BankOfCanada:
                    _settings.BankOfCanada.Url = txtCBUrl.Text;
                    break;

                case Settings.RateProviders.USFed:
                    _settings.USFed.Url = txtCBUrl.Text;
                    break;

                case Settings.RateProviders.CurrencyLayer:
                    _settings.CurrencyLayer.Rates = (Settings.RateTypes)cboRates.SelectedIndex;
                    _settings.CurrencyLayer.Url = txtCurrencyLayerURL.Text;
                    _settings.CurrencyLayer.APIAccessKey = txtCurrencyLayerAPIAccessKey.Text;
                    break;

                case Settings.RateProviders.BankOfAustralia:
                    _settings.BankOfAustralia.Url = txtCBUrl.Text;
                    break;

                case Settings.RateProviders.MonetaryAuthorityOfSingapore:
                    _settings.MonetaryAuthorityOfSingapore.Url = txtCBUrl.Text;
                    break;

                case Settings.RateProviders.APILayer:
                    _settings.APILayer.Rates = (Settings.RateTypes)cboRates.SelectedIndex;   // v1.7.2.1
                    _settings.APILayer.Url = txtCurrencyLayerURL.Text;
                    _settings.APILayer.APIAccessKey = txtCurrencyLayerAPIAccessKey.Text;
                    break;

                case Settings.RateProviders.BankAlMaghrib:
                    _settings.BankAlMaghrib.Url = txtCurrencyLayerURL.Text;
                    _settings.BankAlMaghrib.APIAccessKey = txtCurrencyLayerAPIAccessKey.Text;
                    break;
            }

            _settings.Email.Notification = chkSendMailTo.Checked;
            _settings.Email.ServerName = txtSmtpServer.Text;
            // The same rule as the delays: a blank or non-numeric port keeps the loaded value.
            _settings.Email.ServerPort = int.TryParse(txtSmtpPort.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var serverPort) ? serverPort : _settings.Email.ServerPort;
            _settings.Email.EnableSsl = chkEnableSSL.Checked;
            _settings.Email.Account = txtSMTPAccountName.Text;
            _settings.Email.ClearPassword = txtSMTPPassword.Text;
            _settings.Email.From = txtMailFrom.Text;
            _settings.Email.To = txtMailTo.Text;
            _settings.Email.Subject = txtMailSubject.Text;

            // Blank values are already rejected by dgCurrencyCodeMap_CellValidating while editing.
            var currencyCodeMappings = new List<CurrencyCodeMapping>();
            foreach (DataGridViewRow row in dgCurrencyCodeMap.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                var r = new CurrencyCodeMapping
                {
                    FromCurrencyCode = row.Cells[ColumnISOCurrencyCode].FormattedValue.ToString(),
                    ToCurrencyCode = row.Cells[ColumnAccpacCurrencyCode].FormattedValue.ToString(),
                };
                currencyCodeMappings.Add(r);
            }
            _settings.CurrencyCodeMappings = currencyCodeMappings;
        }

        /// <summary>
        /// Serialises the whole Settings object to the path in txtSettingsFile. Changed is cleared
        /// and the path remembered only after Serialize returns; any exception is shown to the user
        /// and not rethrown.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                // StreamWriter creates or overwrites the file at this path.
                using (var writer = new StreamWriter(txtSettingsFile.Text))
                {
                    var s = new XmlSerializer(_settings.GetType());
                    s.Serialize(writer, _settings);
                    // Cleared so Form1_FormClosing does not ask to save again.
                    _settings.Changed = false;
                    Properties.Settings.Default.LAST_XML_FILE = txtSettingsFile.Text;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                Logging.DisplayError(string.Format(Resources.ERROR_SAVE_SETTINGS, Application.ProductName, txtSettingsFile.Text, ex.Message));
            }
        }

        /// <summary>
        /// The controls are copied into _settings before the dialog opens, so the saved file
        /// matches the screen; cancelling the dialog writes nothing, but _settings keeps the copied
        /// values.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // UnloadForm must come first; SaveSettings serialises _settings as it stands.
            UnloadForm();
            SaveFileDialog1.FileName = txtSettingsFile.Text;
            SaveFileDialog1.Filter = Resources.XML_FILE_FILTER;
            SaveFileDialog1.DefaultExt = "xml";
            // The chosen path replaces the one shown before saving, so SaveSettings writes there.
            if (SaveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                txtSettingsFile.Text = SaveFileDialog1.FileName;
                SaveSettings();
            }

        }

        /// <summary>
        /// Opens another settings file and repaints the form from it. The current _settings object
        /// is replaced without a prompt, so edits not yet saved are lost.
        /// </summary>
        private void btnSettingsFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog1.FileName = txtSettingsFile.Text;
            OpenFileDialog1.Filter = Resources.XML_FILE_FILTER;
            OpenFileDialog1.DefaultExt = "xml";
            // Only existing files can be chosen, so ReadSettings finds the file.
            OpenFileDialog1.CheckFileExists = true;
            if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
            {
                txtSettingsFile.Text = OpenFileDialog1.FileName;
                // Must come before LoadForm, which reads _settings.
                _settings = ReadSettings();
                LoadForm();
            }
        }

        /// <summary>
        /// Returns a default Settings object when the file does not exist, or when it cannot be
        /// read, after showing an error. It never returns null, so interactive callers need no null
        /// check.
        /// </summary>
        private Settings ReadSettings()
        {
            var settings = new Settings();
            // A missing file is not an error here; the defaults stand in until the user saves.
            if (File.Exists(txtSettingsFile.Text))
            {
                using (var reader = new StreamReader(txtSettingsFile.Text))
                {
                    try
                    {
                        var s = new XmlSerializer(settings.GetType());
                        // A null result from Deserialize also falls back to the defaults.
                        settings = (Settings)s.Deserialize(reader) ?? new Settings();
                    }
                    catch (Exception)
                    {
                        Logging.DisplayError(string.Format(Resources.ERROR_READ_SETTINGS, txtSettingsFile.Text, lblSettingsFile.Text));
                    }
                }
                // Freshly read settings count as unchanged.
                settings.Changed = false;
            }
            return settings;
        }

        /// <summary>
        /// Scheduled-run counterpart of ReadSettings. There is no user to see a dialog, so failures
        /// go to the event log and null is returned; the constructor then exits with the Fail code.
        /// </summary>
        private Settings ReadStartupSettings()
        {
            var commandLine = Environment.GetCommandLineArgs();
            // Shown in the form and used in the messages below.
            txtSettingsFile.Text = commandLine[1];
            if (File.Exists(commandLine[1]))
            {
                using (var reader = new StreamReader(commandLine[1]))
                {
                    try
                    {
                        var s = new XmlSerializer(typeof(Settings));
                        var settings = (Settings)s.Deserialize(reader);
                        // A null result is logged but still returned, and the caller treats it as
                        // failure.
                        if (settings == null)
                        {
                            Logging.WriteToEventLog(string.Format(Resources.ERROR_READ_SETTINGS, txtSettingsFile.Text, lblSettingsFile.Text), EventLogEntryType.Error);
                        }
                        return settings;
                    }
                    catch (Exception)
                    {
                        Logging.WriteToEventLog(string.Format(Resources.ERROR_READ_SETTINGS, txtSettingsFile.Text, lblSettingsFile.Text), EventLogEntryType.Error);
                    }
                }
            }
            else
            {
                Logging.WriteToEventLog(string.Format(Resources.ERROR_READ_SETTINGS, txtSettingsFile.Text, lblSettingsFile.Text), EventLogEntryType.Error);
            }
            // Reached after a read exception or a missing file.
            return null;
        }

        /// <summary>
        /// File under the common application-data folder for this company and product, so every
        /// user of the machine shares one license file.
        /// </summary>
        private static string LicenseFilePath
        {
            get
            {
                var appData = new CommonApplicationData(Application.CompanyName, Application.ProductName);
                return Helper.AppendPath(appData.ApplicationFolderPath, Properties.Settings.Default.LICENSE_FILE);
            }
        }

        /// <summary>
        /// Returns an empty LicenseData when there is no file or it cannot be read; the Activated
        /// check that follows then fails, which leads to the license dialog or, in a scheduled run,
        /// an exit.
        /// </summary>
        private License.LicenseData ReadLicense()
        {
            var licenseData = new License.LicenseData();
            if (File.Exists(LicenseFilePath))
            {
                // WARNING: can remove Licensee once all clients convert
                // v1.7.7 is last release to use Licensee field
                var item = new LicenseFile();
                using (var reader = new StreamReader(LicenseFilePath))
                {
                    try
                    {
                        var s = new XmlSerializer(item.GetType());
                        item = (LicenseFile)s.Deserialize(reader);
                        // Both Licensee and the key are copied so licenses written in the older
                        // format still load.
                        if (item != null)
                        {
                            licenseData.Licensee = item.Licensee;       // Point of compatibility ehile LicenseStored transitions to LicenseHash
                            licenseData.LicenseKey = item.LicenseKey;
                        }
                    }


                    catch (Exception)
                    {
                        // Replaces anything partly filled before the exception.
                        licenseData = new License.LicenseData(); // clear our any partial licenses loaded before exception occured.
                    }
                }
            }
            return licenseData;
        }

        /// <summary>
        /// Writes the current key to the license file. Licensee is written only when the license
        /// was activated the older way and left null otherwise. Returns false after showing an
        /// error if writing fails, and the startup callers exit on false.
        /// </summary>
        private bool SaveLicense()
        {
            try
            {
                using (var writer = new StreamWriter(LicenseFilePath))
                {
                    var item = new LicenseFile();
                    var s = new XmlSerializer(item.GetType());

                    // WARNING: for conversion support only
                    // this save can be removed safely as soon as v1.7.7 clients
                    // are converted
                    item.Licensee = _licenseData.ActiveOldMethod ? _licenseData.Licensee : null;

                    item.LicenseKey = _licenseData.LicenseKey;
                    s.Serialize(writer, item);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logging.DisplayError(string.Format(Resources.ERROR_SAVE_LICENSE, Application.ProductName, ex.Message));
            }
            return false;
        }

        /// <summary>
        /// Puts the window back where it was last closed. Saved values that would place it outside
        /// the primary screen's working area are corrected: the position falls back to (0,0), and a
        /// size that does not fit is ignored. Any exception leaves the designer size and position.
        /// </summary>
        private void RestoreFormState()
        {
            try
            {
                var location = Properties.Settings.Default.Location;
                var size = Properties.Settings.Default.Size;
                var state = Properties.Settings.Default.WindowState;

                // Check for first time running (no stored values)
                if (size.Width == 0 || size.Height == 0 || string.IsNullOrWhiteSpace(state))
                {
                    return;
                }

                // Any stored text other than "Maximized" restores a normal window.
                var fwState = state.Equals("Maximized") ? FormWindowState.Maximized : FormWindowState.Normal;
                switch (fwState)
                {
                    case FormWindowState.Normal:
                        // The window must lie wholly inside the working area. Example: a 1920x1040
                        // area with a saved location of (1500,100) and a width of 749 gives
                        // 1500+749 = 2249 > 1920, so the location falls back to (0,0) while the
                        // size is kept.
                        var bLocationOk = !(location.X < 0
                                || location.Y < 0
                                || location.X + size.Width > Screen.PrimaryScreen.WorkingArea.Width
                                || location.Y + size.Height > Screen.PrimaryScreen.WorkingArea.Height);
                        // A size is usable only if it is positive and fits the working area in
                        // both directions.
                        var bSizeOk = !((size.Height > Screen.PrimaryScreen.WorkingArea.Height || size.Height <= 0) ||
                                        (size.Width > Screen.PrimaryScreen.WorkingArea.Width || size.Width <= 0));
                        WindowState = FormWindowState.Normal;
                        StartPosition = FormStartPosition.Manual;
                        if (bSizeOk)
                        {
                            Size = size;
                        }
                        // A bad location moves the window to the top-left corner.
                        Location = bLocationOk ? location : new Point(0, 0);
                        break;

                    // Location and size are set before maximizing so they become the bounds the
                    // window returns to when restored.
                    case FormWindowState.Maximized:
                        StartPosition = FormStartPosition.Manual;
                        Location = location;
                        Size = size;
                        WindowState = FormWindowState.Maximized;
                        break;
                }
            }
            catch
            {
                // If we fail to restore we will just start it as is without specifying size or location
            }
        }
        /// <summary>
        /// While the window is minimized or maximized, DesktopBounds describes that state, so
        /// RestoreBounds is saved instead. A minimized window is stored as "Normal" with its
        /// restore bounds.
        /// </summary>
        private void SaveFormState()
        {
            // Copy window location to app settings
            var bounds = WindowState != FormWindowState.Normal ? RestoreBounds : DesktopBounds;
            // Only "Maximized" is read back specially by RestoreFormState.
            Properties.Settings.Default.WindowState = WindowState == FormWindowState.Maximized ? "Maximized" : "Normal";
            Properties.Settings.Default.Location = bounds.Location;
            Properties.Settings.Default.Size = bounds.Size;

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Startup checks in order: upgrade user settings, restore the window, then require an
        /// Accpac installation, access to its shared data folder, a client ID and an unlocked
        /// Chilkat library, exiting with the Fail code on any failure. Interactive use continues in
        /// Form1_Activated; a scheduled run checks the license itself, loads the form, downloads
        /// and exits.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // The designer size becomes the minimum, so the window cannot shrink below its layout.
            MinimumSize = Size;

            // Preserve compatibility with upgraded installs
            if (Properties.Settings.Default.UpgradeRequired)
            {
                // Copies user settings from the previous installed version once, then clears the
                // flag.
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpgradeRequired = false;
                Properties.Settings.Default.Save();
            }
            RestoreFormState();

            Text = Application.ProductName;

            // Check for Accpac, if not installed, display message and exit
            var config = AccpacConfig.GetInstance();
            if (config.IsInstalled == false)
            {
                Logging.DisplayError(Resources.MSG_ACCPAC_NOT_INSTALLED);
                Environment.Exit((int)Logging.ExitCodes.Fail);
            }
            // The shared data folder is required for this to continue.
            if (config.CanAccessSharedDataDirectory == false)
            {
                Logging.DisplayError("You do not have access to the Sage 300 shared data folder.");
                Environment.Exit((int)Logging.ExitCodes.Fail);
            }
            if (string.IsNullOrWhiteSpace(config.ClientID))
            {
                Logging.DisplayError("Error reading Sage 300 client license data.");
                Environment.Exit((int)Logging.ExitCodes.Fail);
            }

            // The Chilkat library must be unlocked before any download or mail can use it.
            if (UnlockChilkat() == false)
            {
                // Chilkat error logged
                Environment.Exit((int)Logging.ExitCodes.Fail);
            }

            // Interactive use moves the license checks into Form1_Activated, so they can show
            // dialogs.
            if (Logging.Interactive)
            {
                Form1_Activated(sender, e);
            }
            else
            {
                // Set before the run so a later Activated event does not repeat the checks or
                // reload the form.
                _bDisplayed = true;
                _licenseData = ReadLicense();
                if (!_licenseData.Activated())
                {
                    Logging.DisplayError(string.Format(Resources.ERROR_INVALID_LICENSE_KEY, Application.ProductName));
                    Environment.Exit((int)Logging.ExitCodes.Fail);
                }
                if (_licenseData.Expired())
                {
                    Logging.DisplayError(string.Format(Resources.ERROR_LICENSE_EXPIRED, Application.ProductName));
                    Environment.Exit((int)Logging.ExitCodes.Fail);
                }

                _currencyList = Helper.LoadCurrencyList();
                if (_currencyList == null || _currencyList.CurrencyCodes.Count < 1)
                {
                    Logging.DisplayError(Resources.MSG_NO_CURRENCYCODES);
                    Environment.Exit((int)Logging.ExitCodes.Fail);
                }
                
                // Fills the controls from _settings; LogHeader reads them during the run.
                LoadForm();
                Enabled = false;
                DownloadRates();
                Enabled = true;
                // Ends the process with the Success code once DownloadRates returns.
                Environment.Exit((int)Logging.ExitCodes.Success);
            }
        }

        /// <summary>
        /// Asks whether to renew an expired license. No returns No; Yes opens the license dialog,
        /// and any result other than Cancel counts as Yes. The caller then saves and checks the
        /// expiry again.
        /// </summary>
        private DialogResult ExpiredLicensePrompt()
        {
            var dr = MessageBox.Show(string.Format(Resources.MSG_LICENSE_EXPIRED, Application.ProductName),
                Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.No)
            {
                return dr;
            }

            var license = new License(_licenseData);
            // The dialog is given _licenseData, which it is expected to update before the caller
            // saves.
            return license.ShowDialog(Owner) != DialogResult.Cancel ? DialogResult.Yes : DialogResult.No;
        }

        /// <summary>
        /// Like ExpiredLicensePrompt, but for a license within the grace period. The text depends
        /// on the days left: 0 uses the expires-today message, 1 the one-day message, and any other
        /// number is shown in the message.
        /// </summary>
        private DialogResult ExpiringLicensePrompt(int iDaysToExpire)
        {
            string sMessage;
            switch (iDaysToExpire)
            {
                case 0:
                    sMessage = string.Format(Resources.MSG_LICENSE_EXPIRES_TODAY, Application.ProductName);
                    break;
                case 1:
                    sMessage = string.Format(Resources.MSG_LICENSE_EXPIRES_IN_ONE_DAY, Application.ProductName, iDaysToExpire);
                    break;
                default:
                    sMessage = string.Format(Resources.MSG_LICENSE_ABOUT_TO_EXPIRE, Application.ProductName, iDaysToExpire);
                    break;
            }
            var dr = MessageBox.Show(sMessage, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.No)
            {
                return dr;
            }

            var license = new License(_licenseData);
            return license.ShowDialog(Owner) != DialogResult.Cancel ? DialogResult.Yes : DialogResult.No;
        }

        /// <summary>
        /// Runs its body once, on the first activation. In interactive use it keeps showing the
        /// license dialog until the license is activated and not expired, saving after each change
        /// and exiting with the Fail code on cancel or a failed save. It then fills the form.
        /// </summary>
        private void Form1_Activated(object sender, EventArgs e)
        {
            // Activated fires every time the window gains focus; this flag limits the work to the
            // first time.
            if (_bDisplayed == false)
            {
                _bDisplayed = true;
                _licenseData = ReadLicense();
                if (Logging.Interactive)
                {
                    // Repeats until activated; cancelling the dialog or failing to save ends the
                    // process.
                    while (!_licenseData.Activated())
                    {
                        var license = new License(_licenseData);
                        if (license.ShowDialog(Owner) == DialogResult.Cancel)
                        {
                            Environment.Exit((int)Logging.ExitCodes.Fail);
                        }
                        if (!SaveLicense())
                        {
                            Environment.Exit((int)Logging.ExitCodes.Fail);
                        }
                    }
                    int iDaysToExpire = 0;
                    // An expired license must be renewed before the form can be used; a license
                    // within the grace period only offers renewal.
                    if (_licenseData.Expired())
                    {
                        while (_licenseData.Expired())
                        {
                            if (ExpiredLicensePrompt() != DialogResult.Yes || !SaveLicense())
                            {
                                Environment.Exit((int)Logging.ExitCodes.Fail);
                            }
                        }
                    }
                    else if (_licenseData.Expired(LicenseGracePeriod, ref iDaysToExpire))
                    {
                        // extend term
                        if (ExpiringLicensePrompt(iDaysToExpire) == DialogResult.Yes)
                        {
                            if (!SaveLicense())
                            {
                                Environment.Exit((int)Logging.ExitCodes.Fail);
                            }
                        }
                        // make sure
                        if (_licenseData.Expired())
                        {
                            while (_licenseData.Expired())
                            {
                                if (ExpiredLicensePrompt() != DialogResult.Yes || !SaveLicense())
                                {
                                    Environment.Exit((int)Logging.ExitCodes.Fail);
                                }
                            }
                        }
                    }
                }
                // The interactive startup path reaches LoadForm only here.
                LoadForm();
            }
        }
        private bool EmailToYourCompanyDotCom(string sEmail)
        {
            return sEmail.IndexOf(YourCompanyEmail, 0, StringComparison.CurrentCultureIgnoreCase) != -1;
        }

        /// <summary>
        /// Sends a test message using the values currently on the Email tab, not the saved
        /// settings. A blank server, the placeholder recipient or a port that Convert.ToInt32
        /// cannot read raises an exception, which is logged as a failed test. On failure it offers
        /// the protocol log file when one exists.
        /// </summary>
        private void btnMailTest_Click(object sender, EventArgs e)
        {
            var log = new Logging
            {
                TextBox = txtLog
            };
            try
            {
                Enabled = false;
                Cursor = Cursors.WaitCursor;
                log.Screen(string.Format(Resources.MSG_STARTED, btnMailTest.Text));
                if (string.IsNullOrWhiteSpace(txtSmtpServer.Text))
                {
                    throw new Exception(string.Format(Resources.ERROR_CANNOT_BE_BLANK, Resources.MAIL_SERVER_LABEL));
                }
                if (EmailToYourCompanyDotCom(txtMailTo.Text))
                {
                    throw new Exception(YourCompanyEmail + " is not a valid email address.");
                }

                // A new EmailSettings object is built from the controls, so a test never changes
                // _settings.
                var emailSettings = new EmailSettings
                {
                    ServerName = txtSmtpServer.Text,
                    ServerPort = Convert.ToInt32(txtSmtpPort.Text, CultureInfo.InvariantCulture),
                    EnableSsl = chkEnableSSL.Checked,
                    Account = txtSMTPAccountName.Text,
                    ClearPassword = txtSMTPPassword.Text,
                    From = txtMailFrom.Text,
                    To = txtMailTo.Text,
                    Body = string.Format(Resources.TEST_EMAIL_BODY, Application.ProductName)
                };

                bool bUsedStarttls;
                // The true argument and the out flag report whether the send only succeeded after
                // falling back from StartTLS.
                if (emailSettings.Send(log, true, out bUsedStarttls, Application.ProductName))
                {
                    // When the fallback was used, the message tells the user to clear the SSL
                    // check box for this server.
                    var sMsg = !bUsedStarttls ?
                        string.Format(Resources.MSG_SUCCEEDED, btnMailTest.Text) :
                        string.Format("{0} failed with '{1}' checked. However, {0} succeeded with '{1}' unchecked. {2} {3} does not support '{1}' so it should be unchecked.", 
                        btnMailTest.Text, chkEnableSSL.Text, lblSmtpServer.Text, txtSmtpServer.Text);
                    log.Screen(sMsg);
                    Logging.DisplayMessage(sMsg);
                }
                else
                {
                    var sMsg = string.Format(Resources.MSG_FAILED, btnMailTest.Text);
                    log.Screen(sMsg);
                    sMsg = btnMailTest.Text + " failed. See Log tab for a failure summary.";
                    // The detailed protocol log is offered only if that file exists.
                    if (!File.Exists(EmailSettings.EmailLogFile))
                    {
                        Logging.DisplayError(sMsg);
                    }
                    else
                    {
                        sMsg += "\r\n\r\nThere is also a communication protocol log that provides technical details of the failure. Do you want to see this log now?";
                        if (MessageBox.Show(sMsg, Resources.MSG_TITLE_ERROR, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            Process.Start(EmailSettings.EmailLogFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Screen(ex.Message);
                log.Screen(string.Format(Resources.MSG_FAILED, btnMailTest.Text));
                Logging.DisplayError(string.Format(Resources.MSG_FAILED, btnMailTest.Text) + " " + Resources.MSG_SEE_LOG_TAB);
            }
            finally
            {
                Enabled = true;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// KeyDown only classifies the key; txtSmtpPort_KeyPress then acts on the flag.
        /// </summary>
        private void txtSmtpPort_KeyDown(object sender, KeyEventArgs e)
        {
            IsKeyNonNumeric(e.KeyCode);
        }

        /// <summary>
        /// KeyDown decides and the following KeyPress acts, so one flag serves the port, delay and
        /// maximum-delay boxes. Each KeyDown resets it before the KeyPress for that key. Only
        /// top-row digits, keypad digits and Backspace, without Shift, are let through.
        /// </summary>
        private void IsKeyNonNumeric(Keys keyCode)
        {
            // Cleared on each key so a rejected key does not block the next one.
            _nonNumberEntered = false;
            // Determine whether the keystroke is a number from the top of the keyboard.
            if (keyCode < Keys.D0 || keyCode > Keys.D9)
            {
                // Determine whether the keystroke is a number from the keypad.
                if (keyCode < Keys.NumPad0 || keyCode > Keys.NumPad9)
                {
                    // Determine whether the keystroke is a backspace.
                    if (keyCode != Keys.Back)
                    {
                        // A non-numerical keystroke was pressed.
                        // Set the flag to true and evaluate in KeyPress event.
                        _nonNumberEntered = true;
                    }
                }
            }
            // With Shift held, a top-row digit key types a symbol.
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                _nonNumberEntered = true;
            }
        }

        /// <summary>
        /// Swallows the character when the preceding KeyDown classified the key as non-numeric; the
        /// text box's MaxLength of 5 limits the length.
        /// </summary>
        private void txtSmtpPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            // If a non-numerical keystroke was pressed, the flag
            // is set to true so ignore it
            if (_nonNumberEntered)
            {
                // Do not process the keystroke.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Resets the server, port, SSL, account, password, from and to boxes to the defaults of a
        /// new EmailSettings; the subject and the notification check box are left as they are.
        /// </summary>
        private void btnDefaultEmail_Click(object sender, EventArgs e)
        {
            var emailSettings = new EmailSettings();
            txtSmtpServer.Text = emailSettings.ServerName;
            txtSmtpPort.Text = emailSettings.ServerPort.ToString(CultureInfo.InvariantCulture);
            chkEnableSSL.Checked = emailSettings.EnableSsl;
            txtSMTPAccountName.Text = emailSettings.Account;
            txtSMTPPassword.Text = emailSettings.ClearPassword;
            txtMailFrom.Text = emailSettings.From;
            txtMailTo.Text = emailSettings.To;
        }

        /// <summary>
        /// Same KeyDown and KeyPress pair as the port box; MaxLength 2 limits the delay to 0–99.
        /// </summary>
        private void txtDelay_KeyDown(object sender, KeyEventArgs e)
        {
            IsKeyNonNumeric(e.KeyCode);
        }

        /// <summary>
        /// Blocks keys flagged by IsKeyNonNumeric in txtDelay_KeyDown.
        /// </summary>
        private void txtDelay_KeyPress(object sender, KeyPressEventArgs e)
        {
            // If a non-numerical keystroke was pressed, the flag
            // is set to true so ignore it
            if (_nonNumberEntered)
            {
                // Do not process the keystroke.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same pair for the maximum delay; MaxLength 3 limits it to 0–999.
        /// </summary>
        private void txtMaxDelay_KeyDown(object sender, KeyEventArgs e)
        {
            IsKeyNonNumeric(e.KeyCode);
        }

        /// <summary>
        /// Blocks keys flagged by IsKeyNonNumeric in txtMaxDelay_KeyDown.
        /// </summary>
        private void txtMaxDelay_KeyPress(object sender, KeyPressEventArgs e)
        {
            // If a non-numerical keystroke was pressed, the flag
            // is set to true so ignore it
            if (_nonNumberEntered)
            {
                // Do not process the keystroke.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only raises the flag on the current run's log; the download methods stop at their next
        /// CancelButtonPressed check. Between runs _log is null and the click does nothing.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_log != null)
            {
                _log.Canceled = true;
            }
        }

        /// <summary>
        /// Closing goes through Form1_FormClosing, which may ask to save or refuse during a run.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Modal; returns when the box is closed.
        /// </summary>
        private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var about = new AboutBox();
            about.ShowDialog();
        }

        /// <summary>
        /// Same path as the Close button, including the save prompt.
        /// </summary>
        private void CloseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            btnClose_Click(sender, e);
        }

        /// <summary>
        /// Shows the license dialog for the current data; the file is written only when the dialog
        /// returns OK.
        /// </summary>
        private void LicenseInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var license = new License(_licenseData);
            var result = license.ShowDialog(Owner);
            if (result == DialogResult.OK)
            {
                SaveLicense();
            }
        }

        /// <summary>
        /// The guide path in the application settings is relative to the program folder; a missing
        /// file produces an error instead of a launch attempt.
        /// </summary>
        private void UserGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Path.Combine keeps a rooted setting as it is, so an absolute path also works.
            var userGuide = Path.Combine(Application.StartupPath, Properties.Settings.Default.PathUserGuide);
            if (File.Exists(userGuide))
            {
                Process.Start(userGuide);
            }
            else
            {
                Logging.DisplayError(string.Format(Resources.ERROR_NOT_EXIST, userGuide));
            }
        }

        /// <summary>
        /// The shell opens the URL from the application settings in the default handler.
        /// </summary>
        private void LansaTraSoftwareIncHomePageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(Properties.Settings.Default.URLLansaTra);
        }

        /// <summary>
        /// Refuses a user close while a run is in progress (the Cancel button is visible only
        /// then). Otherwise it copies the controls into _settings and, if Changed is set, asks
        /// Yes/No/Cancel: Yes saves, No closes without saving, Cancel keeps the form open.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes for other reasons, such as system shutdown, are not blocked.
            if (e.CloseReason == CloseReason.UserClosing && btnCancel.Visible)
            {
                e.Cancel = true;
                return;
            }

            // Brings the settings up to date before Changed is checked.
            UnloadForm();

            // The dialog defaults to Yes (Button1).
            if (_settings.Changed)
            {
                switch (MessageBox.Show(string.Format(Resources.MSG_SAVE_XML, txtSettingsFile.Text), Application.ProductName,
                                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button1))
                {
                    case DialogResult.Yes:
                        SaveSettings();
                        break;

                    case DialogResult.Cancel:
                        e.Cancel = true;
                        return;
                }
            }
        }
        /// <summary>
        /// Log files are kept under the company folder from the Accpac configuration: CompanyPath,
        /// then the company ID typed in the form, then the product name. Example: company ID
        /// "SAMLTD" gives CompanyPath\SAMLTD\ProductName. Any exception, such as invalid characters
        /// in the ID, gives an empty string.
        /// </summary>
        private string LogFolder
        {
            get
            {
                try
                {
                    // Depends on the text box, not _settings, so changing the company ID changes
                    // where logs go.
                    return Path.Combine(AccpacConfig.GetInstance().CompanyPath, txtAccpacCompany.Text, Application.ProductName);
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Opens the log folder in Explorer, or shows an error if it does not exist yet.
        /// </summary>
        private void btnLogFiles_Click(object sender, EventArgs e)
        {
            var logFiles = LogFolder;
            if (Directory.Exists(logFiles))
            {
                Process.Start("explorer.exe", logFiles);
                return;
            }
            Logging.DisplayError(string.Format(Resources.ERROR_NO_LOG_FILES, Application.ProductName));
        }

        /// <summary>
        /// Draws one page of the log per call. The number of lines that fit is the margin height
        /// divided by the font's line height. Example: 900 units of height and a 12.5-unit line
        /// give 72 lines. Reading continues from _readerLog, so the next call starts where this one
        /// stopped.
        /// </summary>
        private void PrintTextFileHandler(object sender, System.Drawing.Printing.PrintPageEventArgs ppeArgs)
        {
            var g = ppeArgs.Graphics;
            var lineCount = 0;
            var leftMargin = ppeArgs.MarginBounds.Left;
            var topMargin = ppeArgs.MarginBounds.Top;
            string line = null;
            // Kept as a float, so a partial last line does not count as a line that fits.
            var linesPerPage = ppeArgs.MarginBounds.Height / txtLog.Font.GetHeight(g);

            // Stops when the page is full or the reader is exhausted.
            while (lineCount < linesPerPage && (line = _readerLog.ReadLine()) != null)
            {
                var yPos = topMargin + (lineCount * txtLog.Font.GetHeight(g));
                g.DrawString(line, txtLog.Font, Brushes.Black, leftMargin, yPos, new StringFormat());
                lineCount++;
            }
            // line is null only when the reader ran out; if the loop stopped because the page was
            // full, it still holds the last line drawn, and another page is requested.
            ppeArgs.HasMorePages = (line != null);
        }
        /// <summary>
        /// Prints the log text as it stands. An empty log is refused with a message. The text is
        /// ASCII-encoded into memory, so characters outside ASCII print as question marks.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (txtLog.Text.Length == 0)
            {
                Logging.DisplayError(string.Format(Resources.ERROR_NOTHING_TO_PRINT, Application.ProductName));
                return;
            }
            // Must be set before Print, because PrintTextFileHandler reads this field.
            _readerLog = new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(txtLog.Text)));
            var pd = new System.Drawing.Printing.PrintDocument();
            pd.PrintPage += PrintTextFileHandler;
            pd.Print();
            // Closed after Print returns.
            _readerLog?.Close();
        }

        /// <summary>
        /// Ticks Enabled on every real row; the template new row is skipped so no blank rate is
        /// created.
        /// </summary>
        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgCurrencyRates.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                row.Cells[ColumnEnabled].Value = true;
            }
        }

        /// <summary>
        /// Clears Enabled on every real row, leaving NothingToDownload true until a row is ticked
        /// again.
        /// </summary>
        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgCurrencyRates.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                row.Cells[ColumnEnabled].Value = false;
            }
        }

        /// <summary>
        /// Lays out the form for _settings.Provider: which of the URL, rate-type and date controls
        /// show, where the URL box sits, and which provider tab exists. CurrencyLayer, APILayer and
        /// BankAlMaghrib share one TabPage, inserted after the Rates tab under the provider's
        /// title. The Oanda tab is removed for every provider, and the Rate column is hidden for
        /// every provider.
        /// </summary>
        private void RateProviderChanged()
        {
            // Providers with no case keep the current layout.
            switch (_settings.Provider)
            {
                case Settings.RateProviders.BankOfCanada:
                    // Show only what we need for this source
                    lblUrlCB.Top = lblRateDateFrom.Top;
                    // The URL box moves up into the hidden date row so no gap is left.
                    txtCBUrl.Top = dateFrom.Top;
                    txtCBUrl.Text = _settings.BankOfCanada.Url;
                    lblUrlCB.Visible = true;
                    txtCBUrl.Visible = true;
                    lblRates.Visible = false;
                    cboRates.Visible = false;
                    lblRateDateFrom.Visible = false;
                    dateFrom.Visible = false;
                    lblRateDateTo.Visible = false;
                    dateTo.Visible = false;

                    // Remove unrelated tabs
                    RemoveTab(tabOanda.Text);
                    RemoveTab(Resources.TAB_NAME_API_LAYER);
                    RemoveTab(Resources.TAB_NAME_BANK_AL_MAGHRIB);
                    RemoveTab(Resources.TAB_NAME_CURRENCY_LAYER);
                    
                    // remove functionality not supported
                    dgCurrencyRates.Columns[ColumnRate].Visible = false;
                    // Also taken when the provider combo changes, so switching away from a
                    // shared-tab provider removes that tab.
                    break;

                case Settings.RateProviders.USFed:
                    // Show only what we need for this source
                    lblUrlCB.Top = lblRateDateFrom.Top;
                    txtCBUrl.Top = dateFrom.Top;
                    txtCBUrl.Text = _settings.USFed.Url;
                    lblUrlCB.Visible = false;
                    txtCBUrl.Visible = false;
                    lblRates.Visible = false;
                    cboRates.Visible = false;
                    lblRateDateFrom.Visible = false;
                    dateFrom.Visible = false;
                    lblRateDateTo.Visible = false;
                    dateTo.Visible = false;

                    // Remove unrelated tabs
                    RemoveTab(tabOanda.Text);
                    RemoveTab(Resources.TAB_NAME_API_LAYER);
                    RemoveTab(Resources.TAB_NAME_BANK_AL_MAGHRIB);
                    RemoveTab(Resources.TAB_NAME_CURRENCY_LAYER);
                    
                    // remove functionality not supported
                    dgCurrencyRates.Columns[ColumnRate].Visible = false;
                    break;

                // Shows the Live/Historical choice; RatesChanged decides later whether dates
                // appear.
                case Settings.RateProviders.CurrencyLayer:
                    // Raises cboRates_SelectedIndexChanged, which writes the default URL; the
                    // stored URL on the next line then replaces it.
                    cboRates.SelectedIndex = (int) _settings.CurrencyLayer.Rates; 
                    txtCurrencyLayerURL.Text = _settings.CurrencyLayer.Url;
                    txtCurrencyLayerAPIAccessKey.Text = _settings.CurrencyLayer.APIAccessKey;

                    // Show only what we need for this source
                    lblUrlCB.Visible = false;
                    txtCBUrl.Visible = false;
                    lblRates.Visible = true;
                    cboRates.Visible = true;
                    lblRateDateFrom.Visible = false;
                    dateFrom.Visible = false;
                    lblRateDateTo.Visible = false;
                    dateTo.Visible = false;

                    // Remove unrelated tabs
                    RemoveTab(tabOanda.Text);
                    RemoveTab(Resources.TAB_NAME_API_LAYER);
                    RemoveTab(Resources.TAB_NAME_BANK_AL_MAGHRIB);
                    // The shared page is removed under the other two titles first, so only one
                    // copy, titled for this provider, appears after Rates.
                    AddTab(tabCurrencyLayer, tabRates, Resources.TAB_NAME_CURRENCY_LAYER);
                    
                    // remove functionality not supported
                    dgCurrencyRates.Columns[ColumnRate].Visible = false;
                    break;

                case Settings.RateProviders.BankOfAustralia:
                    // Show only what we need for this source
                    lblUrlCB.Top = lblRateDateFrom.Top;
                    txtCBUrl.Top = dateFrom.Top;
                    txtCBUrl.Text = _settings.BankOfAustralia.Url;
                    lblUrlCB.Visible = true;
                    txtCBUrl.Visible = true;
                    lblRates.Visible = false;
                    cboRates.Visible = false;
                    lblRateDateFrom.Visible = false;
                    dateFrom.Visible = false;
                    lblRateDateTo.Visible = false;
                    dateTo.Visible = false;

                    // Remove unrelated tabs
                    RemoveTab(tabOanda.Text);
                    RemoveTab(Resources.TAB_NAME_API_LAYER);
                    RemoveTab(Resources.TAB_NAME_BANK_AL_MAGHRIB);
                    RemoveTab(Resources.TAB_NAME_CURRENCY_LAYER);

                    // remove functionality not supported
                    dgCurrencyRates.Columns[ColumnRate].Visible = false;
                    break;

                // Returns the URL box and label to the designer row instead of the date row used
                // by the other URL-only providers.
                case Settings.RateProviders.MonetaryAuthorityOfSingapore:
                    // Show only what we need for this source
                    lblUrlCB.Top = _txtCBUrlLocation.Y;
                    // Uses the location saved in the constructor.
                    txtCBUrl.Location = _txtCBUrlLocation;
                    txtCBUrl.Text = _settings.MonetaryAuthorityOfSingapore.Url;
                    lblUrlCB.Visible = true;
                    txtCBUrl.Visible = true;
                    lblRates.Visible = false;
                    cboRates.Visible = false;
                    lblRateDateFrom.Visible = false;
                    dateFrom.Visible = false;
                    lblRateDateTo.Visible = false;
                    dateTo.Visible = false;

                    // Remove unrelated tabs
                    RemoveTab(tabOanda.Text);
                    RemoveTab(Resources.TAB_NAME_API_LAYER);
                    RemoveTab(Resources.TAB_NAME_BANK_AL_MAGHRIB);
                    RemoveTab(Resources.TAB_NAME_CURRENCY_LAYER);

                    // remove functionality not supported
                    dgCurrencyRates.Columns[ColumnRate].Visible = false;
                    break;

                // Set before the URL for the same reason as the CurrencyLayer case: the change
                // handler writes a default URL.
                case Settings.RateProviders.APILayer:
                    cboRates.SelectedIndex = (int)_settings.APILayer.Rates;
                    txtCurrencyLayerURL.Text = _settings.APILayer.Url;
                    txtCurrencyLayerAPIAccessKey.Text = _settings.APILayer.APIAccessKey;

                    // Show only what we need for this source
                    lblUrlCB.Visible = false;
                    txtCBUrl.Visible = false;
                    lblRates.Visible = true;
                    cboRates.Visible = true;
                    lblRateDateFrom.Visible = false;
                    dateFrom.Visible = false;
                    lblRateDateTo.Visible = false;
                    dateTo.Visible = false;

                    // Remove unrelated tabs
                    RemoveTab(tabOanda.Text);
                    RemoveTab(Resources.TAB_NAME_BANK_AL_MAGHRIB);
                    RemoveTab(Resources.TAB_NAME_CURRENCY_LAYER);
                    // The same TabPage as for CurrencyLayer, under this provider's title.
                    AddTab(tabCurrencyLayer, tabRates, Resources.TAB_NAME_API_LAYER);

                    // remove functionality not supported
                    dgCurrencyRates.Columns[ColumnRate].Visible = false;
                    break;

                // BankAlMaghrib has no Live/Historical choice; it uses only the shared URL and key
                // boxes.
                case Settings.RateProviders.BankAlMaghrib:
                    cboRates.Visible = false;
                    txtCurrencyLayerURL.Text = _settings.BankAlMaghrib.Url;
                    txtCurrencyLayerAPIAccessKey.Text = _settings.BankAlMaghrib.APIAccessKey;

                    // Show only what we need for this source
                    lblUrlCB.Visible = false;
                    txtCBUrl.Visible = false;
                    lblRates.Visible = false;
                    cboRates.Visible = false;
                    lblRateDateFrom.Visible = false;
                    dateFrom.Visible = false;
                    lblRateDateTo.Visible = false;
                    dateTo.Visible = false;

                    // Remove unrelated tabs
                    RemoveTab(tabOanda.Text);
                    RemoveTab(Resources.TAB_NAME_API_LAYER);
                    RemoveTab(Resources.TAB_NAME_CURRENCY_LAYER);
                    // Shared page again, titled for this provider.
                    AddTab(tabCurrencyLayer, tabRates, Resources.TAB_NAME_BANK_AL_MAGHRIB);

                    // remove functionality not supported
                    dgCurrencyRates.Columns[ColumnRate].Visible = false;
                    break;
                    
            }
            // Shows the link as visited only if it was clicked for this provider during this
            // session.
            lblProvider.LinkVisited = _providerVisited.ContainsKey(_settings.Provider) && _providerVisited[_settings.Provider];
        }

        /// <summary>
        /// Ignores changes until settings exist, then stores the new provider and lays out the
        /// form. The URL and key boxes are not saved into the old provider's block before the
        /// switch.
        /// </summary>
        private void cboProvider_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_settings == null)
            {
                // Form1_Load has not occurred yet; RateProvider from XML file not loaded
                return;
            }

            // Save selection to _settings and update interface
            _settings.Provider = RateProvider;
            // The provider-specific boxes are refilled from _settings for the new provider.
            RateProviderChanged();
        }

        /// <summary>
        /// Removes every tab whose title equals tabText, compared exactly and with case.
        /// </summary>
        private void RemoveTab(string tabText)
        {
            foreach (TabPage item in tabConfig.TabPages)
            {
                // Matching is by title, so the shared provider page can be found under whichever
                // provider title it currently has.
                if (item.Text.Equals(tabText))
                {
                    tabConfig.TabPages.Remove(item);
                }
            }
        }

        /// <summary>
        /// Inserts tab just after the page titled like after and gives it tabText as its title.
        /// Nothing is added when a page with that title already exists, so repeated layouts do not
        /// duplicate the tab.
        /// </summary>
        private void AddTab(TabPage tab, TabPage after, string tabText)
        {
            // Enabled is set even when the tab is already present.
            tab.Enabled = true;
            // This presence check is what makes repeated calls safe.
            foreach (TabPage item in tabConfig.TabPages)
            {
                if (item.Text.Equals(tabText))
                {
                    return;
                }
            }
            // Inserts at i+1, so the new page follows the anchor tab directly.
            for (var i = 0; i < tabConfig.TabPages.Count; i++)
            {
                if (tabConfig.TabPages[i].Text.Equals(after.Text))
                {
                    tabConfig.TabPages.Insert(i+1, tab);
                    tabConfig.TabPages[i+1].Text = tabText;
                }
            }
        }

        /// <summary>
        /// Both mapping columns must be non-blank. The received code must be in the currency list.
        /// Neither column may repeat a value used in another row of the same column, compared
        /// exactly. Example: entering "CNY" in the first column when another row already maps CNY
        /// to "RMB" names that row's target in the error.
        /// </summary>
        private void dgCurrencyCodeMap_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (dgCurrencyCodeMap.Rows[e.RowIndex].IsNewRow)
            {
                return;
            }

            switch (e.ColumnIndex)
            {
                case ColumnISOCurrencyCode:
                case ColumnAccpacCurrencyCode:

                    // The template new row was skipped above, so blank values here come from real
                    // rows.
                    string value = e.FormattedValue.ToString();
                    if (string.IsNullOrEmpty(value))
                    {
                        Logging.DisplayError(string.Format(Resources.ERROR_CANNOT_BE_BLANK, dgCurrencyCodeMap.Columns[e.ColumnIndex].HeaderText));
                        e.Cancel = true;
                        return;
                    }

                    // ISO 4217 code must exist
                    if (e.ColumnIndex == ColumnISOCurrencyCode && _currencyList.GetCurrencyCode(value) == null)
                    {
                        Logging.DisplayError(string.Format(Resources.ERROR_INVALID_ISO_CURRENCY_CODE, dgCurrencyCodeMap.Columns[e.ColumnIndex].HeaderText, value));
                        e.Cancel = true;
                        return;
                    }

                    // Check for duplicates
                    foreach (DataGridViewRow row in dgCurrencyCodeMap.Rows)
                    {
                        // Skips the row being edited and the template row, so a value does not
                        // clash with itself.
                        if (row.Index == e.RowIndex || row.IsNewRow)
                        {
                            continue;
                        }
                        if (value.Equals(row.Cells[e.ColumnIndex].FormattedValue.ToString()))
                        {
                            Logging.DisplayError(e.ColumnIndex == ColumnISOCurrencyCode ? 
                                string.Format("{0} is already mapped {1} {2}.", value, dgCurrencyCodeMap.Columns[ColumnAccpacCurrencyCode].HeaderText, row.Cells[ColumnAccpacCurrencyCode].FormattedValue) : 
                                string.Format("{0} is already mapped {1} {2}.", value, dgCurrencyCodeMap.Columns[ColumnISOCurrencyCode].HeaderText, row.Cells[ColumnISOCurrencyCode].FormattedValue));
                            e.Cancel = true;
                            return;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Mapping codes are uppercased and limited to three characters.
        /// </summary>
        private void dgCurrencyCodeMap_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            switch (dgCurrencyCodeMap.CurrentCell.ColumnIndex)
            {
                case ColumnISOCurrencyCode:
                case ColumnAccpacCurrencyCode:
                    var txtCurrencyCode = e.Control as TextBox;
                    txtCurrencyCode.CharacterCasing = CharacterCasing.Upper;
                    txtCurrencyCode.MaxLength = 3;
                    // Detached in case the shared editing box still carries the numeric filter.
                    txtCurrencyCode.KeyPress -= NumericKeyPress;
                    break;
            }
        }

        /// <summary>
        /// The group box enabled state follows the check box; used by LoadForm and the
        /// CheckedChanged event.
        /// </summary>
        private void chkSendMailTo_CheckedChanged()
        {
            gpbEmail.Enabled = chkSendMailTo.Checked;
        }

        /// <summary>
        /// Event wrapper that calls the overload above.
        /// </summary>
        private void chkSendMailTo_CheckedChanged(object sender, EventArgs e)
        {
            chkSendMailTo_CheckedChanged();
        }

        /// <summary>
        /// True unless exactly one command-line argument was given; a task from CreateTask passes
        /// only the settings file, so scheduled runs read false.
        /// </summary>
        private bool Interactive
        {
            // The first element of GetCommandLineArgs is the program path.
            get { return Environment.GetCommandLineArgs().Length != 2;}
        }

        /// <summary>
        /// True when no rate row has Enabled set, including an empty list; DownloadRates checks for
        /// an empty list first with its own error.
        /// </summary>
        private bool NothingToDownload()
        {
            foreach (var rate in _settings.CurrencyRates)
            {
                if (rate.Enabled == true)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the check box text followed by Yes or No.
        /// </summary>
        private void LogCheckBox(CheckBox chk)
        {
            _log.Append(chk.Checked ? chk.Text + @": Yes" : chk.Text + @": No");
        }

        /// <summary>
        /// Writes the run's settings to the log before downloading, read from the controls; after
        /// UnloadForm or LoadForm they match _settings. Passwords are not logged. The date range is
        /// logged only when the chosen provider and mode actually use the pickers in this run.
        /// </summary>
        private void LogHeader()
        {
            _log.Append(string.Empty);
            _log.Append(lblTaskName.Text + @": " + txtTaskName.Text);
            _log.Append(lblAccpacCompanyName.Text + @": " + txtAccpacCompanyName.Text);
            _log.Append(lblAccpacLoginDB.Text + @": " + txtAccpacCompany.Text);
            _log.Append(lblAccpacUser.Text + @": " + txtAccpacUser.Text);
            _log.Append(lblProvider.Text + @": " + RateProviderDescription);

            // Canada and Australia fall to the default branch and log txtCBUrl; USFed logs no URL.
            switch (_settings.Provider)
            {
                case Settings.RateProviders.CurrencyLayer:
                    _log.Append(lblRates.Text + @": " + cboRates.Text);
                    // Dates are logged only for historical rates in interactive runs, matching
                    // when the download methods use them.
                    if (_settings.CurrencyLayer.Rates == Settings.RateTypes.Historical && Interactive)        // v1.7.2.1
                    {
                        _log.Append(lblRateDateFrom.Text + @" [" + dateFrom.Value.ToShortDateString() + @"] " + lblRateDateTo.Text + @" [" + dateTo.Value.ToShortDateString() + @"]");
                    }
                    _log.Append(lblCurrencyLayerURL.Text + @": " + txtCurrencyLayerURL.Text);
                    break;

                case Settings.RateProviders.MonetaryAuthorityOfSingapore:
                    if (Interactive) // v1.7.2.1
                    {
                        _log.Append(lblRateDateFrom.Text + @" [" + dateFrom.Value.ToShortDateString() + @"] " + lblRateDateTo.Text + @" [" + dateTo.Value.ToShortDateString() + @"]");
                    }
                    _log.Append(lblUrlCB.Text + @": " + txtCBUrl.Text);
                    break;

                case Settings.RateProviders.APILayer:
                    if (_settings.APILayer.Rates == Settings.RateTypes.Historical && Interactive)        // v1.7.2.1
                    {
                        _log.Append(lblRateDateFrom.Text + @" [" + dateFrom.Value.ToShortDateString() + @"] " + lblRateDateTo.Text + @" [" + dateTo.Value.ToShortDateString() + @"]");
                    }
                    _log.Append(lblCurrencyLayerURL.Text + @": " + txtCurrencyLayerURL.Text);
                    break;

                case Settings.RateProviders.BankAlMaghrib:
                    _log.Append(lblCurrencyLayerURL.Text + @": " + txtCurrencyLayerURL.Text);
                    break;

                case Settings.RateProviders.USFed:
                    // doesn't have a URL setting
                    break;
                // Reached by BankOfCanada and BankOfAustralia.
                default:
                    _log.Append(lblUrlCB.Text + @": " + txtCBUrl.Text);
                    break;
            }
            _log.Append(string.Empty);
            // Hidden columns, such as Rate, are left out of the table.
            LogGrid(dgCurrencyRates);
            _log.Append(string.Empty);
            _log.Append(string.Format("{0}: {1}", chkPropagateRates.Text, chkPropagateRates.Checked));
            _log.Append(lblFtpRetries.Text + @": " + txtMaxDelay.Text + @" minutes");
            _log.Append(lblFtpDelay.Text + @": " + txtDelay.Text + @" minutes");
            // The grid always holds the template new row, so a first row that is not new means
            // there is at least one mapping.
            if (dgCurrencyCodeMap.Rows.Count > 0 && dgCurrencyCodeMap.Rows[0].IsNewRow == false)
            {
                _log.Append(string.Empty);
                LogGrid(dgCurrencyCodeMap);
            }
            _log.Append(string.Empty);
            LogCheckBox(chkSendMailTo);
            // Mail details are logged only when notification is on.
            if (chkSendMailTo.Checked)
            {
                _log.Append(lblSmtpServer.Text + @": " + txtSmtpServer.Text);
                _log.Append(lblSmtpPort.Text + @": " + txtSmtpPort.Text);
                LogCheckBox(chkEnableSSL);
                _log.Append(lblSMTPAccountName.Text + @": " + txtSMTPAccountName.Text);
                _log.Append(lblMailTo.Text + @": " + txtMailTo.Text);
                _log.Append(lblMailFrom.Text + @": " + txtMailFrom.Text);
                _log.Append(lblMailSubject.Text + @": " + txtMailSubject.Text);
            };
        }
        /// <summary>
        /// Writes a grid to the log as fixed-width text. Each column is as wide as the longer of
        /// its header text and its longest formatted value. Hidden columns are measured but not
        /// printed, and the template row is skipped. Any exception ends the table at that point
        /// without stopping the run.
        /// </summary>
        private void LogGrid(DataGridView dg)
        {
            try
            {
                // get headers (a column could be something other than text such as comboBox, so use Tag)
                var headers = new string[dg.ColumnCount];
                // One width per column, starting at the header length.
                var columnLengths = new int[dg.ColumnCount];
                for (var columnIndex = 0; columnIndex < dg.ColumnCount; columnIndex++)
                {
                    // get headers
                    if (dg.Columns[columnIndex].Tag != null)
                    {
                        headers[columnIndex] = dg.Columns[columnIndex].Tag.ToString();
                    }
                    else
                    {
                        headers[columnIndex] = dg.Columns[columnIndex].HeaderText;
                    }
                }
                // Width starts from HeaderText even when the printed header comes from Tag, so a
                // longer Tag is not truncated by PadRight but can push the columns out of line.
                for (var columnIndex = 0; columnIndex < dg.ColumnCount; columnIndex++)
                {
                    // get initial column length from header length
                    columnLengths[columnIndex] = dg.Columns[columnIndex].HeaderText.Length;
                }

                //get columns lengths
                foreach (DataGridViewRow row in dg.Rows)
                {
                    if (!row.IsNewRow)
                    {
                        for (var columnIndex = 0; columnIndex < dg.ColumnCount; columnIndex++)
                        {
                            if (row.Cells[columnIndex] != null && row.Cells[columnIndex].FormattedValue != null &&
                                row.Cells[columnIndex].FormattedValue.ToString().Length > columnLengths[columnIndex])
                            {
                                columnLengths[columnIndex] = row.Cells[columnIndex].FormattedValue.ToString().Length;
                            }
                        }
                    }
                }

                // format headers for display
                var sHeader = string.Empty;
                var sDash = string.Empty;
                // Each printed header is padded to its column width, with a row of underscores of
                // the same width below it. Example: header "Spread" (6) and value "0.0010000" (9)
                // give a width of 9.
                for (var columnIndex = 0; columnIndex < dg.ColumnCount; columnIndex++)
                {
                    // A single space separates visible columns.
                    if (dg.Columns[columnIndex].Visible)
                    {
                        if (sHeader.Length > 0)
                        {
                            sHeader += " ";
                            sDash += " ";
                        }

                        sHeader += headers[columnIndex].PadRight(columnLengths[columnIndex], ' ');
                        sDash += string.Empty.PadRight(columnLengths[columnIndex], '_');
                    }
                }

                // display headers
                _log.Append(sHeader);
                _log.Append(sDash);

                // display values
                foreach (DataGridViewRow row in dg.Rows)
                {
                    if (!row.IsNewRow)
                    {
                        var sLine = string.Empty;
                        for (var columnIndex = 0; columnIndex < dg.ColumnCount; columnIndex++)
                        {
                            // Data rows skip the same hidden columns as the header, so both stay
                            // aligned.
                            if (!dg.Columns[columnIndex].Visible)
                            {
                                continue;
                            }
                            if (sLine.Length > 0)
                            {
                                sLine += " ";
                            }
                            if (row.Cells[columnIndex] != null && row.Cells[columnIndex].FormattedValue != null)
                            {
                                sLine += row.Cells[columnIndex].FormattedValue.ToString().PadRight(columnLengths[columnIndex], ' ');
                            }
                            else
                            {
                                sLine += string.Empty.PadRight(columnLengths[columnIndex], ' ');
                            }
                        }
                        _log.Append(sLine);
                    }
                }
            }
            catch
            {
                // only getting conversion working for the most common data types
            }
        }

        /// <summary>
        /// Sets the date pickers' visibility: shown only for CurrencyLayer or APILayer with
        /// Historical rates, hidden otherwise. When all three of those provider blocks are null,
        /// they are hidden without checking the provider.
        /// </summary>
        private void RatesChanged()
        {
            // Guards the switch below, which reads Rates from these blocks.
            if (_settings.CurrencyLayer == null && _settings.APILayer == null && _settings.BankAlMaghrib == null)
            {
                lblRateDateFrom.Visible = false;
                lblRateDateTo.Visible = false;
                dateFrom.Visible = lblRateDateFrom.Visible;
                dateTo.Visible = lblRateDateFrom.Visible;
            }
            else
            {
                // The label drives the other three controls, so all four always match.
                switch (_settings.Provider)
                {
                    case Settings.RateProviders.CurrencyLayer:
                        lblRateDateFrom.Visible = _settings.CurrencyLayer.Rates == Settings.RateTypes.Historical;
                        lblRateDateTo.Visible = lblRateDateFrom.Visible;
                        dateFrom.Visible = lblRateDateFrom.Visible;
                        dateTo.Visible = lblRateDateFrom.Visible;
                        break;

                    case Settings.RateProviders.APILayer:
                        lblRateDateFrom.Visible = _settings.APILayer.Rates == Settings.RateTypes.Historical;
                        lblRateDateTo.Visible = lblRateDateFrom.Visible;
                        dateFrom.Visible = lblRateDateFrom.Visible;
                        dateTo.Visible = lblRateDateFrom.Visible;
                        break;

                    case Settings.RateProviders.BankAlMaghrib:
                        lblRateDateFrom.Visible = false;
                        lblRateDateTo.Visible = lblRateDateFrom.Visible;    // v1.7.2.1
                        dateFrom.Visible = lblRateDateFrom.Visible;         // v1.7.2.1
                        dateTo.Visible = lblRateDateFrom.Visible;           // v1.7.2.1
                        break;

                    default:
                        lblRateDateFrom.Visible = false;
                        lblRateDateTo.Visible = false;

                        dateFrom.Visible = lblRateDateFrom.Visible;         // v1.7.2.1
                        dateTo.Visible = lblRateDateFrom.Visible;           // v1.7.2.1
                       break;
                }
            }
        }

        /// <summary>
        /// Stores the Live/Historical choice for the active provider and replaces the URL with that
        /// choice's default from the application settings, discarding any URL that was typed; then
        /// updates date visibility. It also runs when LoadForm or RateProviderChanged set the
        /// index, which is why they assign the stored URL afterwards.
        /// </summary>
        private void cboRates_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Other providers only update date visibility.
            switch (_settings.Provider)
            {
                case Settings.RateProviders.CurrencyLayer:      // v1.7.2.1
                    // Combo positions map directly to RateTypes values, with the designer list in
                    // the order Live, Historical.
                    _settings.CurrencyLayer.Rates = (Settings.RateTypes)cboRates.SelectedIndex;
                    switch (_settings.CurrencyLayer.Rates)
                    {
                        case Settings.RateTypes.Live:
                            txtCurrencyLayerURL.Text = Properties.Settings.Default.DEFAULT_CURRENCY_LAYER_LIVE_URL;
                            break;
                        case Settings.RateTypes.Historical:
                            txtCurrencyLayerURL.Text = Properties.Settings.Default.DEFAULT_CURRENCY_LAYER_HISTORICAL_URL;
                            break;
                    }
                    break;
                case Settings.RateProviders.APILayer:       // v1.7.2.1
                    _settings.APILayer.Rates = (Settings.RateTypes) cboRates.SelectedIndex;
                    switch (_settings.APILayer.Rates)
                    {
                        case Settings.RateTypes.Live:
                            txtCurrencyLayerURL.Text = Properties.Settings.Default.DEFAULT_API_LAYER_LIVE_URL;
                            break;
                        case Settings.RateTypes.Historical:
                            txtCurrencyLayerURL.Text = Properties.Settings.Default.DEFAULT_API_LAYER_HISTORICAL_URL;
                            break;
                    }
                    break;
            }
            // Historical shows the date pickers; Live hides them.
            RatesChanged();
        }

        /// <summary>
        /// Opens the information page for the current provider, taken from resources, and marks its
        /// link as visited. A provider with no case shows an error and opens nothing.
        /// </summary>
        private void lblProvider_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string url;
            switch (_settings.Provider)
            {
                case Settings.RateProviders.BankOfCanada:
                    url = Resources.BANK_OF_CANADA_RATE_SOURCE;
                    break;

                case Settings.RateProviders.USFed:
                    url = Resources.US_FED_RATE_SOURCE;
                    break;

                case Settings.RateProviders.CurrencyLayer:
                    url = Resources.CURRENCYLAYER_RATE_SOURCE;
                    break;

                case Settings.RateProviders.BankOfAustralia:
                    url = Resources.BANK_OF_AUSTRALIA_RATE_SOURCE;
                    break;

                case Settings.RateProviders.MonetaryAuthorityOfSingapore:
                    url = Resources.MONETARY_AUTHORITY_OF_SINGAPORE;
                    break;

                case Settings.RateProviders.APILayer:
                    url = Resources.APILAYER_RATE_SOURCE;
                    break;

                case Settings.RateProviders.BankAlMaghrib:
                    url = Resources.BANK_AL_MAGHRIB_RATE_SOURCE;
                    break;

                default:
                    Logging.DisplayError(string.Format(Resources.ERROR_PROVIDER_NOT_SUPPORTED, _settings.Provider));
                    return;
            }
            // Once added, an entry stays true for the session.
            if (!_providerVisited.ContainsKey(_settings.Provider))
            {
                _providerVisited.Add(_settings.Provider, true);
            }
            lblProvider.LinkVisited = _providerVisited[_settings.Provider];
            Process.Start(url);
        }

        /// <summary>
        /// True when the current Windows identity is in the built-in Administrators role; without
        /// elevation under UAC the token reports false. Any exception is treated as false.
        /// </summary>
        private static bool IsAdministrator
        {
            get
            {
                try
                {
                    // The identity is disposed after the check.
                    using (var identity = WindowsIdentity.GetCurrent())
                    {
                        var principal = new WindowsPrincipal(identity);
                        return principal.IsInRole(WindowsBuiltInRole.Administrator);
                    }
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Registers a Windows scheduled task that runs this program with the settings file as its
        /// only argument, which is the non-interactive start. It requires administrator rights, an
        /// existing settings file and a task name. An existing task with the same name, compared
        /// without case, is replaced only after confirmation. Credentials are not set here; the
        /// user finishes configuring them in Task Scheduler.
        /// </summary>
        private void CreateTask()
        {
            // Checked before any Task Scheduler call.
            if (IsAdministrator == false)
            {
                Logging.DisplayError("You must have Administrative privileges in order to create Scheduled Task '" + txtTaskName.Text + "'");
                return;
            }

            if (string.IsNullOrEmpty(txtSettingsFile.Text))
            {
                Logging.DisplayError("In order to create a Scheduled Task the '" + lblSettingsFile.Text + "' cannot be blank.");
                return;
            }

            if (File.Exists(txtSettingsFile.Text) == false)
            {
                Logging.DisplayError("In order to create a Scheduled Task the '" + lblSettingsFile.Text + "' must exist.");
                return;
            }

            if (string.IsNullOrEmpty(txtTaskName.Text))
            {
                Logging.DisplayError("In order to create a Scheduled Task the '" + lblTaskName.Text + "' cannot be blank.");
                return;
            }
            try
            {
                // Tasks are created in the root folder of Task Scheduler.
                var folder = Microsoft.Win32.TaskScheduler.TaskService.Instance.GetFolder("\\");

                // If the task exists, ask if it should be overwritten.
                var tasks = folder.GetTasks();
                // Only the first task with a matching name is handled, after which the loop
                // breaks.
                foreach (var existingTask in from Microsoft.Win32.TaskScheduler.Task task in tasks where task.Name.Equals(txtTaskName.Text, StringComparison.InvariantCultureIgnoreCase) select task)
                {
                    // found a match
                    if (MessageBox.Show("Scheduled Task '" + txtTaskName.Text + "' already exists. Do you want to replace it?", Application.ProductName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    {
                        // don't want to replace
                        return;
                    }

                    // delete it in order to be able to replace
                    try
                    {
                        // The old task is deleted before registering so the name can be reused.
                        folder.DeleteTask(txtTaskName.Text);
                    }
                    catch (Exception)
                    {
                        Logging.DisplayError("Cannot delete Scheduled Task '" + txtTaskName.Text + "' in order to replace it. You may need to run " + Application.ProductName + " as 'Run as administrator in order to create a Scheduled Task.");
                        return;
                    }
                    // One match is enough; names are unique within the folder.
                    break;
                }

                // create the new task
                var definition = Microsoft.Win32.TaskScheduler.TaskService.Instance.NewTask();
                // Description and author identify the product and the creating user in Task
                // Scheduler.
                definition.RegistrationInfo.Description = Application.ProductName;
                definition.RegistrationInfo.Author = Environment.UserDomainName + "/" + Environment.UserName;
                definition.Settings.Enabled = true;
                definition.Settings.Hidden = false;
                // Task Scheduler stops a run still going after 23 hours.
                definition.Settings.ExecutionTimeLimit = new TimeSpan(23, 0, 0);    // 23 hours
                // A start that comes while a run is still going is ignored.
                definition.Settings.MultipleInstances = Microsoft.Win32.TaskScheduler.TaskInstancesPolicy.IgnoreNew;
                definition.Settings.DisallowStartIfOnBatteries = true;
                definition.Settings.AllowHardTerminate = true;
                definition.Settings.StartWhenAvailable = false;
                definition.Settings.RunOnlyIfNetworkAvailable = false;
                definition.Settings.AllowDemandStart = true;
                definition.Settings.RunOnlyIfIdle = false;
                // The machine may wake from sleep to run, but the task does not start on battery.
                definition.Settings.WakeToRun = true;
                definition.Settings.Priority = ProcessPriorityClass.High;
                definition.Settings.IdleSettings.StopOnIdleEnd = true;
                definition.Settings.IdleSettings.RestartOnIdle = false;

                // A weekly trigger set to every day of the week with an interval of one week fires
                // daily, at 22:00 from today onward.
                var wt = new Microsoft.Win32.TaskScheduler.WeeklyTrigger(Microsoft.Win32.TaskScheduler.DaysOfTheWeek.Sunday, 1)
                {
                    Enabled = true,
                    StartBoundary = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 22, 0, 0),
                    WeeksInterval = 1,
                    DaysOfWeek = Microsoft.Win32.TaskScheduler.DaysOfTheWeek.AllDays,
                };
                definition.Triggers.Add(wt);
                // The program path and the settings file are each quoted, so paths with spaces
                // arrive as exactly one argument, matching the Interactive test.
                definition.Actions.Add(@"""" + Application.ExecutablePath + @"""", @"""" + txtSettingsFile.Text + @"""", null);
                // Registering under an existing name would fail, which is why the old task was
                // deleted above.
                folder.RegisterTaskDefinition(txtTaskName.Text, definition);

                // Defaults to No.
                if (MessageBox.Show("Scheduled Task '" + txtTaskName.Text + "' has been created. You must use Task Scheduler to provide credentials and to complete configuration information. Do you want to start the Task Scheduler now?", Application.ProductName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    btnStartTaskScheduler_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                // Distinguishes a scheduler service that cannot be reached from other registration
                // failures, which usually mean missing rights.
                if (Microsoft.Win32.TaskScheduler.TaskService.Instance.Connected == false)
                {
                    Logging.DisplayException("Cannot connect to Scheduled Task Service.", ex);
                }
                else
                {
                    Logging.DisplayError("Cannot create Scheduled Task '" + txtTaskName.Text + "'. You may need to run " + Application.ProductName + " as 'Run as administrator in order to create a Scheduled Task.");
                }
            }
        }
        /// <summary>
        /// Button wrapper for CreateTask.
        /// </summary>
        private void btnCreateScheduledTask_Click(object sender, EventArgs e)
        {
            CreateTask();
        }

        /// <summary>
        /// Opens the Task Scheduler console, which needs administrator rights here; CreateTask
        /// calls this with null arguments.
        /// </summary>
        private void btnStartTaskScheduler_Click(object sender, EventArgs e)
        {
            if (IsAdministrator == false)
            {
                Logging.DisplayError("You must have Administrative privileges in order to start the Task Scheduler.");
                return;
            }

            // The "/s" argument is passed to the console unchanged.
            Process.Start("taskschd.msc", "/s");
        }

        /// <summary>
        /// Adds the licensee and formatted key to the run log after a blank line; a null value
        /// becomes an empty line.
        /// </summary>
        private void LogLicense()
        {
            _log.Append(string.Empty);
            _log.Append(_licenseData.Licensee ?? "");
            _log.Append(_licenseData.FormattedLicenseKey ?? "");
        }

        /// <summary>
        /// Saved after the window has closed, so the stored bounds are final.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            SaveFormState();
        }

        /// <summary>
        /// Modal dialog given the build date, which it uses to compare against available updates.
        /// </summary>
        private void checkForProductUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var checkForUpdates = new CheckForUpdates(Helper.BuildDate);
            checkForUpdates.ShowDialog();
        }
        /// <summary>
        /// Unlocks the Chilkat bundle once per process with the code from the application settings.
        /// Returns false after showing the library's error text or the exception message;
        /// Form1_Load then exits with the Fail code.
        /// </summary>
        private bool UnlockChilkat()
        {
            try
            {
                _chilkatGlobal = new Chilkat.Global();  // must be instantiated even if not using Chilkat methods

                // UnlockBundle returns false, rather than throwing, when the code is rejected;
                // LastErrorText then holds the reason.
                var success = _chilkatGlobal.UnlockBundle(Properties.Settings.Default.CHILKAT_UNLOCKING_CODE);
                if (success)
                {
                    return true;
                }
                Logging.DisplayError("Cannot unlock ChilkatDotNet.dll for API access. Error=" + _chilkatGlobal.LastErrorText);
                return false;
            }
            catch (Exception ex)
            {
                Logging.DisplayError("Cannot unlock ChilkatDotNet.dll for API access. Error=" + ex.Message);
                return false;
            }
        }
    }
}
