/*
 * Carries the status record of a download run, serialized as XML under a processMessage root with
 * one lowercase element per property. Type defaults to "Download Rates", the other text fields to
 * empty strings, and both times to the local time at construction, so Timeend equals Timestart
 * until it is assigned.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace DownloadRates
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot(ElementName = "processMessage")]
    public class ProcessMessage
    {
        public ProcessMessage()
        {
            ID = String.Empty;
            Type = "Download Rates";
            Status = string.Empty;
            Version = string.Empty;
            Servername = string.Empty;
            Provider = string.Empty;
            Jobname = string.Empty;
            Timestart = DateTime.Now;
            Timeend = DateTime.Now;
        }

        [XmlElement("id")]
        public string ID { get; set; }

        [XmlElement("type")]
        public string Type { get; set; }

        [XmlElement("status")]
        public string Status { get; set; }

        [XmlElement("version")]
        public string Version { get; set; }

        [XmlElement("servername")]
        public string Servername { get; set; }

        [XmlElement("jobname")]
        public string Jobname { get; set; }

        [XmlElement("timestart")]
        public DateTime Timestart { get; set; }

        [XmlElement("timeend")]
        public DateTime Timeend { get; set; }

        /// <summary>
        /// Licensee and LicenseKey are not set by the constructor and stay null until assigned;
        /// XmlSerializer writes no element for a null string.
        /// </summary>
        [XmlElement("licensee")]
        public string Licensee { get; set; }

        [XmlElement("licensekey")]
        public string LicenseKey { get; set; }

        [XmlElement("provider")]
        public string Provider { get; set; }
    }
}
