/*
 * Downloads the Bank of Canada rate feed as XML through a Chilkat HTTP client, turns each
 * exchange-rate entry into a row, and builds one AccpacRateTable per enabled currency pair from
 * those rows. Download runs DownloadRates once, then GetRates derives each pair's rates. It does
 * so directly when CAD is one side of the pair, or by multiplying two CAD legs that share a date.
 * Each download first deletes the previous debug and session log files and then writes new ones,
 * and the debug file is named in the log when retries run out. Only Url is configurable, and its
 * setter raises Changed when the value differs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

using System.Xml.Serialization;

namespace DownloadRates
{
    public class BankOfCanadaSettings
    {
        string _url;
        /// <summary>
        /// The base currency for this source. GetRates triangulates through it when neither side of
        /// a pair is CAD.
        /// </summary>
        private const string CB_CURRENCY = "CAD";

        public BankOfCanadaSettings()
        {
            Url = Properties.Settings.Default.DEFAULT_BANK_OF_CANADA_URL;
        }

        [XmlElement("URL")]
        public string Url
        {
            get { return _url; }
            set
            {
                SetChanged(_url != value);
                _url = value;
            }
        }

        /// <summary>
        /// Both log paths are fixed file names under Settings.ApplicationLogFolder, and being
        /// static they are the same for every instance.
        /// </summary>
        private static string DownloadLogFile
        {
            get { return Path.Combine(Settings.ApplicationLogFolder, "BankOfCanada.log"); }
        }

        private static string SessionLogFile
        {
            get { return Path.Combine(Settings.ApplicationLogFolder, "BankOfCanadaSession.log"); }
        }

        /// <summary>
        /// Returns the parsed rows, or null on cancel, exhausted retries, a missing root element or
        /// an exception outside the retry loop. A feed without usable entries gives an empty list
        /// rather than null.
        /// </summary>
        private List<CbRate> DownloadRates(Logging log, string sRateSource)
        {
            int nestLevel = log.Nesting;
            try
            {
                List<CbRate> rates = new List<CbRate>();

                log.Nesting++;
                // The client sends curl as its user agent.
                Chilkat.Http http = new Chilkat.Http {UserAgent = "curl"};
                XmlDocument doc = new XmlDocument();

                int errorTry = 0;
                // Old log files are removed so that the files show only this download. A failed
                // delete is ignored and the run continues.
                if (File.Exists(DownloadLogFile))
                {
                    try
                    {
                        File.Delete(DownloadLogFile);
                    }
                    catch
                    {
                    }
                }

                if (File.Exists(SessionLogFile))
                {
                    try
                    {
                        File.Delete(SessionLogFile);
                    }
                    catch
                    {
                    }
                }

                // Verbose debug and session logging are switched on for every request this client
                // makes.
                http.DebugLogFilePath = DownloadLogFile;
                http.SessionLogFilename = SessionLogFile;
                http.VerboseLogging = true;

                while (!log.CancelButtonPressed)
                {
                    try
                    {
                        // QuickGetStr reports failure through LastMethodSuccess. A failed request
                        // is therefore turned into an exception carrying ConnectFailReason and
                        // counts as one failed try, the same as an XML load error.
                        string responseDoc = http.QuickGetStr(Url);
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
                            // When retries stop, the debug log path is reported, if one is set,
                            // before null is returned.
                            if (!string.IsNullOrWhiteSpace(http.DebugLogFilePath))
                                log.Append("See log file '" + http.DebugLogFilePath + "' for details.");
                            return null;
                        }
                    }
                }
                if (log.CancelButtonPressed)
                    return null;

                XmlNode node = doc.DocumentElement;
                if (node == null)
                {
                    // A document without a root element is reported at the caller's nesting level.
                    log.Nesting = nestLevel;
                    log.Append("There were no rates downloaded " + sRateSource + ".");
                    return null;
                }

                // Rows are read only along the path item, then cb:statistics, then cb:exchangeRate
                // under the root. XmlNode.Name includes the prefix, so the feed must use the cb
                // prefix for these elements.
                foreach (XmlNode item in node.ChildNodes)
                {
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
                                // Field names are lowercased before matching, so their case
                                // doesn't matter, and unknown fields are ignored.
                                switch (field.Name.ToLower())
                                {
                                    case "cb:value":
                                        // Values are parsed with the invariant culture, so a dot
                                        // is the decimal separator whatever the machine's locale.
                                        r.Rate = Convert.ToDecimal(field.ChildNodes[0].Value,
                                                                   System.Globalization.CultureInfo.InvariantCulture);
                                        break;
                                    case "cb:basecurrency":
                                        r.Source = field.ChildNodes[0].Value;
                                        // Currency texts longer than three characters are cut to
                                        // their first three; for example, a six-character text
                                        // keeps only characters one to three.
                                        if (r.Source.Length > 3)
                                            r.Source = r.Source.Substring(0, 3);
                                        break;
                                    case "cb:targetcurrency":
                                        r.Functional = field.ChildNodes[0].Value;
                                        if (r.Functional.Length > 3)
                                            r.Functional = r.Functional.Substring(0, 3);
                                        break;
                                    case "cb:observationperiod":
                                        // The observation period is parsed as a date with the
                                        // invariant culture. A text that isn't a date throws, and
                                        // the whole download then ends in the outer catch.
                                        r.RateDate = Convert.ToDateTime(field.ChildNodes[0].Value,
                                                                        System.Globalization.CultureInfo.
                                                                            InvariantCulture);
                                        break;
                                }
                            }

                            // Entries whose value is zero are skipped, including entries without
                            // any cb:value field.
                            if (r.Rate != 0)
                                rates.Add(r);
                        }
                    }
                }

                return rates;
            }
            catch (Exception e)
            {
                // Errors after the retry loop, such as a bad number or date, are logged here as
                // errors and give null, while finally restores the nesting level.
                log.Append("Download rates from " + sRateSource + " failed. Error=" + e.Message, EventLogEntryType.Error);
                return null;
            }
            finally
            {
                log.Nesting = nestLevel;
            }
        }

        /// <summary>
        /// Picks the rates for one pair in three steps. It first takes rows matching the pair as
        /// given, flagged InvertRate, then rows matching it reversed, then a triangulation through
        /// CAD. Because Source and Functional come from the feed, a direct row may have CAD on
        /// either side.
        /// </summary>
        private static List<AccpacRate> GetRates(string functional, string source, decimal spread, decimal adjustment, List<CbRate> cbRates, Logging log)
        {
            List<AccpacRate> ret = new List<AccpacRate>();

            if (functional.Equals(CB_CURRENCY) || source.Equals(CB_CURRENCY))
            {
                foreach (CbRate item in cbRates)
                {
                    if (!item.Functional.Equals(functional, StringComparison.InvariantCultureIgnoreCase) ||
                        !item.Source.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                        continue;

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

                if (ret.Count > 0)
                    return ret;

                // Example: with a row whose Source is USD and Functional is CAD, functional CAD
                // with source USD matched the first pass and was inverted. Functional USD with
                // source CAD matches here instead and is used as it stands.
                foreach (CbRate item in cbRates)
                {
                    if (!item.Functional.Equals(source, StringComparison.InvariantCultureIgnoreCase) ||
                        !item.Source.Equals(functional, StringComparison.InvariantCultureIgnoreCase))
                        continue;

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

                if (ret.Count > 0)
                    return ret;

                // Neither direction matched, so a warning is logged and Download skips the pair.
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_DOWNLOAD_RATE, source, functional), EventLogEntryType.Warning);
                return null;
            }

            // The functional legs are CAD rows for the functional currency. They carry InvertRate
            // and are relabelled with the requested source currency.
            List<AccpacRate> functionalLegs = new List<AccpacRate>();
            foreach (CbRate item in cbRates)
            {
                if (!item.Source.Equals(CB_CURRENCY, StringComparison.InvariantCultureIgnoreCase) ||
                    !item.Functional.Equals(functional, StringComparison.InvariantCultureIgnoreCase))
                    continue;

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

            if (functionalLegs.Count < 1)
            {
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_TRIANGULATE, source, functional));
                return null;
            }

            // The source legs are CAD rows for the source currency and are not inverted.
            List<AccpacRate> sourceLegs = new List<AccpacRate>();
            foreach (CbRate item in cbRates)
            {
                if (!item.Source.Equals(CB_CURRENCY, StringComparison.InvariantCultureIgnoreCase) ||
                    !item.Functional.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                AccpacRate r = new AccpacRate
                {
                    Source = source,
                    ActualRate = item.Rate,
                    Date = item.RateDate,
                    Spread = spread
                };
                sourceLegs.Add(r);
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
                    // Only legs with equal dates combine. The first match per date is used, so
                    // duplicates in sourceLegs are ignored.
                    if (!functionalLeg.Date.Equals(sourceLeg.Date))
                        continue;

                    // The cross rate is the product of the legs' Rate values on their shared date.
                    // Every leg and the result get the spread, but only the result gets the
                    // adjustment.
                    AccpacRate crossRate = new AccpacRate
                    {
                        Source = source,
                        ActualRate = functionalLeg.Rate * sourceLeg.Rate,
                        Date = functionalLeg.Date,
                        Spread = spread
                    };
                    // These lines record both legs and the result, so the triangulation can be
                    // traced from the rate's own log.
                    crossRate.Log.Add(string.Format(Properties.Resources.MSG_TRIANGULATE_LINE1, functionalLeg.FormattedRate, CB_CURRENCY,
                                            functional));
                    crossRate.Log.Add(string.Format(Properties.Resources.MSG_TRIANGULATE_LINE2,
                                            sourceLeg.FormattedRate, sourceLeg.Source, CB_CURRENCY, crossRate.FormattedRate, source, functional));
                    crossRate.Adjustment = adjustment;
                    ret.Add(crossRate);
                    break;
                }
            }

            // If the legs share no date, null is returned without a message.
            if (ret.Count <= 0)
                return null;

            return ret;
        }

        /// <summary>
        /// Downloads once and reuses the rows for every enabled pair. Pairs without rates get no
        /// table, and the result is null rather than empty when no pair produced one.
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

                List<AccpacRate> rates= GetRates(r.Functional, r.Source, r.Spread, r.Adjustment, cbRates, log);
                if (rates==null || rates.Count<=0)
                    continue;

                // Each table matches rate dates exactly and multiplies by the rate.
                AccpacRateTable table = new AccpacRateTable
                {
                    Functional = r.Functional,
                    RateOperator = AccpacRateTable.RateOperators.Multiply,
                    Description = Properties.Resources.BANK_OF_CANADA_RATE_TABLE_DESCRIPTION,
                    RateSource = Properties.Resources.BANK_OF_CANADA_RATE_SOURCE,
                    Matching = AccpacRateTable.DateMatching.Exact,
                    RateType = r.Ratetype,
                    Rates = rates
                };
                tables.Add(table);
            }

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
