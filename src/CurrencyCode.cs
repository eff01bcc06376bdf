/*
 * Holds the currency table read from XML. Each CurrencyCode entry pairs a country with a currency
 * code and an optional coverage prefix. CurrencyList finds an entry in one of two ways: by exact
 * code through a lazily built index, or by matching a coverage text against those prefixes.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace DownloadRates
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot(ElementName = "CURRENCY")]
    public class CurrencyCode
    {
        public CurrencyCode()
        {
            Country = string.Empty;
            Code = string.Empty;
            USFedCoverage = string.Empty;
        }

        //  <CURRENCY>
        //    <COUNTRY>Australia</COUNTRY>
        //    <CODE>AUD</CODE>
        //  </CURRENCY>

        [XmlElement("COUNTRY")]
        public string Country { get; set; }

        [XmlElement("CODE")]
        public string Code { get; set; }

        [XmlElement("USFED_COVERAGE")]
        public string USFedCoverage { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot(ElementName = "CURRENCYCODES")]
    public class CurrencyList
    {
        /// <summary>
        /// Index from Code to position in CurrencyCodes. It is built on the first GetCurrencyCode
        /// call and never rebuilt, so entries added or edited afterwards are not seen by that
        /// lookup.
        /// </summary>
        private Dictionary<string, int> _dCurrencyCodes;
        public CurrencyList()
        {
            _dCurrencyCodes = null;
        }

        [XmlElement("CURRENCY")]
        public List<CurrencyCode> CurrencyCodes { get; set; }

        /// <summary>
        /// CurrencyCodes must be filled before the first call. The lookup is exact and
        /// case-sensitive, and an unknown code returns null.
        /// </summary>
        public CurrencyCode GetCurrencyCode(string sCurrency)
        {
            if (_dCurrencyCodes == null)
            {
                _dCurrencyCodes = new Dictionary<string, int>();
                for (var i = 0; i < CurrencyCodes.Count; i++)
                {
                    // When two entries share a code, the later one replaces the earlier. With AUD
                    // at position 0 and again at position 3, the index maps AUD to 3.
                    if (_dCurrencyCodes.ContainsKey(CurrencyCodes[i].Code))
                    {
                        _dCurrencyCodes.Remove(CurrencyCodes[i].Code);
                    }
                    _dCurrencyCodes.Add(CurrencyCodes[i].Code, i);
                }
            }
            return (!_dCurrencyCodes.ContainsKey(sCurrency) ? null : CurrencyCodes[_dCurrencyCodes[sCurrency]]);
        }

        /// <summary>
        /// Returns the first entry, in list order, whose non-blank USFedCoverage is a
        /// case-insensitive prefix of the trimmed coverage. Entries with blank coverage are
        /// skipped, and null or empty input returns null. For example " Euro Area " matches an
        /// entry whose coverage is "EURO".
        /// </summary>
        public CurrencyCode GetUSFedCurrencyCode(string coverage)
        {
            if (string.IsNullOrEmpty(coverage))
            {
                return null;
            }
            foreach (var code in CurrencyCodes)
            {
                if (!string.IsNullOrEmpty(code.USFedCoverage.Trim()))
                {
                    if (coverage.Trim().StartsWith(code.USFedCoverage.Trim(), System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return code;
                    }
                }
            }
            return null;
        }

    }
}
