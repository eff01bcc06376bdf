/*
 * Downloads one day's exchange rates against SGD from a JSON web service and turns them into rate
 * tables for the enabled currency pairs a caller asks for. Download drives the flow: DownloadRates
 * fetches and parses the response for the given date into CbRate records, each with SGD as
 * functional currency, and GetRates then picks or combines those records for each requested pair.
 * Pairs that involve SGD use a record directly, possibly inverted, while other pairs are
 * triangulated through SGD. The Url property is serialized to XML and raises the Changed flag when
 * it is given a different value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Xml.Serialization;
using Newtonsoft.Json;
using DownloadRates.Properties;

namespace DownloadRates
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class MonetaryAuthorityOfSingaporeSettings
    {
        /// <summary>
        /// The functional currency of every record DownloadRates builds, and the pivot currency for
        /// triangulation in GetRates.
        /// </summary>
        private const string CB_CURRENCY = "SGD";
        private string _url;

        /// <summary>
        /// Since _url starts as null, this assignment goes through the setter and raises Changed
        /// whenever the default setting is not null.
        /// </summary>
        public MonetaryAuthorityOfSingaporeSettings()
        {
            Url = Properties.Settings.Default.DEFAULT_MONETARY_AUTHORITY_OF_SINGAPORE_URL;
        }

        [XmlElement("URL")]
        public string Url
        {
            get { return _url; }
            // The comparison runs before the assignment, so assigning the current value again does
            // not mark the settings as changed; string != compares contents, not references.
            set
            {
                SetChanged(_url != value);
                _url = value;
            }
        }

        #region Download

        /// <summary>
        /// Accepts a rate only if, after trimming, it parses as a decimal greater than zero, so
        /// null, empty, non-numeric, zero and negative values make the caller leave that currency
        /// out.
        /// </summary>
        private static bool RateValid(string sRate)
        {
            if (string.IsNullOrEmpty(sRate))
                return false;

            decimal dRate;
            return decimal.TryParse(sRate.Trim(), out dRate) && (dRate > Decimal.Zero);
        }
        /// <summary>
        /// Returns the SGD-based records for rateDate, or null when the user cancels, every retry
        /// fails, the response holds no rates, or any other exception occurs; Download treats null
        /// as a failed download. The log nesting level is raised for the messages written here and
        /// put back in the finally block on every exit path.
        /// </summary>
        private List<CbRate> DownloadRates(Logging log, string sRateSource, DateTime rateDate)
        {
            int nEntryNesting = log.Nesting;
            try
            {
                var cbRates = new List<CbRate>();

                log.Nesting++;

                MonetaryAuthorityOfSingaporeRate monetaryAuthorityOfSingaporeRate = null;
                int nCount = 0;
                // The loop ends only through break, on cancellation or after a successful parse,
                // or by returning null once retries are given up.
                for (;;)
                {
                    if (log.CancelButtonPressed)
                        break;
                    try
                    {
                        using (var wc = new WebClient())
                        {
                            // Url is used as a prefix: the request address is Url, then "=", then
                            // the date in yyyy-MM-dd form.
                            var url = Url + "=" + rateDate.ToString("yyyy-MM-dd");
                            wc.Headers.Add("User-Agent", Helper.AssemblyProduct + "/" + Helper.BuildNumber);
                            // A body that is valid JSON but lacks the expected fields yields an
                            // object with null or default members, which the check after the loop
                            // reports as "no rates"; malformed JSON throws here and is retried
                            // like a network failure.
                            monetaryAuthorityOfSingaporeRate = JsonConvert.DeserializeObject<MonetaryAuthorityOfSingaporeRate>(wc.DownloadString(url));
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // nCount counts failed attempts and is passed to BinaryExponentialBackoff,
                        // which decides whether another attempt follows; when it returns false the
                        // whole download returns null.
                        nCount++;
                        log.Append(
                            "Download rates from " + sRateSource +
                            " failed. Error=" + ex.Message, EventLogEntryType.Warning);
                        if (log.BinaryExponentialBackoff(nCount))
                            continue;
                        return null;
                    }
                }

                // Cancellation breaks out of the loop with the response still null, so this return
                // keeps a cancelled run from being reported as an empty download.
                if (log.CancelButtonPressed)
                    return null;

                // Any gap along the path to the rate list, including a false Success flag or an
                // empty list, is logged as a warning and the download returns null rather than an
                // empty list.
                if (monetaryAuthorityOfSingaporeRate == null || !monetaryAuthorityOfSingaporeRate.Success || monetaryAuthorityOfSingaporeRate.result == null || monetaryAuthorityOfSingaporeRate.result.ExchangeRates == null || monetaryAuthorityOfSingaporeRate.result.ExchangeRates.Count == 0)
                {
                    log.Append(
                        "There were no rates downloaded from " + sRateSource + " for " +
                        rateDate.ToShortDateString() + ".", EventLogEntryType.Warning);
                    return null;
                }

                // Only the first entry of the list is read; any further entries are ignored.
                var exchangeRate = monetaryAuthorityOfSingaporeRate.result.ExchangeRates[0];

                // Each currency is added only when its field passes RateValid, so a missing quote
                // drops that currency instead of failing the download. Every record takes SGD as
                // functional, the requested rateDate rather than a date from the response, and the
                // quoted value converted with the invariant culture.
                if (RateValid(exchangeRate.eur_sgd))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "EUR",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.eur_sgd, CultureInfo.InvariantCulture)
                    });
                }

                if (RateValid(exchangeRate.gbp_sgd))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "GBP",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.gbp_sgd, CultureInfo.InvariantCulture)
                    });
                }

                if (RateValid(exchangeRate.usd_sgd))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "USD",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.usd_sgd, CultureInfo.InvariantCulture)
                    });
                }

                if (RateValid(exchangeRate.aud_sgd))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "AUD",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.aud_sgd, CultureInfo.InvariantCulture)
                    });
                }

                if (RateValid(exchangeRate.cad_sgd))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "CAD",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.cad_sgd, CultureInfo.InvariantCulture)
                    });
                }

                // Fields whose names end in _100 are divided by 100 before they are stored, so a
                // quoted 5.20 is kept as 0.052; fields without that suffix, here EUR, GBP, USD,
                // AUD, CAD, NZD and CHF, are kept as quoted.
                if (RateValid(exchangeRate.cny_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "CNY",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.cny_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.hkd_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "HKD",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.hkd_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.inr_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "INR",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.inr_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.idr_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "IDR",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.idr_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.jpy_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "JPY",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.jpy_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.krw_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "KRW",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.krw_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.myr_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "MYR",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.myr_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.twd_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "TWD",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.twd_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.nzd_sgd))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "NZD",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.nzd_sgd, CultureInfo.InvariantCulture)
                    });
                }

                if (RateValid(exchangeRate.php_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "PHP",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.php_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.qar_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "QAR",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.qar_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.sar_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "SAR",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.sar_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
               }

                if (RateValid(exchangeRate.chf_sgd))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "CHF",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.chf_sgd, CultureInfo.InvariantCulture)
                    });
                }

                if (RateValid(exchangeRate.thb_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "THB",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.thb_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.aed_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "AED",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.aed_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                if (RateValid(exchangeRate.vnd_sgd_100))
                {
                    cbRates.Add(new CbRate
                    {
                        Functional = CB_CURRENCY,
                        Source = "VND",
                        RateDate = rateDate,
                        Rate = Convert.ToDecimal(exchangeRate.vnd_sgd_100, CultureInfo.InvariantCulture) / 100
                    });
                }

                // The list can be empty when every field fails RateValid; GetRates then finds no
                // records and logs each enabled pair as unavailable.
                return cbRates;

            }
            catch (Exception ex)
            {
                // Any other exception, such as one raised while converting a quoted value, is
                // logged as an error rather than a warning and ends the download with null.
                log.Append(
                    "Download rates from " + sRateSource +
                    " failed. Error=" + ex.Message, EventLogEntryType.Error);
                return null;
            }
            finally
            {
                // Restoring the saved level instead of decrementing keeps the nesting right
                // whichever branch returned.
                log.Nesting = nEntryNesting;
            }
        }

        /// <summary>
        /// Builds the AccpacRate list for one functional/source pair from the downloaded SGD
        /// records, or logs and returns null when the pair cannot be formed. The direct branch is
        /// chosen by a case-sensitive comparison with SGD, while matches against the records ignore
        /// case.
        /// </summary>
        private static List<AccpacRate> GetRates(string functional, string source, decimal spread,
            decimal adjustment, List<CbRate> cbRates, Logging log)
        {
            var rates = new List<AccpacRate>();
            //  Is this a direct exchange?
            if (functional.Equals(CB_CURRENCY) || source.Equals(CB_CURRENCY))
            {
                //
                //  The functional currency is SGD?
                //
                foreach (var cbRate in cbRates)
                {
                    // Records always have SGD as functional, so this pass matches when SGD is the
                    // pair's functional currency and its source is one of the downloaded
                    // currencies; the quoted rate is used without inversion.
                    if (cbRate.Functional.Equals(functional, StringComparison.InvariantCultureIgnoreCase) &&
                        cbRate.Source.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var accpacRate = new AccpacRate
                        {
                            Source = cbRate.Source,
                            ActualRate = cbRate.Rate,
                            Date = cbRate.RateDate,
                            Spread = spread,
                            Adjustment = adjustment
                        };
                        rates.Add(accpacRate);
                    }
                }

                // Returning here means the swapped pass below runs only when no direct record
                // exists.
                if (rates.Count > 0)
                    return rates;

                //
                //  The source currency is SGD?
                //
                foreach (var cbRate in cbRates)
                {
                    // Matches when SGD is the pair's source: the record's currencies are the
                    // reverse of the request, so the rate is flagged for inversion and the entry's
                    // Source becomes the record's functional currency, SGD.
                    if (cbRate.Functional.Equals(source, StringComparison.InvariantCultureIgnoreCase) &&
                        cbRate.Source.Equals(functional, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var accpacRate = new AccpacRate
                        {
                            Source = cbRate.Functional,
                            ActualRate = cbRate.Rate,
                            Date = cbRate.RateDate,
                            Spread = spread,
                            InvertRate = true,
                            Adjustment = adjustment
                        };
                        rates.Add(accpacRate);
                    }
                }

                if (rates.Count > 0)
                    return rates;

                // Reached when the download holds no quote for the pair's non-SGD currency, for
                // example when that currency's field failed RateValid.
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_DOWNLOAD_RATE, source, functional),
                    EventLogEntryType.Warning);
                return null;
            }

            //
            //  We are doing triangulation, hence
            //
            var converteds = new List<AccpacRate>();

            //
            //  Convert the source currency to SGD
            //
            foreach (var cbRate in cbRates)
            {
                // Triangulation joins two records that share SGD: this pass takes the record
                // quoting the source currency in SGD, used as is and without the adjustment. For
                // source EUR and functional USD it takes the EUR record.
                if (cbRate.Functional.Equals(CB_CURRENCY, StringComparison.InvariantCultureIgnoreCase) &&
                    cbRate.Source.Equals(source, StringComparison.InvariantCultureIgnoreCase))
                {

                    var accpacRate = new AccpacRate
                    {
                        Source = source,
                        ActualRate = cbRate.Rate,
                        Date = cbRate.RateDate,
                        Spread = spread
                    };
                    converteds.Add(accpacRate);
                }
            }

            // Either leg missing means no cross rate can be built, so the pair is logged without
            // an explicit entry type and skipped.
            if (converteds.Count < 1)
            {
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_TRIANGULATE, source, functional));
                return null;
            }

            var conversions = new List<AccpacRate>();

            //
            //  Convert the functional currency to SGD
            //
            foreach (var cbRate in cbRates)
            {
                // The second leg is the functional currency's record, flagged for inversion; in
                // the EUR/USD example this is the USD record.
                if (cbRate.Functional.Equals(CB_CURRENCY, StringComparison.InvariantCultureIgnoreCase) &&
                    cbRate.Source.Equals(functional, StringComparison.InvariantCultureIgnoreCase))
                {

                    var accpacRate = new AccpacRate
                    {
                        Source = functional,
                        ActualRate = cbRate.Rate,
                        Date = cbRate.RateDate,
                        Spread = spread,
                        InvertRate = true,
                    };
                    conversions.Add(accpacRate);
                }
            }

            if (conversions.Count < 1)
            {
                log.Append(string.Format(Properties.Resources.MSG_CANNOT_TRIANGULATE, source, functional));
                return null;
            }

            // Every record from one download carries the same rateDate and each currency appears
            // at most once, so the date test succeeds here and at most one cross rate results.
            foreach (var converted in converteds)
            {
                foreach (var conversion in conversions)
                {
                    if (converted.Date.Equals(conversion.Date))
                    {
                        // The cross rate is the product of both entries' Rate values, read through
                        // Rate rather than ActualRate; the two log lines record each leg and the
                        // result, and the adjustment is applied only to this combined entry.
                        var accpacRate = new AccpacRate
                        {
                            Source = source,
                            ActualRate = (converted.Rate * conversion.Rate),
                            Date = converted.Date,
                            Spread = spread
                        };
                        accpacRate.Log.Add(string.Format(Properties.Resources.MSG_TRIANGULATE_LINE1,
                                                       conversion.FormattedRate, CB_CURRENCY, functional));
                        accpacRate.Log.Add(string.Format(Properties.Resources.MSG_TRIANGULATE_LINE2,
                            converted.FormattedRate, converted.Source, CB_CURRENCY,
                                                       accpacRate.FormattedRate, source, functional));
                        accpacRate.Adjustment = adjustment;
                        rates.Add(accpacRate);
                        // The break keeps one cross rate per source-side entry even if several
                        // functional-side entries share its date.
                        break;
                    }
                }
            }

            // Returning null rather than an empty list tells Download to build no table for this
            // pair.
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
            string sRateSource, DateTime rateDate)
        {
            //
            //  Download the rate
            //
            var cbRates = DownloadRates(log, sRateSource, rateDate);
            // A failed or cancelled download stops here, before any pair is evaluated or logged.
            if (cbRates == null)
                return null;

            //
            //  Convert to rate table
            //
            var accpacRateTables = new List<AccpacRateTable>();
            foreach (var currencyRate in currencyRates)
            {
                // Disabled pairs are skipped without any log entry.
                if (currencyRate.Enabled == false)
                    continue;

                var accpacRates = GetRates(currencyRate.Functional, currencyRate.Source, currencyRate.Spread, currencyRate.Adjustment,
                    cbRates, log);
                // Pairs GetRates could not form are left out; the reason was logged there.
                if ((accpacRates != null) && (accpacRates.Count > 0))
                {
                    // Every table uses the multiply operator and exact date matching, with
                    // description and rate source text from the resources and the rate type from
                    // the pair's own settings.
                    var accpacRateTable = new AccpacRateTable
                    {
                        Functional = currencyRate.Functional,
                        RateOperator = AccpacRateTable.RateOperators.Multiply,
                        Description = Properties.Resources.MONETARY_AUTHORITY_OF_SINGAPORE_RATE_TABLE_DESCRIPTION,
                        RateSource = Properties.Resources.MONETARY_AUTHORITY_OF_SINGAPORE_RATE_SOURCE,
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
        #endregion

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
            // Changed is only ever set to true here; a false argument is ignored instead of
            // clearing an earlier change.
            if (!bChanged)
                return;

            Changed = true;
        }

        #endregion
    }
}
