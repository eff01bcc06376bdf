/*
 * Holds the company and sign-in values serialized under the ACCPAC root element, with the password
 * kept only as encrypted bytes, which the XML serializer writes as base64. Each setter raises
 * Changed when the value differs or when the old value was null, and nothing here clears it, so an
 * instance made by the constructor already reports Changed as true. ClearPassword is the
 * plain-text view of the password: it encrypts on set and decrypts on get.
 */
using System.Xml.Serialization;

namespace DownloadRates
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot(ElementName = "ACCPAC")]
    public class AccpacSettings
    {
        private string _companyId;
        private string _companyname;
        private string _userid;
        private byte[] _password;

        public AccpacSettings()
        {
            CompanyId = Properties.Settings.Default.DEFAULT_ACCPAC_COMPANY_ID;
            CompanyName = string.Empty;
            Userid = Properties.Settings.Default.DEFAULT_ACCPAC_USER_ID;
            ClearPassword = Properties.Settings.Default.DEFAULT_ACCPAC_PASSWORD;
        }

        [XmlElement("COMPANYID")]
        public string CompanyId // Company Code
        {
            get => _companyId;
            set
            {
                if (_companyId != null)
                    SetChanged(_companyId != value);
                else
                    SetChanged(true);
                _companyId = value;
            }
        }

        [XmlElement("COMPANYNAME")]
        public string CompanyName // Company Name
        {
            get => _companyname;
            set
            {
                if (_companyname != null)
                    SetChanged(_companyname != value);
                else
                    SetChanged(true);
                _companyname = value;
            }
        }

        [XmlElement("USERID")]
        public string Userid
        {
            get => _userid;
            set
            {
                if (_userid != null)
                    SetChanged(_userid != value);
                else
                    SetChanged(true);
                _userid = value;
            }
        }

        [XmlElement("PASSWORD")]
        public byte[] Password
        {
            get => _password;
            set
            {
                // Passwords are compared after decrypting both sides, so two different encryptions
                // of the same text do not count as a change; a null on either side always counts
                // as one.
                if (_password != null && value != null)
                    SetChanged(!TripleDES.Decrypt(_password).Equals(TripleDES.Decrypt(value)));
                else
                    SetChanged(true);
                _password = value;
            }
        }

        [XmlIgnore]
        public string ClearPassword
        {
            // A null Password reads as an empty string instead of being decrypted.
            get => (Password == null) ? string.Empty : TripleDES.Decrypt(Password);
            set => Password = TripleDES.Encrypt(value);
        }

        [XmlIgnore] public bool Changed { get; set; }

        private void SetChanged(bool bChanged)
        {
            if (!bChanged) return;
            Changed = true;
        }
    }
}
