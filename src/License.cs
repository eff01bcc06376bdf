using System;
using System.Linq;
using System.Windows.Forms;
using LansaTra.AccpacAPI;

namespace DownloadRates
{
    /// <summary>
    /// Asks for the licensee and the license key. OK keeps the dialog open, with the reason shown,
    /// until the maker's license service accepts the key.
    /// </summary>
    public partial class License : Form
    {
        private readonly LicenseData _licenseData;

        public License(LicenseData licenseData)
        {
            InitializeComponent();
            _licenseData = licenseData;
            Text = Properties.Resources.TITLE_LICENSE_FORM;
            txtLicensee.Text = licenseData.Licensee;
            txtLicenseKey.Text = licenseData.FormattedLicenseKey;
        }

        /// <summary>
        /// The typed licensee and key are checked on their own; only an accepted key is put into the
        /// license data, so a refused one leaves it as it was.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            var typed = new LicenseData {Licensee = txtLicensee.Text.Trim(), LicenseKey = txtLicenseKey.Text.Trim()};
            string message = null;
            if (!typed.Activated())
                message = typed.ForAnotherProduct
                    ? Properties.Resources.MSG_LICENSE_KEY_FOR_ANOTHER_PRODUCT
                    : Properties.Resources.MSG_INVALID_LICENSE_KEY;
            else if (typed.Expired())
                message = Properties.Resources.MSG_LICENSE_KEY_EXPIRED;
            if (message != null)
            {
                Logging.DisplayError(string.Format(message, Application.ProductName));
                return;
            }
            _licenseData.Licensee = typed.Licensee;
            _licenseData.LicenseKey = typed.LicenseKey;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The licensee and key, and what the maker's license service says of them.
        /// </summary>
        public class LicenseData
        {
            private string _licenseKey;

            public LicenseData()
            {
                Licensee = string.Empty;
                LicenseKey = string.Empty;
            }

            public string Licensee { get; set; }

            /// <summary>
            /// Dashes are stripped, as LicenseFile does.
            /// </summary>
            public string LicenseKey
            {
                get => _licenseKey;
                set => _licenseKey = value?.Replace("-", string.Empty);
            }

            /// <summary>
            /// The key in dash-separated groups of five characters.
            /// </summary>
            public string FormattedLicenseKey => LicenseKey == null
                ? null
                : string.Join("-", Enumerable.Range(0, (LicenseKey.Length + 4) / 5)
                    .Select(i => LicenseKey.Substring(i * 5, Math.Min(5, LicenseKey.Length - i * 5))));

            /// <summary>
            /// The key was accepted by the older method, checked against the licensee.
            /// </summary>
            public bool ActiveOldMethod => Check().OldMethod;

            public bool ForAnotherProduct => Check().Status == LicenseStatus.OtherProduct;

            private LicenseCheck Check()
            {
                return LicenseService.Check(Application.ProductName, Licensee, LicenseKey);
            }

            public bool Activated()
            {
                return Check().Status == LicenseStatus.Valid;
            }

            public bool Expired()
            {
                return Check().ExpiryDate < DateTime.Today;
            }

            /// <summary>
            /// True within graceDays of the expiry date; daysLeft is 0 on the last day, 1 the day
            /// before.
            /// </summary>
            public bool Expired(int graceDays, ref int daysLeft)
            {
                daysLeft = (Check().ExpiryDate - DateTime.Today).Days;
                return daysLeft >= 0 && daysLeft < graceDays;
            }
        }
    }
}
