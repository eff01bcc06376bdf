/*
 * Downloads the Bank Al-Maghrib daily rate list, turns it into rows quoted against MAD, and builds
 * one AccpacRateTable per enabled currency pair. Download calls DownloadRates once and shares the
 * resulting rows with every call to GetRates. GetRates derives a pair's rates directly when MAD is
 * one side of the pair, or otherwise by combining two MAD legs. Requests carry APIAccessKey as a
 * subscription-key header and are retried until Logging.BinaryExponentialBackoff gives up or the
 * user cancels. BankAlMaghribRate maps the JSON fields, and the Changed flag tracks differing
 * assignments to Url and APIAccessKey.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Reflection;

namespace DownloadRates
{
    /// <summary>
    /// One entry of the downloaded JSON array. DownloadRates divides Rate by DivideBy to get the
    /// rate it stores for the entry.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class BankAlMaghribRate
    {
        [JsonProperty("date")]
        public DateTime DateRate { get; set; }
        [JsonProperty("libDevise")]
        public string SourceCurrency { get; set; }
        [JsonProperty("moyen")]
        public decimal Rate { get; set; }
        [JsonProperty("uniteDevise")]
        public int DivideBy { get; set; }
    }


    public class BankAlMaghribSettings
    {
        /// <summary>
        /// Every downloaded row gets this code as its Source. GetRates uses it to choose between a
        /// direct lookup and triangulation.
        /// </summary>
        private const string CB_CURRENCY = "MAD";
        string _url;
        string _apiaccesskey;

        public BankAlMaghribSettings()
        {
            Url = Properties.Settings.Default.DEFAULT_BANK_AL_MAGHRIB_URL;
        }

        [XmlElement("URL")]
        public string Url
        {
            get { return _url; }
            set
            {
                SetChanged(_url!=value);
                _url = value;
            }
        }

        [XmlElement("APIACCESSKEY")]
        public string APIAccessKey
        {
            get { return _apiaccesskey; }
            set
            {
                SetChanged(_apiaccesskey != value);
                _apiaccesskey = value;
            }
        }

        /// <summary>
        /// Returns the downloaded rows, or null when the user cancels, the retries are exhausted,
        /// the list is null or empty, or any later step throws.
        /// </summary>
        private List<CbRate> DownloadRates(Logging log, string sRateSource)
        {
            int nestLevel = log.Nesting;
            try
            {
                List<CbRate> rates = new List<CbRate>();

                List<BankAlMaghribRate> bankAlMaghribRates = null;

                int errorTry = 0;
                log.Nesting++;
                // Each pass opens a new WebClient. Any exception, including a JSON parse error,
                // counts as one failed try, and a successful parse breaks out of the loop.
                while (!log.CancelButtonPressed)
                {
                    try
                    {
                        using (var client = new WebClient())
                        {
                            // A null key is sent as an empty header value rather than being left
                            // out.
                            client.Headers.Add("Ocp-Apim-Subscription-Key", APIAccessKey ?? "");
                            // The query always asks for the current local date from DateTime.Now,
                            // not for a date chosen by the caller.
                            var url = string.Format("{0}?dateCourbe={1:yyyy-MM-dd}", Url, DateTime.Now);

                            bankAlMaghribRates = JsonConvert.DeserializeObject<List<BankAlMaghribRate>>(client.DownloadString(url));
                        }
                        break;
                    }
                    catch (Exception e)
                    {
                        errorTry++;
                        log.Append("Download rates from " + sRateSource + " failed. Error=" + e.Message, EventLogEntryType.Warning);
                        if (!log.BinaryExponentialBackoff(errorTry))
                            return null;
                    }
                }
                // The loop also ends when cancel is pressed, so this check tells a cancel apart
                // from a successful break.
                if (log.CancelButtonPressed)
                    return null;

                if (bankAlMaghribRates == null || bankAlMaghribRates.Count < 1)
                {
                    // Nesting is restored before the message so that it appears at the caller's
                    // level.
                    log.Nesting = nestLevel;
                    log.Append("There were no rates downloaded " + sRateSource + ".");
                    return null;
                }

                foreach (BankAlMaghribRate item in bankAlMaghribRates)
                {
                    // Functional takes libDevise and Source is fixed to MAD. The rate is moyen
                    // divided by uniteDevise; for example, moyen 9.25 with uniteDevise 100 gives
                    // 0.0925.
                    CbRate r = new CbRate
                    {
                        Functional = item.SourceCurrency,
                        Source = CB_CURRENCY,
                        Rate = item.Rate / item.DivideBy,
                        RateDate = item.DateRate
                    };
                    // Rows whose rate works out to zero are dropped.
                    if (r.Rate != 0)
                        rates.Add(r);
                }
                return rates;
            }
            catch (Exception e)
            {
                log.Append("Download rates from " + sRateSource + " failed. Error=" + e.Message, EventLogEntryType.Error);
                return null;
            }
            finally
            {
                log.Nesting = nestLevel;
            }
        }

        /// <summary>
        /// Returns the rates for one pair, or null when none can be built. If MAD is one side of
        /// the pair, it first looks for rows matching the pair as given, flagged InvertRate. It
        /// then looks for rows matching the pair reversed, unflagged. Otherwise it triangulates
        /// through MAD.
        /// </summary>
        private static List<AccpacRate> GetRates(string functional, string source, decimal spread,
                                                 decimal adjustment, List<CbRate> cbRates, Logging log)
        {
            List<AccpacRate> ret = new List<AccpacRate>();

            if (functional.Equals(CB_CURRENCY) || source.Equals(CB_CURRENCY))
            {
                foreach (CbRate item in cbRates)
                {
                    if (item.Functional.Equals(functional, StringComparison.InvariantCultureIgnoreCase) &&
                        item.Source.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                    {
                        AccpacRate r = new AccpacRate
                        {
                            Source = item.Source,
                            ActualRate = item.Rate,
                            Date = item.RateDate,
                            Spread = spread,
                            InvertRate = true,
                            Adjustment = adjustment
                        };
                        ret.Add(r);
                    }
                }

                if (ret.Count > 0)
                    return ret;

                // Example: functional EUR with source MAD matches a EUR/MAD row in the first pass
                // and is inverted. Functional MAD with source EUR finds no row there, matches the
                // same row here and is used as it stands.
                foreach (CbRate item in cbRates)
                {
                    if (item.Functional.Equals(source, StringComparison.InvariantCultureIgnoreCase) &&
                        item.Source.Equals(functional, StringComparison.InvariantCultureIgnoreCase))
                    {
                        AccpacRate r = new AccpacRate
                        {
                            Source = item.Functional,
                            ActualRate = item.Rate,
                            Date = item.RateDate,
                            Spread = spread,
                            Adjustment = adjustment
                        };
                        ret.Add(r);
                    }
                }

                if (ret.Count > 0)
                    return ret;

                // Neither direction matched, so a warning is logged and Download skips the pair.
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_DOWNLOAD_RATE, source, functional),
                           EventLogEntryType.Warning);
                return null;
            }

            // The functional legs are MAD rows for the functional currency. They are flagged
            // InvertRate and relabelled with the requested source currency.
            List<AccpacRate> functionalLegs = new List<AccpacRate>();
            foreach (CbRate item in cbRates)
            {
                if (item.Source.Equals(CB_CURRENCY, StringComparison.InvariantCultureIgnoreCase) &&
                    item.Functional.Equals(functional, StringComparison.InvariantCultureIgnoreCase))
                {
                    AccpacRate r = new AccpacRate
                    {
                        Source = source,
                        ActualRate = item.Rate,
                        Date = item.RateDate,
                        Spread = spread,
                        InvertRate = true
                    };
                    functionalLegs.Add(r);
                }
            }

            if (functionalLegs.Count < 1)
            {
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_TRIANGULATE, source, functional));
                return null;
            }

            // The source legs are MAD rows for the source currency, used without inversion.
            List<AccpacRate> sourceLegs = new List<AccpacRate>();
            foreach (CbRate item in cbRates)
            {
                if (item.Source.Equals(CB_CURRENCY, StringComparison.InvariantCultureIgnoreCase) &&
                    item.Functional.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                {
                    AccpacRate r = new AccpacRate
                    {
                        Source = source,
                        ActualRate = item.Rate,
                        Date = item.RateDate,
                        Spread = spread
                    };
                    sourceLegs.Add(r);
                }
            }

            if (sourceLegs.Count < 1)
            {
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_TRIANGULATE, source, functional));
                return null;
            }

            foreach (AccpacRate functionalLeg in functionalLegs)
            {
                foreach (AccpacRate sourceLeg in sourceLegs)
                {
                    // Legs are paired only when their dates are equal. The first match wins, so
                    // each date in functionalLegs gives at most one cross rate.
                    if (!functionalLeg.Date.Equals(sourceLeg.Date))
                        continue;

                    // The cross rate is the product of the two legs' Rate values and takes the
                    // functional leg's date. Spread is set on the legs and on the result, but
                    // Adjustment only on the result.
                    AccpacRate crossRate = new AccpacRate
                    {
                        Source = source,
                        ActualRate = functionalLeg.Rate * sourceLeg.Rate,
                        Date = functionalLeg.Date,
                        Spread = spread
                    };
                    // The two log lines record both legs and the resulting cross rate, so the
                    // derivation can be traced from the rate itself.
                    crossRate.Log.Add(string.Format(Properties.Resources.MSG_TRIANGULATE_LINE1, functionalLeg.FormattedRate, CB_CURRENCY,
                                            functional));
                    crossRate.Log.Add(string.Format(Properties.Resources.MSG_TRIANGULATE_LINE2,
                                            sourceLeg.FormattedRate, sourceLeg.Source, CB_CURRENCY, crossRate.FormattedRate, source,
                                            functional));
                    crossRate.Adjustment = adjustment;
                    ret.Add(crossRate);
                    break;
                }
            }

            // If no dates coincide, no cross rate exists and null is returned without a message.
            if (ret.Count <= 0)
                return null;

            return ret;
        }

        /// <summary>
        /// Downloads once and reuses the rows for every pair, so a failed download returns null for
        /// all pairs. Disabled pairs and pairs without rates get no table.
        /// </summary>
        public List<AccpacRateTable> Download(List<CurrencyRate> currencyRates, Logging log, string sRateSource)
        {
            List<CbRate> cbRates = DownloadRates(log, sRateSource);
            if (cbRates == null)
                return null;

            List<AccpacRateTable> tables = new List<AccpacRateTable>();

            foreach (CurrencyRate r in currencyRates)
            {
                if (!r.Enabled)
                    continue;

                List<AccpacRate> rates = GetRates(r.Functional, r.Source, r.Spread, r.Adjustment, cbRates, log);
                if (rates == null || rates.Count <= 0)
                    continue;
                // Each table uses exact date matching and the multiply operator, and takes the
                // pair's Ratetype as its RateType.
                AccpacRateTable table = new AccpacRateTable
                {
                    Functional = r.Functional,
                    RateOperator = AccpacRateTable.RateOperators.Multiply,
                    Description = Properties.Resources.BANK_AL_MAGHRIB_RATE_TABLE_DESCRIPTION,
                    RateSource = Properties.Resources.BANK_AL_MAGHRIB_RATE_SOURCE,
                    Matching = AccpacRateTable.DateMatching.Exact,
                    RateType = r.Ratetype,
                    Rates = rates
                };
                tables.Add(table);
            }

            // Null, not an empty list, signals that no table was produced.
            if (tables.Count <= 0)
                return null;

            return tables;
        }

        /// <summary>
        /// Not serialized. Only SetChanged sets it, and only to true.
        /// </summary>
        [XmlIgnore]
        public bool Changed { get; set; }

        private void SetChanged(bool bChanged)
        {
            if (!bChanged)
                return;

            Changed = true;
        }
    }
}
