/*
 * Describes the JSON answer of the Monetary Authority of Singapore's exchange-rate search so that
 * Json.NET can deserialize it in one call. The top object holds a success flag and a result. The
 * result holds a list of records, and each record carries one day's rates into SGD, keyed by
 * currency pair.
 */
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;

namespace DownloadRates
{
    /// <summary>
    /// The Monetary Authority of Singapore's answer: a success flag and the day's record of rates
    /// into SGD, as strings; those ending in _100 are per 100 units of the foreign currency.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class MonetaryAuthorityOfSingaporeRate
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        public MonetaryAuthorityOfSingaporeResult result { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class MonetaryAuthorityOfSingaporeResult
    {
        /// <summary>
        /// Json.NET fills this list from the "records" array. When the answer has no such array the
        /// list stays null, so check it before looping.
        /// </summary>
        [JsonProperty("records")]
        public List<MonetaryAuthorityOfSingaporeExchangeRate> ExchangeRates { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class MonetaryAuthorityOfSingaporeExchangeRate
    {
        /// <summary>
        /// Json.NET binds each of these properties to the JSON key of the same lowercase name. A
        /// rate absent from a record stays null. The values arrive as text and must be parsed
        /// before any arithmetic.
        /// </summary>
        public string eur_sgd { get; set; }
        public string gbp_sgd { get; set; }
        public string usd_sgd { get; set; }
        public string aud_sgd { get; set; }
        public string cad_sgd { get; set; }
        public string cny_sgd_100 { get; set; }
        public string hkd_sgd_100 { get; set; }
        public string inr_sgd_100 { get; set; }
        public string idr_sgd_100 { get; set; }
        public string jpy_sgd_100 { get; set; }
        public string krw_sgd_100 { get; set; }
        public string myr_sgd_100 { get; set; }
        public string twd_sgd_100 { get; set; }
        public string nzd_sgd { get; set; }
        public string php_sgd_100 { get; set; }
        public string qar_sgd_100 { get; set; }
        public string sar_sgd_100 { get; set; }
        public string chf_sgd { get; set; }
        public string thb_sgd_100 { get; set; }
        public string aed_sgd_100 { get; set; }
        public string vnd_sgd_100 { get; set; }
    }
}
