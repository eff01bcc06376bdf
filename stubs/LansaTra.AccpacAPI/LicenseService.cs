// Stand-in for the maker's licence service, reached through its LansaTra.AccpacAPI library, which
// can't be had here. Whether a key is valid, for which product and until when is the maker's to say;
// this stand-in refuses every key.
using System;

namespace LansaTra.AccpacAPI
{
    public enum LicenseStatus
    {
        Valid,
        Invalid,
        OtherProduct
    }

    public class LicenseCheck
    {
        public LicenseStatus Status { get; set; }
        public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// The key was accepted by the older method, checked against the licensee.
        /// </summary>
        public bool OldMethod { get; set; }
    }

    public static class LicenseService
    {
        public static LicenseCheck Check(string product, string licensee, string licenseKey)
        {
            return new LicenseCheck {Status = LicenseStatus.Invalid, ExpiryDate = DateTime.MinValue};
        }
    }
}
