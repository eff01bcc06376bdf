/*
 * Pairs a from-code with a to-code for XML settings and also serves as an equality comparer over
 * such pairs. Changed records edits made after construction; the constructor resets it because its
 * own assignments would otherwise set it.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace DownloadRates
{
    /// <summary>
    /// Maps an ISO 4217 currency code to the code that the Sage 300 company uses for it.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot(ElementName = "CURRENCYCODEMAPPINGS")]
    public class CurrencyCodeMapping : IEqualityComparer<CurrencyCodeMapping>
    {
        private string _fromCurrencyCode;
        private string _toCurrencyCode;

        public CurrencyCodeMapping()
        {
            FromCurrencyCode = string.Empty;
            ToCurrencyCode = string.Empty;
            Changed = false;
        }

        [XmlElement("FROMCURRENCYCODE")]
        public string FromCurrencyCode
        {
            get => _fromCurrencyCode;
            set
            {
                // A null old value always counts as a change, even when the new value is also
                // null.
                if (_fromCurrencyCode != null)
                    SetChanged(_fromCurrencyCode != value);
                else
                    SetChanged(true);
                _fromCurrencyCode = value;
            }
        }

        [XmlElement("TOCURRENCYCODE")]
        public string ToCurrencyCode
        {
            get => _toCurrencyCode;
            set
            {
                if (_toCurrencyCode != null)
                    SetChanged(_toCurrencyCode != value);
                else
                    SetChanged(true);
                _toCurrencyCode = value;
            }
        }

        [XmlIgnore] public bool Changed { get; set; }

        private void SetChanged(bool bChanged)
        {
            if (!bChanged) return;
            Changed = true;
        }

        /// <summary>
        /// Compares both codes ordinally and with case respected; two null references are equal,
        /// and a null against an object is not.
        /// </summary>
        public bool Equals(CurrencyCodeMapping x, CurrencyCodeMapping y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.FromCurrencyCode == y.FromCurrencyCode &&
                   x.ToCurrencyCode == y.ToCurrencyCode;
        }

        /// <summary>
        /// XOR of the two hashes, so a pair and its swap, such as USD→EUR and EUR→USD, hash alike
        /// but compare unequal; a null code hashes as 0.
        /// </summary>
        public int GetHashCode(CurrencyCodeMapping obj)
        {
            var hashFrom = null == obj.FromCurrencyCode ? 0 : obj.FromCurrencyCode.GetHashCode();
            var hashTo = null == obj.ToCurrencyCode ? 0 : obj.ToCurrencyCode.GetHashCode();
            return hashFrom ^ hashTo;
        }
    }
}
