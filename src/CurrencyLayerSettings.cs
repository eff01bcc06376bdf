/*
 * Holds the currencylayer settings (endpoint, access key, and live or historical mode) and
 * downloads one rate per call as a single-rate table. Download builds a query URL for the mode
 * passed in, fetches it with WebClient, parses the JSON into APILayerRate and reads the quote
 * keyed by the source code plus the functional code. Network failures are retried with backoff
 * through the log, while other failures are logged once and give null. Each setter raises Changed
 * when the value differs, and nothing here lowers it.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace DownloadRates
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CurrencyLayerSettings
    {
        string _url;
        string _apiaccesskey;
        Settings.RateTypes _rates;

        public CurrencyLayerSettings()
        {
            // Since _url starts null, a non-null default URL already raises Changed.
            Url = Properties.Settings.Default.DEFAULT_CURRENCY_LAYER_LIVE_URL;
            Rates = Settings.RateTypes.Live;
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

        [XmlElement("RATES")]
        public Settings.RateTypes Rates
        {
            get { return _rates; }
            set
            {
                SetChanged(_rates != value);
                _rates = value;
            }
        }

        /// <summary>
        /// The started, succeeded and failed messages are written only at detail logging level.
        /// </summary>
        static void DownloadMessage(CurrencyRate r, DateTime rateDate, Logging log, string sValue)
        {
            if (log.Level != Logging.LogLevel.Detail)
                return;

            // sValue is a format string whose {0} receives the downloading-rates text; the date is
            // written in the current culture's short date pattern.
            log.Append(string.Format(sValue, string.Format(Properties.Resources.MSG_DOWNLOADING_RATES,
                                                           r.Functional, r.Source, rateDate.ToString("d"))));
        }

        /// <summary>
        /// Returns a table holding one rate, or null on cancel, on a response the service marks
        /// unsuccessful, after retries run out, or on any other exception. The access key goes in
        /// the access_key query parameter.
        /// </summary>
        public AccpacRateTable Download(CurrencyRate r, DateTime rateDate, Settings.RateTypes rates, Logging log)
        {
            int nestLevel = log.Nesting;
            try
            {
                log.Nesting++;
                DownloadMessage(r, rateDate, log, Properties.Resources.MSG_STARTED);

                // The rates argument, not the Rates property, chooses the URL; historical requests
                // add the date in yyyy-MM-dd form.
                string url;
                switch (rates)
                {
                    case Settings.RateTypes.Live:
                        url = string.Format("{0}?access_key={1}&source={2}&currencies={3}",
                                            Url, APIAccessKey, r.Source, r.Functional);
                        break;
                    case Settings.RateTypes.Historical:
                        url = string.Format("{0}?access_key={1}&date={2:yyyy-MM-dd}&source={3}&currencies={4}",
                                            Url, APIAccessKey, rateDate, r.Source, r.Functional);
                        break;
                    default:
                        // An unknown mode throws into the outer catch, which logs it and returns
                        // null without any request.
                        throw new Exception(string.Format("Unhandled RateType={0}", rates));
                }

                using (WebClient client = new WebClient())
                {
                    int errorTry = 0;
                    // Cancelling ends the loop and falls through to the final return null.
                    while (!log.CancelButtonPressed)
                    {
                        try
                        {
                            var apiLayerRate = JsonConvert.DeserializeObject<APILayerRate>(client.DownloadString(url));
                            // An unsuccessful response returns at once without a retry; the
                            // finally block still restores the nesting.
                            if (apiLayerRate == null || !apiLayerRate.success)
                            {
                                log.Append("Download rates from currencylayer failed.", EventLogEntryType.Error);
                                return null;
                            }

                            AccpacRateTable table = new AccpacRateTable
                            {
                                Functional = r.Functional,
                                RateOperator = AccpacRateTable.RateOperators.Multiply,
                                Description = Properties.Resources.CURRENCYLAYER_RATE_TABLE_DESCRIPTION,
                                RateSource = Properties.Resources.CURRENCYLAYER_RATE_SOURCE,
                                RateType = r.Ratetype,
                            };
                            // The quote is looked up by joining the response's source with the
                            // functional code, so source USD and functional EUR read
                            // quotes["USDEUR"]; a missing key throws into the outer catch rather
                            // than being retried.
                            table.Rates.Add(new AccpacRate
                            {
                                Source = apiLayerRate.source,
                                Date = rateDate,
                                ActualRate = apiLayerRate.quotes[apiLayerRate.source + table.Functional],
                                Spread = r.Spread,
                                Adjustment = r.Adjustment
                            });
                            DownloadMessage(r, rateDate, log, Properties.Resources.MSG_SUCCEEDED);
                            return table;
                        }
                        catch (WebException e)
                        {
                            // Only a WebException is retried; BinaryExponentialBackoff gets the
                            // running failure count and returns false to give up.
                            errorTry++;
                            log.Append(string.Format("Download rates from currencylayer failed. Error={0}", e.Message), EventLogEntryType.Error);
                            if (!log.BinaryExponentialBackoff(errorTry))
                                return null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // JSON errors and missing quotes end here and are logged, with the failure message
                // added at detail level.
                log.Append("CurrencyLayer.Download", e);
                DownloadMessage(r, rateDate, log, Properties.Resources.MSG_FAILED);
            }
            finally
            {
                log.Nesting = nestLevel;
            }
            // Reached after cancellation or after the outer catch.
            return null;
        }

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
