using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using Xunit;

namespace DownloadRates.Tests
{
    /// <summary>
    /// The program's start and its licence: its load checks in an unattended run, and the licence
    /// dialog, which refuses a key the maker's licence service does not accept.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Runs DownloadRates.exe under Mono with one argument, as a scheduled task does; returns the
        /// exit code and what the event log kept. The user's settings are kept under dataHome.
        /// </summary>
        private static Tuple<int, string> RunUnattended(string settingsFile, string sharedData, string dataHome = null)
        {
            var eventLog = Path.Combine(Path.GetTempPath(), "eventlog-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Sage.Here, "DownloadRates.exe") + "\" \"" + settingsFile + "\"")
            {
                UseShellExecute = false, WorkingDirectory = Sage.Here
            };
            start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + eventLog;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (dataHome != null) start.EnvironmentVariables["XDG_DATA_HOME"] = dataHome;
            start.EnvironmentVariables.Remove("SAGE300_SHARED_DATA");
            if (sharedData != null) start.EnvironmentVariables["SAGE300_SHARED_DATA"] = sharedData;
            using (var process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000));
                var entries = Directory.Exists(eventLog)
                    ? string.Join("\n", Directory.GetFiles(eventLog, "*", SearchOption.AllDirectories).Select(File.ReadAllText))
                    : string.Empty;
                if (Directory.Exists(eventLog)) Directory.Delete(eventLog, true);
                return Tuple.Create(process.ExitCode, entries);
            }
        }

        [Fact]
        public void AnUnattendedRunWithAMissingSettingsFileExitsWithTwo()
        {
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "settings.xml");
            var run = RunUnattended(missing, null);
            Assert.Equal(2, run.Item1);
            Assert.Contains(missing, run.Item2);
        }

        [Fact]
        public void TheLoadChecksStopAtSage300ThenAtTheChilkatUnlock()
        {
            using (var sage = new Sage())
            {
                var file = Path.Combine(sage.Folder, "settings.xml");
                using (var writer = new StreamWriter(file)) new XmlSerializer(typeof(Settings)).Serialize(writer, new Settings());

                var run = RunUnattended(file, null);
                Assert.Equal(2, run.Item1);
                Assert.Contains("Sage 300 is not installed", run.Item2);

                var dataHome = Path.Combine(sage.Folder, "home");
                run = RunUnattended(file, sage.Folder, dataHome);
                Assert.Equal(2, run.Item1);
                Assert.Contains("Cannot unlock ChilkatDotNet.dll", run.Item2);
                Assert.DoesNotContain("Sage 300 is not installed", run.Item2);
                // The load saves the cleared upgrade flag before its checks, into the user's settings.
                var userConfig = XDocument.Load(Directory.GetFiles(dataHome, "user.config", SearchOption.AllDirectories).Single());
                Assert.Equal("False", userConfig.Descendants("setting").Single(e => (string)e.Attribute("name") == "UpgradeRequired").Value);
            }
        }

        [Fact]
        public void ARefusedKeyLeavesTheLicenseAsItWasAndTheLicenseFileKeepsTheKey()
        {
            var data = new License.LicenseData {Licensee = "Company Inc.", LicenseKey = "ABCDE-FGHIJ-KLMNO"};
            var dialog = new License(data);
            var stayedOpen = false;
            // The clicks are posted, so that the message box that OK opens is answered in turn.
            var shown = Ui.Answer(DialogResult.OK, () => dialog.ShowDialog(), d => d.BeginInvoke((Action)(() =>
            {
                dialog.txtLicensee.Text = "Mistyped Inc.";
                dialog.txtLicenseKey.Text = "ZZZZZ-YYYYY-XXXXX";
                dialog.btnOK.PerformClick();
                stayedOpen = dialog.DialogResult == DialogResult.None;
                dialog.btnCancel.PerformClick();
            })));
            Assert.Equal("License Information", shown[0]);
            Assert.StartsWith("The license key is not valid for ", shown[1]);
            Assert.Equal(2, shown.Count);
            Assert.True(stayedOpen);
            Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
            Assert.Equal("Company Inc.", data.Licensee);
            Assert.Equal("ABCDEFGHIJKLMNO", data.LicenseKey);
            Assert.Equal("ABCDE-FGHIJ-KLMNO", data.FormattedLicenseKey);

            using (var form = new Form1())
            {
                Ui.Set(form, "_licenseData", data);
                Assert.True((bool)Ui.Call(form, "SaveLicense"));
                var read = (License.LicenseData)Ui.Call(form, "ReadLicense");
                Assert.Equal("ABCDEFGHIJKLMNO", read.LicenseKey);
                // Only a key of the older, licensee-based method keeps its licensee in the file.
                Assert.Equal(string.Empty, read.Licensee);
            }
        }
    }
}
