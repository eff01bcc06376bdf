using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace DownloadRates
{
    /// <summary>
    /// Help > Check for Updates: this build's number and date, and the maker's home page, where
    /// builds are published.
    /// </summary>
    public partial class CheckForUpdates : Form
    {
        public CheckForUpdates(DateTime buildDate)
        {
            InitializeComponent();
            Text = Application.ProductName;
            lblBuild.Text = Helper.BuildNumber;
            lblBuildDate.Text = string.Format("This build was created on {0:D}. Newer builds are published on the home page:", buildDate);
            lnkHomePage.Text = Properties.Settings.Default.URLLansaTra;
        }

        private void lnkHomePage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            lnkHomePage.LinkVisited = true;
            Process.Start(Properties.Settings.Default.URLLansaTra);
        }
    }
}
