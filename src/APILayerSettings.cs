/*
 * Holds the settings for the APILayer exchange-rate service and downloads one rate for a single
 * currency pair. Download builds a live or historical query URL from Url and the pair, and sends
 * APIAccessKey in a request header. It retries failed web requests until
 * Logging.BinaryExponentialBackoff returns false or the user cancels. A successful JSON reply
 * becomes a one-row AccpacRateTable that uses the multiply operator, and any failure gives null.
 * The property setters raise Changed when a value actually differs, whether it is edited in code
 * or read back through XML serialization.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Reflection;

namespace DownloadRates
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class APILayerSettings
    {
        string _url;
        string _apiaccesskey;
        Settings.RateTypes _rates;

        /// <summary>
        /// _url starts as null, so assigning a non-null default through the setter already raises
        /// Changed on a new instance.
        /// </summary>
        public APILayerSettings()
        {
            Url = Properties.Settings.Default.DEFAULT_API_LAYER_LIVE_URL;
            Rates = Settings.RateTypes.Live;
        }

        /// <summary>
        /// The XmlElement names fix the tags used when these settings are serialized. A file
        /// written with other tags loads without these values and keeps the defaults.
        /// </summary>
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
        /// Inserts the downloading-rates text (functional, source, short date of rateDate) into the
        /// status template sValue at its {0} position.
        /// </summary>
        static string DownloadMessage(CurrencyRate r, DateTime rateDate, string sValue)
        {
            return string.Format(sValue,
                                 string.Format(Properties.Resources.MSG_DOWNLOADING_RATES,
                                               r.Functional, r.Source, rateDate.ToString("d")));
        }

        /// <summary>
        /// The started, completed and failed messages are written only at Detail log level, and
        /// every other level skips them.
        /// </summary>
        static void DownloadRateStarted(CurrencyRate r, DateTime rateDate, Logging log)
        {
            if (log.Level != Logging.LogLevel.Detail)
                return;

            log.Append(DownloadMessage(r, rateDate, Properties.Resources.MSG_STARTED));
        }

        static void DownloadRateCompleted(CurrencyRate r, DateTime rateDate, Logging log)
        {
            if (log.Level != Logging.LogLevel.Detail)
                return;

            log.Append(DownloadMessage(r, rateDate, Properties.Resources.MSG_SUCCEEDED));
        }

        static void DownloadRateFailed(CurrencyRate r, DateTime rateDate, Logging log)
        {
            if (log.Level != Logging.LogLevel.Detail)
                return;

            log.Append(DownloadMessage(r, rateDate, Properties.Resources.MSG_FAILED));
        }

        /// <summary>
        /// Returns a one-row table, or null on cancel, an unsuccessful API reply, exhausted retries
        /// or any exception that escapes the retry loop.
        /// </summary>
        public AccpacRateTable Download(CurrencyRate r, DateTime rateDate, Settings.RateTypes rates, Logging log)
        {
            // The nesting level is saved so the finally block restores it on every exit, including
            // the early returns inside the loop.
            int nestLevel = log.Nesting;
            try
            {
                log.Nesting++;
                DownloadRateStarted(r, rateDate, log);

                using (WebClient client = new WebClient())
                {
                    client.Headers.Add("apikey", APIAccessKey);
                    string url;
                    // Example with Url U, source USD and functional EUR: live gives
                    // U?source=USD&currencies=EUR, and historical also puts date= with rateDate as
                    // yyyy-MM-dd in front of source.
                    switch (rates)
                    {
                        case Settings.RateTypes.Live:
                            url = string.Format("{0}?source={1}&currencies={2}",
                                                Url, r.Source, r.Functional);
                            break;
                        case Settings.RateTypes.Historical:
                            url = string.Format("{0}?date={1:yyyy-MM-dd}&source={2}&currencies={3}",
                                                Url, rateDate, r.Source, r.Functional);
                            break;
                        default:
                            throw(new Exception(string.Format("Unhandle RateType={0}", rates)));
                    }

                    string apiResponse = string.Empty;
                    int errorTry = 0;
                    // The loop repeats only after a WebException, because apiResponse is still
                    // empty then. Every other path inside it returns.
                    while (string.IsNullOrEmpty(apiResponse))
                    {
                        if (log.CancelButtonPressed)
                            return null;

                        try
                        {
                            apiResponse = client.DownloadString(url);
                            var apiLayerRate = JsonConvert.DeserializeObject<APILayerRate>(apiResponse);
                            // A reply that parses to null or reports success false is logged as an
                            // error one level deeper, and the download ends without a retry.
                            if (apiLayerRate == null || !apiLayerRate.success)
                            {
                                log.Nesting++;
                                log.Append("Download rates from APILayer failed.", EventLogEntryType.Error);
                                log.Nesting--;
                                return null;
                            }

                            AccpacRateTable table = new AccpacRateTable
                                {
                                    Functional = r.Functional,
                                    RateOperator = AccpacRateTable.RateOperators.Multiply,
                                    Description = Properties.Resources.APILAYER_RATE_TABLE_DESCRIPTION,
                                    RateSource = Properties.Resources.APILAYER_RATE_SOURCE,
                                    RateType = r.Ratetype,
                                };
                            // The rate is read from quotes under the key source plus functional.
                            // For example, source USD and functional EUR read key USDEUR. A
                            // missing key throws and ends in the outer catch as a failed download.
                            AccpacRate accpacRate = new AccpacRate
                                {
                                    Source = apiLayerRate.source,
                                    Date = rateDate,
                                    ActualRate = apiLayerRate.quotes[apiLayerRate.source + table.Functional],
                                    Spread = r.Spread,
                                    Adjustment = r.Adjustment
                                };
                            table.Rates.Add(accpacRate);
                            DownloadRateCompleted(r, rateDate, log);
                            return table;
                        }
                        catch (WebException e)
                        {
                            errorTry++;
                            log.Nesting++;
                            log.Append( string.Format("Download rates from APILayer failed. Error={0}", e.Message), EventLogEntryType.Error);
                            log.Nesting--;
                            // When BinaryExponentialBackoff returns false, the retries stop and
                            // null is returned. Otherwise the same URL is requested again.
                            if (!log.BinaryExponentialBackoff(errorTry))
                                return null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Non-web errors, such as a JSON parse error or a missing quote key, are logged
                // with the exception regardless of level. The failure line follows only at Detail
                // level.
                log.Append("APILayer.Download", e);
                DownloadRateFailed(r, rateDate, log);
            }
            finally
            {
                log.Nesting = nestLevel;
            }
            return null;
        }

        /// <summary>
        /// Changed is left out of XML. Only SetChanged sets it, and only to true; nothing in this
        /// class clears it.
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
