/*
 * Drives Form1 with its load and closing events detached: the tests call its private handlers
 * directly by reflection and answer any message box through Ui.Answer. Settings travel from an
 * XmlSerializer-written file in a per-test temporary folder, through ReadSettings and LoadForm
 * into the controls, and back through UnloadForm and SaveSettings, or through the closing handler,
 * into the same file. Grid columns are reached by index: 0 to 3 hold the functional and source
 * currencies and the two rate types, 5 the rate adjustment, 6 the spread and 7 the row's selection
 * check box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Xunit;

namespace DownloadRates.Tests
{
    /// <summary>
    /// The main window's jobs, driven through Form1's own handlers behind its load checks.
    /// </summary>
    public class FormTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own folder, and Dispose
        /// removes it with everything in it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "form-" + Guid.NewGuid().ToString("N"));
        private readonly Form1 _form;

        public FormTests()
        {
            Directory.CreateDirectory(_folder);
            // Nothing is loaded into the form until a test calls Open.
            _form = Ui.NewForm();
        }

        public void Dispose()
        {
            _form.Dispose();
            Directory.Delete(_folder, true);
        }

        private string SettingsFile(Settings settings)
        {
            // The name is always the same, so a second call in one test overwrites the first file.
            var file = Path.Combine(_folder, "settings.xml");
            using (var writer = new StreamWriter(file)) new XmlSerializer(typeof(Settings)).Serialize(writer, settings);
            return file;
        }

        private void Open(string file)
        {
            _form.txtSettingsFile.Text = file;
            // The path box is set before ReadSettings runs, and its result is put in _settings
            // before LoadForm, which fills the controls that the tests then read.
            Ui.Set(_form, "_settings", Ui.Call(_form, "ReadSettings"));
            Ui.Call(_form, "LoadForm");
        }

        private DataGridView Grid(string name) => Ui.Get<DataGridView>(_form, name);

        /// <summary>
        /// Titles of the tab pages currently in tabConfig; the provider test uses this to see which
        /// provider tabs are present.
        /// </summary>
        private List<string> Tabs => _form.tabConfig.TabPages.Cast<TabPage>().Select(t => t.Text).ToList();

        [Fact]
        public void ASettingsFileIsShownAndWrittenBack()
        {
            // MaximumDelay and the log level are not read from any control here; they are checked
            // after saving to show that they survive the round trip.
            var settings = new Settings {Provider = Settings.RateProviders.CurrencyLayer, JobName = "Nightly", Loglevel = Logging.LogLevel.Summary, Delay = 2, MaximumDelay = 9};
            settings.CurrencyLayer.APIAccessKey = "KEY";
            settings.CurrencyLayer.Rates = Settings.RateTypes.Historical;
            settings.CurrencyRates.Add(new CurrencyRate {Functional = "CAD", Source = "USD", Ratetype = "SP", AverageRatetype = "AV", Spread = 0.5M});
            settings.CurrencyCodeMappings.Add(new CurrencyCodeMapping {FromCurrencyCode = "USD", ToCurrencyCode = "DOL"});
            settings.Email.ServerName = "mail.company.test";
            settings.Email.ClearPassword = "secret";
            var file = SettingsFile(settings);
            Open(file);

            Assert.Equal("currencylayer", _form.cboProvider.Text);
            Assert.Equal("Nightly", _form.txtTaskName.Text);
            Assert.Equal("KEY", _form.txtCurrencyLayerAPIAccessKey.Text);
            Assert.Equal("Historical", _form.cboRates.Text);
            // The first four cells of row 0 are the functional currency, source currency, rate
            // type and average rate type.
            Assert.Equal(new object[] {"CAD", "USD", "SP", "AV"}, Grid("dgCurrencyRates").Rows[0].Cells.Cast<DataGridViewCell>().Take(4).Select(c => c.Value));
            Assert.Equal("DOL", Grid("dgCurrencyCodeMap").Rows[0].Cells[1].Value);
            Assert.Equal("mail.company.test", _form.txtSmtpServer.Text);
            // ClearPassword is shown as entered in the password box.
            Assert.Equal("secret", _form.txtSMTPPassword.Text);

            // Two edits are made in the controls, and both must reach the file.
            _form.txtSmtpServer.Text = "smtp.company.test";
            Grid("dgCurrencyRates").Rows[0].Cells[6].Value = 0.25M;
            // UnloadForm runs before SaveSettings; the edited server name and spread in the saved
            // file come through that pair.
            Ui.Call(_form, "UnloadForm");
            Ui.Call(_form, "SaveSettings");
            using (var reader = new StreamReader(file))
            {
                var saved = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);
                Assert.Equal("smtp.company.test", saved.Email.ServerName);
                Assert.Equal(0.25M, saved.CurrencyRates.Single().Spread);
                Assert.Equal("DOL", saved.CurrencyCodeMappings.Single().ToCurrencyCode);
                Assert.Equal(Settings.RateTypes.Historical, saved.CurrencyLayer.Rates);
                Assert.Equal(9, saved.MaximumDelay);
                Assert.Equal(Logging.LogLevel.Summary, saved.Loglevel);
            }
        }

        [Fact]
        public void ClosingWithUnsavedChangesAsksToSave()
        {
            // The file is deleted right after opening, so finding it again later proves that the
            // closing handler wrote it.
            var file = SettingsFile(new Settings {Provider = Settings.RateProviders.APILayer});
            Open(file);
            File.Delete(file);
            _form.txtCurrencyLayerAPIAccessKey.Text = "Changed";
            // UserClosing with Cancel false, as when a user closes the window; the handler is
            // called directly because NewForm detached it.
            var args = new FormClosingEventArgs(CloseReason.UserClosing, false);
            // Answering Yes saves. The only box shown is the save question naming the file, and
            // the close is not cancelled.
            var asked = Ui.Answer(DialogResult.Yes, () => Ui.Call(_form, "Form1_FormClosing", _form, args));
            Assert.Equal(new[] {"Do you want to save the changes to " + file + "?"}, asked);
            Assert.False(args.Cancel);
            // The edit made in the currencylayer access-key box is what ends up in the file's
            // APIACCESSKEY element.
            Assert.Contains("<APIACCESSKEY>Changed</APIACCESSKEY>", File.ReadAllText(file));
        }

        /// <summary>
        /// Each close saves, so the next change starts from the file as the last one left it. A
        /// cleared delay box keeps the delay loaded.
        /// </summary>
        [Fact]
        public void RemovedRowsAndEditedSpreadsAreChangesToSave()
        {
            // A Delay of 3 is the value the cleared delay box must leave alone.
            var settings = new Settings {Delay = 3, CurrencyRates = {Sage.Pair("CAD", "USD"), Sage.Pair("CAD", "EUR")}};
            settings.CurrencyCodeMappings.Add(new CurrencyCodeMapping {FromCurrencyCode = "DOL", ToCurrencyCode = "USD"});
            settings.CurrencyCodeMappings.Add(new CurrencyCodeMapping {FromCurrencyCode = "EURO", ToCurrencyCode = "EUR"});
            var file = SettingsFile(settings);
            // Each change runs against a fresh Open of the same file, so it builds on what the
            // previous close saved. After the first removal only the CAD-USD row is left, and that
            // is the row 0 whose spread the third change edits.
            foreach (var change in new Action[]
                     {
                         () => Grid("dgCurrencyRates").Rows.RemoveAt(1),
                         () => Grid("dgCurrencyCodeMap").Rows.RemoveAt(1),
                         () => Grid("dgCurrencyRates").Rows[0].Cells[6].Value = 0.25M,
                         () => { _form.txtDelay.Text = ""; _form.txtTaskName.Text = "Nightly"; }
                     })
            {
                Open(file);
                change();
                var args = new FormClosingEventArgs(CloseReason.UserClosing, false);
                // Exactly one box, the save question, shows that each change is counted as
                // unsaved.
                Assert.Single(Ui.Answer(DialogResult.Yes, () => Ui.Call(_form, "Form1_FormClosing", _form, args)));
            }
            using (var reader = new StreamReader(file))
            {
                var saved = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);
                // One rate row, one mapping, the edited spread and job name, and a delay still at
                // 3 together show that all four closes saved.
                Assert.Equal(0.25M, saved.CurrencyRates.Single().Spread);
                Assert.Single(saved.CurrencyCodeMappings);
                Assert.Equal("Nightly", saved.JobName);
                Assert.Equal(3, saved.Delay);
            }
        }

        [Fact]
        public void EachProviderShowsItsOwnFieldsAndTab()
        {
            Open(SettingsFile(new Settings()));
            // Maps each provider's text to the provider tabs it shows, plus " url" when the URL
            // box is visible and " rates" when the rates box is.
            var shown = new Dictionary<string, string>();
            for (var i = 0; i < _form.cboProvider.Items.Count; i++)
            {
                _form.cboProvider.SelectedIndex = i;
                shown[_form.cboProvider.Text] = string.Join(",", Tabs.Intersect(new[] {"Oanda", "currencylayer", "APILayer", "Bank Al-Maghrib"})) +
                                                (_form.txtCBUrl.Visible ? " url" : "") + (_form.cboRates.Visible ? " rates" : "");
            }
            // The Federal Reserve shows no tab, URL box or rates box; Bank Al-Maghrib shows its
            // tab but no URL box; only currencylayer and APILayer offer the rates choice.
            Assert.Equal(new Dictionary<string, string>
            {
                {"Bank of Canada", " url"}, {"U.S. Federal Reserve", ""}, {"currencylayer", "currencylayer rates"},
                {"Reserve Bank of Australia", " url"}, {"Monetary Authority of Singapore", " url"},
                {"APILayer", "APILayer rates"}, {"Bank Al-Maghrib", "Bank Al-Maghrib"}
            }, shown);

            // Index 2 picks a provider with a rates box. Its date picker stays hidden until the
            // second rates entry is chosen, and that choice also puts the historical default
            // address into the currencylayer URL box.
            _form.cboProvider.SelectedIndex = 2;
            Assert.False(Ui.Get<DateTimePicker>(_form, "dateFrom").Visible);
            _form.cboRates.SelectedIndex = 1;
            Assert.True(Ui.Get<DateTimePicker>(_form, "dateFrom").Visible);
            Assert.Equal(Properties.Settings.Default.DEFAULT_CURRENCY_LAYER_HISTORICAL_URL, _form.txtCurrencyLayerURL.Text);
        }

        private List<string> Validate(string grid, int column, object value, bool expectCancel)
        {
            // The event arguments are built through reflection with non-public binding flags, from
            // the column, row 0 and the proposed value.
            var args = (DataGridViewCellValidatingEventArgs)Activator.CreateInstance(typeof(DataGridViewCellValidatingEventArgs),
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, new[] {column, 0, value}, null);
            // The handler is found by the grid's name plus _CellValidating and gets the grid as
            // sender. Every box it shows is answered OK, and its text is returned.
            var messages = Ui.Answer(DialogResult.OK, () => Ui.Call(_form, grid + "_CellValidating", Grid(grid), args));
            Assert.Equal(expectCancel, args.Cancel);
            return messages;
        }

        [Fact]
        public void TheRatesGridRefusesWhatItCantUse()
        {
            // A single row gives the handler something to validate against.
            Open(SettingsFile(new Settings {CurrencyRates = {Sage.Pair("CAD", "USD")}}));
            Assert.Equal(new[] {"Functional Currency cannot be blank."}, Validate("dgCurrencyRates", 0, "", true));
            Assert.Equal(new[] {"Source Currency ZZZ is not an ISO 4217 currency code."}, Validate("dgCurrencyRates", 1, "ZZZ", true));
            Assert.Equal(new[] {"Rate Type cannot be blank."}, Validate("dgCurrencyRates", 2, "", true));
            // Eight decimals are refused and seven are accepted with no message, so seven is the
            // limit.
            Assert.Equal(new[] {"Spread can have at most 7 decimals."}, Validate("dgCurrencyRates", 6, "0.12345678", true));
            Assert.Equal(new[] {"Rate Adjustment % must be a number."}, Validate("dgCurrencyRates", 5, "ten", true));
            Assert.Empty(Validate("dgCurrencyRates", 6, "0.1234567", false));

            // Select None and Select All set the column 7 check box, shown here on the only row.
            Ui.Call(_form, "btnSelectNone_Click", null, EventArgs.Empty);
            Assert.Equal(false, Grid("dgCurrencyRates").Rows[0].Cells[7].Value);
            Ui.Call(_form, "btnSelectAll_Click", null, EventArgs.Empty);
            Assert.Equal(true, Grid("dgCurrencyRates").Rows[0].Cells[7].Value);
        }

        [Fact]
        public void TheMappingGridRefusesBlanksUnknownCodesAndDuplicates()
        {
            var settings = new Settings();
            settings.CurrencyCodeMappings.Add(new CurrencyCodeMapping {FromCurrencyCode = "USD", ToCurrencyCode = "DOL"});
            settings.CurrencyCodeMappings.Add(new CurrencyCodeMapping {FromCurrencyCode = "EUR", ToCurrencyCode = "EU1"});
            Open(SettingsFile(settings));
            // Row 0 holds USD to DOL, so proposing EUR or EU1 for it clashes with row 1's mapping
            // in either column. USD is accepted in the To column, so a target code may equal an
            // ISO code.
            Assert.Equal(new[] {"To Sage 300 ERP Currency Code cannot be blank."}, Validate("dgCurrencyCodeMap", 1, "", true));
            Assert.Equal(new[] {"From ISO Currency Code ZZZ is not an ISO 4217 currency code."}, Validate("dgCurrencyCodeMap", 0, "ZZZ", true));
            Assert.Equal(new[] {"EUR is already mapped To Sage 300 ERP Currency Code EU1."}, Validate("dgCurrencyCodeMap", 0, "EUR", true));
            Assert.Equal(new[] {"EU1 is already mapped From ISO Currency Code EUR."}, Validate("dgCurrencyCodeMap", 1, "EU1", true));
            Assert.Empty(Validate("dgCurrencyCodeMap", 1, "USD", false));
        }

        [Fact]
        public void TheSignOnTestFillsTheCompanyNameOrLogsTheFailure()
        {
            // The sign-on can reach the sample company copy only while this block is open.
            using (new Sage())
            {
                _form.txtAccpacCompany.Text = "SAMINC";
                _form.txtAccpacUser.Text = "ADMIN";
                _form.txtAccpacPassword.Text = "ADMIN";
                _form.txtAccpacCompanyName.Text = "";
                // A good sign-on fills the company name and shows one box whose text ends in
                // "succeeded.".
                var shown = Ui.Answer(DialogResult.OK, () => Ui.Call(_form, "btnSignOnTest_Click", null, EventArgs.Empty));
                Assert.Equal("Sample Company Inc.", _form.txtAccpacCompanyName.Text);
                Assert.Single(shown, m => m.EndsWith(" succeeded."));

                // A wrong password puts the error in the log text box and shows a box that points
                // there.
                _form.txtAccpacPassword.Text = "WRONG";
                shown = Ui.Answer(DialogResult.OK, () => Ui.Call(_form, "btnSignOnTest_Click", null, EventArgs.Empty));
                Assert.Contains("Invalid user ID or password", _form.txtLog.Text);
                Assert.Single(shown, m => m.EndsWith(" failed. See the Log tab for details."));
            }
        }

        [Fact]
        public void TheWindowsPlaceAndTheLastSettingsFileAreKeptBetweenStarts()
        {
            // These write the application's user settings, which stay in place after the test
            // ends.
            Properties.Settings.Default.WindowState = "Normal";
            Properties.Settings.Default.Location = new Point(30, 40);
            Properties.Settings.Default.Size = new Size(700, 500);
            // RestoreFormState places the form from the stored location and size.
            Ui.Call(_form, "RestoreFormState");
            Assert.Equal(new Rectangle(30, 40, 700, 500), _form.DesktopBounds);

            _form.DesktopBounds = new Rectangle(50, 60, 720, 520);
            Ui.Call(_form, "SaveFormState");
            var file = SettingsFile(new Settings());
            Open(file);
            Ui.Call(_form, "SaveSettings");
            // Reload discards the in-memory values and rereads the stored ones, so the asserts
            // below show that the place and the file name were saved, not just set.
            Properties.Settings.Default.Reload();
            Assert.Equal(new Point(50, 60), Properties.Settings.Default.Location);
            Assert.Equal(new Size(720, 520), Properties.Settings.Default.Size);
            Assert.Equal(file, Properties.Settings.Default.LAST_XML_FILE);
        }

        [Fact]
        public void AboutAndCheckForUpdatesShowThisBuild()
        {
            var texts = new List<string>();
            // Collects the texts of every control on a dialog, then closes it with OK.
            void Read(Form dialog)
            {
                texts.AddRange(dialog.Controls.Cast<Control>().Select(c => c.Text));
                dialog.DialogResult = DialogResult.OK;
            }
            // Answer returns dialog titles, and the About handler opens just this one dialog.
            Assert.Equal(new[] {"About Download Rates"}, Ui.Answer(DialogResult.OK, () => Ui.Call(_form, "AboutToolStripMenuItem_Click", null, EventArgs.Empty), Read));
            Ui.Answer(DialogResult.OK, () => Ui.Call(_form, "checkForProductUpdatesToolStripMenuItem_Click", null, EventArgs.Empty), Read);
            // texts holds the controls of both dialogs, so these asserts pass whichever of the two
            // shows each value.
            Assert.Contains("Version " + Helper.AssemblyVersion, texts);
            Assert.Contains(Helper.BuildNumber, texts);
            Assert.Contains(Properties.Settings.Default.URLLansaTra, texts);
        }
    }
}
