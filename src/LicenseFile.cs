/*
 * Holds a licensee name and a license key that XmlSerializer reads and writes under a LicenseFile
 * root element; both start out empty.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace DownloadRates
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot(ElementName = "LicenseFile")]
    public class LicenseFile
    {
        public LicenseFile()
        {
            Licensee = String.Empty;
            LicenseKey = String.Empty;
        }

        [XmlElement("Licensee")]
        public string Licensee { get; set; }
        private string _licenseKey;
        [XmlElement("LicenseKey")]
        public string LicenseKey
        {
            get { return _licenseKey;}
            // Hyphens are stripped on each assignment, deserialization included, so "AB-CD" is
            // stored as "ABCD"; null stays null.
            set { _licenseKey = value?.Replace("-", string.Empty); }
        }
    }
}
