/*
 * Downloads the Reserve Bank of Australia exchange-rate feed and turns it into rate tables for the
 * currency pairs the caller enables. Download is the entry point: it calls DownloadRates once to
 * fetch every cb:exchangeRate entry into CbRate records, then calls GetRates for each pair, which
 * picks a direct, reversed or cross rate through AUD. Url is the only serialized setting, and its
 * setter feeds SetChanged, which can raise Changed but never clears it. DownloadRates saves
 * log.Nesting on entry and restores it in finally, so log indentation survives early returns and
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DownloadRates
{
    /// <summary>
    /// The Reserve Bank of Australia's exchange-rate feed (RSS-CB 1.2), with AUD as the home
    /// currency. Each value is units of the target currency for one Australian dollar.
    /// </summary>
    public class BankOfAustraliaSettings
    {
        string _url;
        /// <summary>
        /// Home currency of this bank, used as the pivot for cross rates.
        /// </summary>
        private const string CB_CURRENCY = "AUD";

        public BankOfAustraliaSettings()
        {
            // Because _url is still null here, assigning a non-null default counts as a change and
            // leaves Changed true on a freshly built object.
            Url = Properties.Settings.Default.DEFAULT_BANK_OF_AUSTRALIA_URL;
        }

        [XmlElement("URL")]
        public string Url
        {
            get { return _url; }
            set
            {
                // The comparison runs before the assignment, so setting the same value again
                // leaves Changed as it was.
                SetChanged(_url != value);
                _url = value;
            }
        }

        private static string DownloadLogFile
        {
            get { return Path.Combine(Settings.ApplicationLogFolder, "BankOfAustralia.log"); }
        }

        private static string SessionLogFile
        {
            get { return Path.Combine(Settings.ApplicationLogFolder, "BankOfAustraliaSession.log"); }
        }

        /// <summary>
        /// Clears the previous run's Chilkat log before a new download; any failure to delete, such
        /// as a locked file, is swallowed so logging never stops the download.
        /// </summary>
        private static void DeleteFile(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fetches the feed from Url and flattens it into CbRate records. Returns null on cancel,
        /// when retries run out, when the document has no root element, or on any other exception;
        /// otherwise it returns a list that may be empty if no entry carried a nonzero rate.
        /// </summary>
        private List<CbRate> DownloadRates(Logging log, string sRateSource)
        {
            int nestLevel = log.Nesting;
            try
            {
                List<CbRate> rates = new List<CbRate>();

                log.Nesting++;
                Chilkat.Http http = new Chilkat.Http {UserAgent = "curl"};
                XmlDocument doc = new XmlDocument();

                int errorTry = 0;
                DeleteFile(DownloadLogFile);
                DeleteFile(SessionLogFile);
                http.DebugLogFilePath = DownloadLogFile;
                http.SessionLogFilename = SessionLogFile;
                http.VerboseLogging = true;

                // Loops until one download parses as XML; a failed request and a malformed body
                // both land in the catch below and are retried alike, with the running failure
                // count deciding through BinaryExponentialBackoff whether to wait or give up.
                while (!log.CancelButtonPressed)
                {
                    try
                    {
                        string responseDoc = http.QuickGetStr(Url);
                        // QuickGetStr reports failure through LastMethodSuccess rather than by
                        // throwing, so the failure is turned into an exception to share the retry
                        // path.
                        if (!http.LastMethodSuccess)
                        {
                            throw new Exception(string.Format("Request failed. Error Code={0}",
                                                              http.ConnectFailReason));
                        }
                        doc.LoadXml(responseDoc);
                        break;
                    }
                    catch (Exception e)
                    {
                        errorTry++;
                        log.Append("Download rates from " + sRateSource + " failed. Error=" + e.Message, EventLogEntryType.Warning);
                        if (!log.BinaryExponentialBackoff(errorTry))
                        {
                            log.Append("See log file '" + http.DebugLogFilePath + "' for details.");
                            return null;
                        }
                    }
                }
                // The loop ends either by the break after a good parse or by cancellation; only
                // cancellation leaves doc unloaded, so it is checked here.
                if (log.CancelButtonPressed)
                    return null;

                XmlNode node = doc.DocumentElement;
                if (node == null)
                {
                    // Restored before logging so the message appears at the caller's nesting
                    // level, not the indented one.
                    log.Nesting = nestLevel;
                    log.Append("There were no rates downloaded " + sRateSource + ".");
                    return null;
                }

                // item, then cb:statistics, then cb:exchangeRate, then cb:observation (cb:value),
                // currencies and cb:observationPeriod (cb:period).
                foreach (XmlNode item in node.ChildNodes)
                {
                    // Names are compared with their prefix included and with case ignored, and
                    // only item elements that are direct children of the root are visited.
                    if (!item.Name.Equals("item", StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    foreach (XmlNode statistics in item.ChildNodes)
                    {
                        if (!statistics.Name.Equals("cb:statistics", StringComparison.InvariantCultureIgnoreCase))
                            continue;

                        foreach (XmlNode exchangeRate in statistics.ChildNodes)
                        {
                            if (!exchangeRate.Name.Equals("cb:exchangeRate", StringComparison.InvariantCultureIgnoreCase))
                                continue;

                            CbRate r = new CbRate();
                            foreach (XmlNode field in exchangeRate.ChildNodes)
                            {
                                switch (field.Name.ToLower())
                                {
                                    case "cb:observation":
                                        // Invariant culture makes the period the decimal separator
                                        // whatever the machine's regional settings, so "0.6523"
                                        // parses to 0.6523.
                                        r.Rate = Convert.ToDecimal(field["cb:value"].InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "cb:basecurrency":
                                        // Takes the text of the first child; a code longer than
                                        // three characters is cut to its first three, so "AUDX"
                                        // becomes "AUD".
                                        r.Source = field.ChildNodes[0].Value;
                                        if (r.Source.Length > 3)
                                            r.Source = r.Source.Substring(0, 3);
                                        break;
                                    case "cb:targetcurrency":
                                        r.Functional = field.ChildNodes[0].Value;
                                        if (r.Functional.Length > 3)
                                            r.Functional = r.Functional.Substring(0, 3);
                                        break;
                                    case "cb:observationperiod":
                                        r.RateDate = Convert.ToDateTime(field["cb:period"].InnerText, CultureInfo.InvariantCulture);
                                        break;
                                }
                            }

                            // Only nonzero rates are kept, so a zero value never reaches GetRates
                            // or a cross-rate product.
                            if (r.Rate != 0)
                                rates.Add(r);
                        }
                    }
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
        /// Copies the rate and date from the feed entry; the Source label is passed in because
        /// callers tag the result with the requested source code, which is not always the entry's
        /// own.
        /// </summary>
        private static AccpacRate NewRate(string source, CbRate item, decimal spread)
        {
            return new AccpacRate {Source = source, ActualRate = item.Rate, Date = item.RateDate, Spread = spread};
        }

        /// <summary>
        /// Direct pair, then reversed pair, then a cross rate through the home currency, as the Bank
        /// of Canada's rates are read; the pair's value runs the other way, so the reversed pair is
        /// the one inverted. Returns null when no rate is found.
        /// </summary>
        private static List<AccpacRate> GetRates(string functional, string source, decimal spread, decimal adjustment, List<CbRate> cbRates, Logging log)
        {
            List<AccpacRate> ret = new List<AccpacRate>();

            // When AUD is one side of the pair, the feed can quote it without a cross rate. If
            // both sides are AUD, no entry matches either loop, and the method logs a warning and
            // returns null.
            if (functional.Equals(CB_CURRENCY) || source.Equals(CB_CURRENCY))
            {
                foreach (CbRate item in cbRates)
                {
                    // Every matching entry is kept, one per observation date, so a feed with
                    // several periods yields several rates.
                    if (item.Functional.Equals(functional, StringComparison.InvariantCultureIgnoreCase) &&
                        item.Source.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                    {
                        AccpacRate r = NewRate(item.Source, item, spread);
                        r.Adjustment = adjustment;
                        ret.Add(r);
                    }
                }

                if (ret.Count > 0)
                    return ret;

                foreach (CbRate item in cbRates)
                {
                    if (item.Functional.Equals(source, StringComparison.InvariantCultureIgnoreCase) &&
                        item.Source.Equals(functional, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // item.Functional here equals the requested source, so the label matches
                        // the direct branch; InvertRate marks that the stored value runs the other
                        // way.
                        AccpacRate r = NewRate(item.Functional, item, spread);
                        r.InvertRate = true;
                        r.Adjustment = adjustment;
                        ret.Add(r);
                    }
                }

                if (ret.Count > 0)
                    return ret;

                log.Append(string.Format(Properties.Resources.MSG_CANNOT_DOWNLOAD_RATE, source, functional), EventLogEntryType.Warning);
                return null;
            }

            // Cross rate: the home-to-functional leg, times the home-to-source leg inverted.
            List<AccpacRate> functionalLegs = new List<AccpacRate>();
            List<AccpacRate> sourceLegs = new List<AccpacRate>();
            // Only entries quoted from AUD are used as legs, and both kinds of leg are labelled
            // with the requested source.
            foreach (CbRate item in cbRates)
            {
                if (!item.Source.Equals(CB_CURRENCY, StringComparison.InvariantCultureIgnoreCase))
                    continue;
                if (item.Functional.Equals(functional, StringComparison.InvariantCultureIgnoreCase))
                    functionalLegs.Add(NewRate(source, item, spread));
                if (item.Functional.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                {
                    AccpacRate r = NewRate(source, item, spread);
                    r.InvertRate = true;
                    sourceLegs.Add(r);
                }
            }

            // Both legs are needed; if either is missing, the pair cannot be triangulated and null
            // is returned after a log line.
            if (functionalLegs.Count < 1 || sourceLegs.Count < 1)
            {
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_TRIANGULATE, source, functional));
                return null;
            }

            // Legs are paired by exact date: each functional leg takes the first source leg with
            // the same date and then breaks, and a functional leg with no partner of the same date
            // produces nothing. With AUD-to-USD 0.65 and AUD-to-NZD 1.10 on one date, reading the
            // inverted leg as 1/1.10 gives 0.65 × 0.9091 ≈ 0.5909 USD per NZD.
            foreach (AccpacRate functionalLeg in functionalLegs)
            {
                foreach (AccpacRate sourceLeg in sourceLegs)
                {
                    if (!functionalLeg.Date.Equals(sourceLeg.Date))
                        continue;

                    AccpacRate crossRate = new AccpacRate
                    {
                        Source = source,
                        ActualRate = functionalLeg.Rate * sourceLeg.Rate,
                        Date = functionalLeg.Date,
                        Spread = spread
                    };
                    crossRate.Log.Add(string.Format(Properties.Resources.MSG_TRIANGULATE_LINE1, functionalLeg.FormattedRate, CB_CURRENCY,
                                            functional));
                    crossRate.Log.Add(string.Format(Properties.Resources.MSG_TRIANGULATE_LINE2,
                                            sourceLeg.FormattedRate, sourceLeg.Source, CB_CURRENCY, crossRate.FormattedRate, source, functional));
                    crossRate.Adjustment = adjustment;
                    ret.Add(crossRate);
                    break;
                }
            }

            // An empty list becomes null, so a triangulation where no dates lined up is reported
            // like a missing pair, though without its own log line.
            return ret.Count > 0 ? ret : null;
        }

        /// <summary>
        /// Disabled pairs and pairs without rates are skipped. Returns null if nothing at all was
        /// produced.
        /// </summary>
        public List<AccpacRateTable> Download(List<CurrencyRate> currencyRates, Logging log, string sRateSource)
        {
            // A failed or cancelled download aborts the whole run before any pair is tried.
            List<CbRate> cbRates = DownloadRates(log, sRateSource);
            if (cbRates == null)
                return null;

            List<AccpacRateTable> tables = new List<AccpacRateTable>();
            foreach (CurrencyRate r in currencyRates)
            {
                if (!r.Enabled)
                    continue;

                List<AccpacRate> rates = GetRates(r.Functional, r.Source, r.Spread, r.Adjustment, cbRates, log);
                // GetRates has already logged why a pair has no rate, except when the cross-rate
                // dates never matched.
                if (rates == null || rates.Count <= 0)
                    continue;

                // Every table uses Multiply and exact date matching, whichever of the direct,
                // reversed or cross paths produced its rates.
                tables.Add(new AccpacRateTable
                {
                    Functional = r.Functional,
                    RateOperator = AccpacRateTable.RateOperators.Multiply,
                    Description = Properties.Resources.BANK_OF_AUSTRALIA_RATE_TABLE_DESCRIPTION,
                    RateSource = Properties.Resources.BANK_OF_AUSTRALIA_RATE_SOURCE,
                    Matching = AccpacRateTable.DateMatching.Exact,
                    RateType = r.Ratetype,
                    Rates = rates
                });
            }

            return tables.Count > 0 ? tables : null;
        }

        [XmlIgnore]
        public bool Changed { get; set; }

        /// <summary>
        /// Only ever raises Changed; nothing in this class clears it.
        /// </summary>
        private void SetChanged(bool bChanged)
        {
            if (!bChanged)
                return;

            Changed = true;
        }
    }
}
