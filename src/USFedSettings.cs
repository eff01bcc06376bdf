/*
 * Downloads Federal Reserve exchange-rate feeds as XML, one request per wanted currency, and turns
 * the observations into rate tables for the enabled currency pairs a caller asks for. Download
 * calls DownloadRates, which fetches each currency listed both in the caller's CurrencyList and in
 * _urlMap and walks the XML into CbRate records with USD as source; GetRates then picks or
 * combines those records for each pair. Pairs involving USD use the records directly, inverted or
 * not, and other pairs are triangulated through USD date by date. Requests go through the Chilkat
 * Http class, which writes debug and session logs to two files under the application log folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Chilkat;

namespace DownloadRates
{
    public class USFedSettings
    {
        /// <summary>
        /// USD is the source currency of every record DownloadRates keeps and the pivot currency
        /// for triangulation.
        /// </summary>
        private const string CB_CURRENCY = "USD";
        private string _url;

        /// <summary>
        /// Since _url starts as null, this assignment goes through the setter and raises Changed
        /// whenever the default setting is not null.
        /// </summary>
        public USFedSettings()
        {
            Url = Properties.Settings.Default.DEFAULT_USFED_URL;
        }

        [XmlElement("URL")]
        public string Url
        {
            get { return _url; }
            // The comparison runs before the assignment, so reassigning the current value leaves
            // Changed as it was.
            set
            {
                SetChanged(_url != value);
                _url = value;
            }
        }


        /// <summary>
        /// Both paths are built on each read from Settings.ApplicationLogFolder with fixed file
        /// names.
        /// </summary>
        static string DownloadLogFile
        {
            get
            {
                return Path.Combine(Settings.ApplicationLogFolder, "USFederalReserve.log");
            }
        }

        static string SessionLogFile
        {
            get
            {
                return Path.Combine(Settings.ApplicationLogFolder, "USFederalReserveSession.log");
            }
        }
        /// <summary>
        /// Returns records for every currency in both currencyList and _urlMap, or null on
        /// cancellation, on a request that fails after retries, on a response without a root
        /// element, or on any exception, discarding records already read for other currencies. The
        /// log nesting level saved on entry is restored on every exit by the finally block.
        /// </summary>
        private List<CbRate> DownloadRates(Logging log, string sRateSource, CurrencyList currencyList)
        {

            int nEntryNesting = log.Nesting;
            try
            {
                var cbRates = new List<CbRate>();
                // Tracks the codes already fetched, so a code listed twice in currencyList is
                // downloaded once; codes not in _urlMap are skipped without a message.
                var processed = new Dictionary<string, string>();

                log.Nesting++;

                foreach (var currencyCode in currencyList.CurrencyCodes)
                {
                    if (_urlMap.ContainsKey(currencyCode.Code) && !processed.ContainsKey(currencyCode.Code))
                    {
                        //
                        //  Create a URL so we don't duplicate them
                        //
                        processed.Add(currencyCode.Code, _urlMap[currencyCode.Code]);

                        // Each currency gets a fresh Http object and XmlDocument, so no response
                        // or settings carry over between requests.
                        Http http = new Http();
                        http.UserAgent = "curl";
                        var doc = new XmlDocument();

                        //
                        //  Download the rates
                        //
                        int nCount = 0;
                        // Both log files are deleted before each currency is fetched so they do
                        // not keep output from earlier requests; a failed delete is ignored and
                        // the download goes on.
                        if (File.Exists(DownloadLogFile))
                        {
                            try
                            {
                                File.Delete(DownloadLogFile);
                            }
                            catch 
                            {}
                        }
                        if (File.Exists(SessionLogFile))
                        {
                            try
                            {
                                File.Delete(SessionLogFile);
                            }
                            catch
                            {}
                        }
                        http.DebugLogFilePath = DownloadLogFile;
                        http.SessionLogFilename = SessionLogFile;
                        http.VerboseLogging = true;
                        // Retries the same request until it succeeds or BinaryExponentialBackoff
                        // stops it; a body that is not well-formed XML throws from LoadXml and is
                        // retried just like a network failure.
                        for (;;)
                        {
                            if (log.CancelButtonPressed)
                                break;
                            try
                            {
                                var responseString = http.QuickGetStr(_urlMap[currencyCode.Code]);
                                // QuickGetStr reports failure through LastMethodSuccess rather
                                // than an exception, so this check turns a failed request into an
                                // exception for the retry logic below, with ConnectFailReason in
                                // the message.
                                if (!http.LastMethodSuccess)
                                    throw new Exception(string.Format("Request failed. Error Code={0}", http.ConnectFailReason));
                                doc.LoadXml(responseString);
                                break;
                            }
                            catch (Exception ex)
                            {
                                nCount++;
                                log.Append(
                                    "Download rates from " + sRateSource +
                                    " failed. Error=" + ex.Message, EventLogEntryType.Warning);
                                // When no retry follows, the whole download returns null even if
                                // other currencies have already been read.
                                if (log.BinaryExponentialBackoff(nCount))
                                    continue;
                                log.Nesting = nEntryNesting;
                                return null;
                            }
                        }

                        // A cancelled request leaves doc unloaded, so this return stops the run
                        // before it is read.
                        if (log.CancelButtonPressed)
                            return null;

                        XmlNode node = doc.DocumentElement;
                        // DocumentElement is null when the document has no root element; that case
                        // is logged without an explicit entry type and ends the download with
                        // null.
                        if (node == null)
                        {
                            log.Nesting = nEntryNesting;
                            log.Append("There were no rates downloaded " + sRateSource + ".");
                            return null;
                        }

                        // Walks root, item, cb:statistics, cb:otherStatistic, then the fields of
                        // each observation; names are matched as written, prefix included and case
                        // ignored, so the parse depends on the feed using the cb prefix.
                        foreach (XmlNode item in node.ChildNodes)
                        {
                            if (item.Name.Equals("item", StringComparison.InvariantCultureIgnoreCase))
                            {
                                foreach (XmlNode statistics in item.ChildNodes)
                                {
                                    if (statistics.Name.Equals("cb:statistics", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        foreach (XmlNode otherStatistic in statistics.ChildNodes)
                                        {
                                            if (
                                                otherStatistic.Name.Equals("cb:otherStatistic",
                                                    StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                // One CbRate per observation, filled from its child
                                                // elements in whatever order they appear.
                                                var cbRate = new CbRate();
                                                foreach (XmlNode field in otherStatistic.ChildNodes)
                                                {
                                                    CurrencyCode coverage = null;
                                                    switch (field.Name.ToLower())
                                                    {
                                                        case "cb:coverage":

                                                            // GetUSFedCurrencyCode maps the coverage text to a
                                                            // currency code; when it finds none, continue moves
                                                            // to the next field of this observation, leaving
                                                            // Functional null so the record is dropped below.
                                                            coverage = currencyList.GetUSFedCurrencyCode(field.ChildNodes[0].Value);
                                                            if (coverage == null)
                                                                continue;
                                                            cbRate.Functional = coverage.Code;
                                                            break;

                                                        case "cb:value":
                                                            // continue here also skips to the next field: a
                                                            // value with no units attribute, with units not
                                                            // starting with Currency, or that does not parse as
                                                            // a decimal leaves Source null, so the observation
                                                            // is dropped.
                                                            if ((field.Attributes == null) ||
                                                                (field.Attributes["units"] == null))
                                                                continue;

                                                            string sUnits = field.Attributes["units"].Value.Trim();

                                                            decimal dRate;
                                                            if (!sUnits.StartsWith("Currency",
                                                                    StringComparison.InvariantCultureIgnoreCase) ||
                                                                !decimal.TryParse(field.ChildNodes[0].Value, out dRate))
                                                                continue;

                                                            cbRate.Source = CB_CURRENCY;
                                                            cbRate.Rate = dRate;

                                                            // Every record holds USD per unit of the coverage
                                                            // currency. Units of the form Currency:_Per_USD mean
                                                            // foreign per USD and are inverted; any other currency
                                                            // unit is taken to be USD per foreign and kept.
                                                            // For example, 1.38 becomes about 0.7246.
                                                            if (
                                                                !sUnits.StartsWith("Currency:_Per_" + cbRate.Source,
                                                                    StringComparison.InvariantCultureIgnoreCase))
                                                                continue;
                                                            // A value of zero makes this division throw, which
                                                            // the outer catch logs as an error and turns into a
                                                            // null result for the whole download.
                                                            cbRate.Rate = 1/cbRate.Rate;

                                                            break;

                                                        case "cb:observationperiod":

                                                            // The observation date is parsed with the invariant
                                                            // culture; an unparseable date throws and ends the
                                                            // whole download with null through the outer catch,
                                                            // and an observation without this field keeps
                                                            // whatever RateDate a new CbRate has.
                                                            cbRate.RateDate = Convert.ToDateTime(field.ChildNodes[0].Value,
                                                                CultureInfo.InvariantCulture);
                                                            break;
                                                    }
                                                }
                                                // Only observations that yielded both a coverage
                                                // currency and a usable currency value are kept, so
                                                // each feed can add one record per observation date.
                                                if ((cbRate.Source != null) && (cbRate.Functional != null))
                                                {
                                                    cbRates.Add(cbRate);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The list may be empty when no listed currency is in _urlMap or no observation
                // parsed; GetRates then logs each pair as unavailable.
                return cbRates;
            }
            catch (Exception ex)
            {
                // Unexpected exceptions, including parse failures inside the walk, are logged as
                // errors and give null.
                log.Append(
                    "Download rates from " + sRateSource +
                    " failed. Error=" + ex.Message, EventLogEntryType.Error);
                return null;
            }
            finally
            {
                // Restoring the saved level here covers the early returns that already reset it as
                // well as those that do not.
                log.Nesting = nEntryNesting;
            }
        }

        /// <summary>
        /// In the direct case, the rate is used as is when USD is functional and inverted when USD
        /// is source, as in the SGD class, because these records hold USD per unit of the coverage
        /// currency.
        /// </summary>
        private static List<AccpacRate> GetRates(string functional, string source, decimal spread, decimal adjustment,
            List<CbRate> cbRates, Logging log)
        {
            var rates = new List<AccpacRate>();

            //  Is this a direct exchange?
            if (functional.Equals(CB_CURRENCY) || source.Equals(CB_CURRENCY))
            {
                //
                //  The source currency is USD?
                //
                foreach (var cbRate in cbRates)
                {
                    // Every record has USD as source, so this pass matches when the pair's source
                    // is USD and its functional currency was downloaded; one entry is produced per
                    // observation date, each with Source USD.
                    if (cbRate.Functional.Equals(functional, StringComparison.InvariantCultureIgnoreCase) &&
                        cbRate.Source.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var accpacRate = new AccpacRate
                        {
                            Source = cbRate.Source,
                            ActualRate = cbRate.Rate,
                            Date = cbRate.RateDate,
                            Spread = spread,
                            InvertRate = true,
                            Adjustment = adjustment
                        };
                        rates.Add(accpacRate);
                    }
                }

                // The swapped pass runs only when this one found nothing.
                if (rates.Count > 0)
                    return rates;

                //
                //  The functional currency is USD?
                //
                foreach (var cbRate in cbRates)
                {
                    // Matches when USD is the pair's functional currency; the entry's Source is
                    // then the coverage currency, again one entry per observation.
                    if (cbRate.Functional.Equals(source, StringComparison.InvariantCultureIgnoreCase) &&
                        cbRate.Source.Equals(functional, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var accpacRate = new AccpacRate
                        {
                            Source = cbRate.Functional,
                            ActualRate = cbRate.Rate,
                            Date = cbRate.RateDate,
                            Spread = spread,
                            Adjustment = adjustment
                        };
                        rates.Add(accpacRate);
                    }
                }

                if (rates.Count > 0)
                    return rates;

                // Reached when no kept observation covers the pair's non-USD currency, for example
                // when it is missing from _urlMap or from currencyList.
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_DOWNLOAD_RATE, source, functional),
                    EventLogEntryType.Warning);
                return null;
            }

            //
            //  We are doing triangulation, hence
            //
            var converteds = new List<AccpacRate>();

            //
            //  Convert the functional currency to USD
            //
            foreach (var cbRate in cbRates)
            {
                // Triangulation combines, date by date, a functional-currency leg and a
                // source-currency leg. This pass collects the functional currency's observations,
                // flagged for inversion and without the adjustment; for functional EUR and source
                // GBP it takes every EUR observation.
                if (cbRate.Source.Equals(CB_CURRENCY, StringComparison.InvariantCultureIgnoreCase) &&
                    cbRate.Functional.Equals(functional, StringComparison.InvariantCultureIgnoreCase))
                {

                    var accpacRate = new AccpacRate
                    {
                        Source = functional,
                        ActualRate = cbRate.Rate,
                        Date = cbRate.RateDate,
                        Spread = spread,
                        InvertRate = true
                    };
                    converteds.Add(accpacRate);
                }
            }

            // Either leg missing means no cross rate can be built, so the pair is logged as a
            // warning and skipped.
            if (converteds.Count < 1)
            {
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_TRIANGULATE, source, functional), EventLogEntryType.Warning);
                return null;
            }

            var conversions = new List<AccpacRate>();

            //
            //  Convert the source currency to USD
            //
            foreach (var cbRate in cbRates)
            {
                // The source currency's observations form the second leg, used without inversion;
                // in the EUR/GBP example these are the GBP observations.
                if (cbRate.Source.Equals(CB_CURRENCY, StringComparison.InvariantCultureIgnoreCase) &&
                    cbRate.Functional.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                {

                    var accpacRate = new AccpacRate
                    {
                        Source = source,
                        ActualRate = cbRate.Rate,
                        Date = cbRate.RateDate,
                        Spread = spread
                    };
                    conversions.Add(accpacRate);
                }
            }

            if (conversions.Count < 1)
            {
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_TRIANGULATE, source, functional), EventLogEntryType.Warning);
                return null;
            }

            // Each functional-side observation is paired with the first source-side observation of
            // the same date, and a date found in only one feed yields no rate: EUR dates d1 and d2
            // with GBP dates d2 and d3 give a single cross rate, for d2.
            foreach (var converted in converteds)
            {
                foreach (var conversion in conversions)
                {
                    if (converted.Date.Equals(conversion.Date))
                    {
                        // The cross rate is the product of both legs' Rate values, read through
                        // Rate rather than ActualRate; the two log lines record the legs and the
                        // result, and the adjustment applies only to this combined entry.
                        var accpacRate = new AccpacRate
                        {
                            Source = source,
                            ActualRate = (converted.Rate * conversion.Rate),
                            Date = converted.Date,
                            Spread = spread
                        };
                        accpacRate.Log.Add(string.Format(Properties.Resources.MSG_TRIANGULATE_LINE1,
                                                       converted.FormattedRate, CB_CURRENCY, functional));
                        accpacRate.Log.Add(string.Format(Properties.Resources.MSG_TRIANGULATE_LINE2,
                            conversion.FormattedRate, conversion.Source, CB_CURRENCY,
                                                       accpacRate.FormattedRate, source, functional));
                        accpacRate.Adjustment = adjustment;
                        rates.Add(accpacRate);
                        // The break stops at the first same-date match, so duplicate dates on the
                        // source side add no extra rates.
                        break;
                    }
                }
            }

            // Returning null rather than an empty list when no dates matched tells Download to
            // skip this pair; no message is logged for that case.
            return (rates.Count > 0) ? rates : null;
        }

        /// <summary>
        /// Download rates
        /// </summary>
        /// <param name="currencyRates"></param>
        /// <param name="log"></param>
        /// <param name="sRateSource">Rate Source Description</param>
        /// <returns></returns>
        public List<AccpacRateTable> Download(List<CurrencyRate> currencyRates, Logging log,
            string sRateSource, CurrencyList currencyList)
        {
            //
            //  Download the rate
            //
            var cbRates = DownloadRates(log, sRateSource, currencyList);
            // A failed or cancelled download ends here with null, before any pair is evaluated.
            if (cbRates == null)
                return null;

            //
            //  Convert to rate table
            //
            var accpacRateTables = new List<AccpacRateTable>();
            foreach (var currencyRate in currencyRates)
            {
                // Disabled pairs are skipped silently.
                if (currencyRate.Enabled == false)
                    continue;

                var accpacRates = GetRates(currencyRate.Functional, currencyRate.Source, currencyRate.Spread, currencyRate.Adjustment,
                    cbRates, log);
                // Pairs GetRates could not form are left out; any reason was logged there.
                if ((accpacRates != null) && (accpacRates.Count > 0))
                {
                    // Every table uses the multiply operator and exact date matching, with
                    // description and source text from the resources and the pair's own rate type.
                    var accpacRateTable = new AccpacRateTable
                    {
                        Functional = currencyRate.Functional,
                        RateOperator = AccpacRateTable.RateOperators.Multiply,
                        Description = Properties.Resources.US_FED_RATE_TABLE_DESCRIPTION,
                        RateSource = Properties.Resources.US_FED_RATE_SOURCE,
                        Matching = AccpacRateTable.DateMatching.Exact,
                        RateType = currencyRate.Ratetype,
                        Rates = accpacRates
                    };
                    accpacRateTables.Add(accpacRateTable);
                }
            }

            // The caller gets null, not an empty list, when no enabled pair produced rates.
            return (accpacRateTables.Count > 0) ? accpacRateTables : null;
        }

        /// <summary>
        /// Maps each currency code to the feed DownloadRates requests for it; only codes listed
        /// here are downloaded, and keys use the default case-sensitive string comparer, so a
        /// lowercase code in currencyList is not found.
        /// </summary>
        private readonly Dictionary<string, string> _urlMap = new Dictionary<string, string>
        {
            { "AUD", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI$US_N.B.AL.xml" },
            { "BRL", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.BZ.xml" },
            { "CAD", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.CA.xml" },
            { "CNY", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.CH.xml" },
            { "DKK", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.DN.xml" },
            { "EUR", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI$US_N.B.EU.xml" },
            { "HKD", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.HK.xml" },
            { "INR", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.IN.xml" },
            { "JPY", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.JA.xml" },
            { "MYR", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.MA.xml" },
            { "MXN", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.MX.xml" },
            { "NZD", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI$US_N.B.NZ.xml" },
            { "NOK", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.NO.xml" },
            { "SGD", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.SI.xml" },
            { "ZAR", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.SF.xml" },
            { "KRW", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.KO.xml" },
            { "LKR", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.SL.xml" },
            { "SEK", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.SD.xml" },
            { "CHF", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.SZ.xml" },
            { "TWD", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.TA.xml" },
            { "THB", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.TH.xml" },
            { "GBP", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI$US_N.B.UK.xml" },
            { "VES", "https://www.federalreserve.gov/feeds/data/H10_H10_RXI_N.B.VE.xml" }
        };
        #region Configurations and Settings

        /// <summary>
        /// Determines if there are changes
        /// </summary>
        [XmlIgnore]
        public bool Changed { get; set; }

        /// <summary>
        /// Sets the changed property
        /// </summary>
        /// <param name="bChanged"></param>
        private void SetChanged(bool bChanged)
        {
            // Only a true argument has an effect, so Changed can be raised here but never cleared.
            if (!bChanged)
                return;

            Changed = true;
        }

        #endregion
    }
}
