/*
 * Writes currency rates into a rate table keyed by a functional currency and a rate type, through
 * the composed views of an AccpacCurrencyViews instance. Update inserts each AccpacRate in Rates
 * unless the table already holds a rate for that source and date, creating the table header from
 * settings when none exists; PutRate first converts each value to the table's rate operator and to
 * the rate field's precision. InsertAverageRates averages last month's stored rates for each
 * enabled currency with an average rate type and stores the result dated the first of this month.
 * Both methods map currency codes through settings first, restore the log nesting on exit, and
 * save the header only when the detail view reports unposted revisions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace DownloadRates
{
    public class AccpacRateTable
    {
        public AccpacRateTable()
        {
            Functional = string.Empty;
            RateType = Properties.Settings.Default.DEFAULT_RATE_TYPE;
            RateOperator = RateOperators.Multiply;
            DateMatch = DateMatching.Exact;
            Rates = new List<AccpacRate>();
            Propagate = true;
        }

        public string Functional { get; set; }
        public string RateType { get; set; }
        public RateOperators RateOperator { get; set; }
        public DateMatching DateMatch { get; set; }
        public List<AccpacRate> Rates { get; set; }
        public string Description { get; set; }
        public string RateSource { get; set; }
        public DateMatching Matching { get; set; }
        public bool Propagate { get; set; }

        /// <summary>
        /// Prepares the rate fields of the current ViewCSCRD record. It reads the operator from the
        /// header record already in ViewCSCRH, so that header must be read or filled first; it
        /// returns false, with an error logged, when the rounded value is zero or negative.
        /// </summary>
        public bool PutRate(AccpacCurrencyViews v, AccpacRate rate, Logging log)
        {
            decimal accpacRate = rate.Rate;
            var accpacRateOper =
                (RateOperators)(ushort)Convert.ToInt32(v.ViewCSCRH.GetValue(5), CultureInfo.InvariantCulture);
            // Rates here are expressed for RateOperator; if the table uses the other operator the
            // reciprocal is stored, for example 0.8 under Multiply becomes 1 / 0.8 = 1.25 for a
            // Divide table.
            if (RateOperator != accpacRateOper)
            {
                accpacRate = decimal.One / accpacRate;
                rate.Log.Add(string.Format(Properties.Resources.MSG_RATE_OPERATION, RateOperator,
                    accpacRateOper));
            }

            // Rounds to the precision the view declares for the rate field; a tiny positive rate
            // such as 0.00000001 rounds to 0 at seven places, and the check below then rejects it.
            accpacRate = decimal.Round(accpacRate, (int)v.ViewCSCRD.Field(5).Precision);
            if (accpacRate != rate.Rate)
            {
                rate.Log.Add(string.Format(Properties.Resources.MSG_RATE_ROUNDED,
                    rate.FormattedRate,
                    v.ViewCSCRD.Field(5).Precision,
                    accpacRate));
            }

            if (accpacRate <= decimal.Zero)
            {
                var accpacKey = ViewHelper.ViewDisplayKey(v.ViewCSCRD.View, 0);
                log.Append(string.Format(Properties.Resources.MSG_ERROR_RATE,
                    rate.FormattedRate,
                    v.ViewCSCRD.Field(5).Precision,
                    accpacKey));
                return false;
            }

            // Both values are written as invariant-culture strings, so the decimal separator does
            // not depend on the machine's culture; the spread is written without rounding.
            v.ViewCSCRD.PutValue(5, accpacRate.ToString(CultureInfo.InvariantCulture), false);
            v.ViewCSCRD.PutValue(6, rate.Spread.ToString(CultureInfo.InvariantCulture), false);
            return true;
        }

        /// <summary>
        /// Builds the log text for the current ViewCSCRD record from its rate, rate type, source
        /// and functional currency fields and its date, with the date in the current culture's
        /// short form.
        /// </summary>
        private static string RateString(AccpacCurrencyViews v)
        {
            var rateDate = (DateTime)v.ViewCSCRD.GetValue(4);
            return string.Format(Properties.Resources.MSG_RATE_STRING,
                v.ViewCSCRD.GetValue(5),
                v.ViewCSCRD.GetValue(2),
                v.ViewCSCRD.GetValue(3),
                v.ViewCSCRD.GetValue(1),
                rateDate.ToString("d"));
        }

        /// <summary>
        /// Inserts only when PutRate accepted the value. At Detail level the rate's own Log
        /// messages are written one nesting level deeper under the inserting message; the insert is
        /// not wrapped here, so an exception reaches the caller's per-rate handler.
        /// </summary>
        private void InsertRate(AccpacCurrencyViews v, AccpacRate rate, Logging log)
        {
            if (!PutRate(v, rate, log)) return;

            var rateStr = RateString(v);
            if (log.Level == Logging.LogLevel.Detail)
            {
                log.Append(string.Format(Properties.Resources.MSG_INSERTING_RATE, rateStr));
                log.Nesting++;
                foreach (var m in rate.Log) log.Append(m);
                log.Nesting--;
            }

            v.ViewCSCRD.Insert();
            if (log.Level == Logging.LogLevel.Detail)
                log.Append(string.Format(Properties.Resources.MSG_RATE_INSERTED, rateStr));
        }

        /// <summary>
        /// Used for average rates: the decimal goes in as it is, with no operator conversion,
        /// rounding or positive check, since InsertAverageRates has already skipped values of zero
        /// or less.
        /// </summary>
        private void InsertRate(AccpacCurrencyViews v, decimal rate, decimal spread, Logging log)
        {
            v.ViewCSCRD.PutValue(5, rate, false);
            v.ViewCSCRD.PutValue(6, spread, false);
            v.ViewCSCRD.Insert();
            if (log.Level == Logging.LogLevel.Detail)
                log.Append(string.Format(Properties.Resources.MSG_RATE_INSERTED, RateString(v)));
        }

        public void RateExists(AccpacCurrencyViews v, Logging log)
        {
            if (log.Level == Logging.LogLevel.Detail)
                log.Append(string.Format(Properties.Resources.MSG_RATE_ALREADY_EXISTS, RateString(v)));
        }

        /// <summary>
        /// Numeric values match what PutRate reads from, and what InsertAverageRates copies into,
        /// the header's rate operator field.
        /// </summary>
        public enum RateOperators : ushort
        {
            Multiply = 1,
            Divide = 2
        }

        public enum DateMatching : ushort
        {
            Exact = 1,
            Later = 2,
            Earlier = 3
        }

        /// <summary>
        /// Written to header field 30 before the header is saved, chosen from Propagate in Update
        /// and from settings.Propagate in InsertAverageRates.
        /// </summary>
        private enum PropagateChanges : ushort
        {
            Later = 0,
            Now = 1
        }

        /// <summary>
        /// Rebuilt by InitializeCurrencyCodeMap at the start of each Update and InsertAverageRates
        /// call; until then MapCurrencyCode returns null for every code.
        /// </summary>
        private Dictionary<string, string> _currencyCodeMap;

        /// <summary>
        /// Keys and values are trimmed, mappings with a null or empty side are skipped, and for a
        /// duplicate from-code only the first mapping is kept; a value of only spaces trims to
        /// empty, which MapCurrencyCode treats as no mapping.
        /// </summary>
        private void InitializeCurrencyCodeMap(Settings settings)
        {
            _currencyCodeMap = new Dictionary<string, string>();

            // Add currency code mappings
            if (settings.CurrencyCodeMappings == null) return;
            foreach (var mapping in settings.CurrencyCodeMappings)
            {
                if (string.IsNullOrEmpty(mapping.FromCurrencyCode) ||
                    string.IsNullOrEmpty(mapping.ToCurrencyCode)) continue;
                if (_currencyCodeMap.ContainsKey(mapping.FromCurrencyCode.Trim())) continue;
                _currencyCodeMap.Add(mapping.FromCurrencyCode.Trim(), mapping.ToCurrencyCode.Trim());
            }
        }

        /// <summary>
        /// Each early return logs a warning or error and skips the success message; the finally
        /// block restores the nesting in every case, and any exception outside the per-rate handler
        /// is logged against the header view's session instead of being thrown.
        /// </summary>
        public void Update(Settings settings, Logging log, AccpacCurrencyViews v)
        {
            var saveNesting = log.Nesting;
            try
            {
                log.Nesting++;
                log.Append(string.Format(Properties.Resources.MSG_STARTED,
                    Properties.Resources.MSG_INSERTING_RATES_INTO_ACCPAC));
                log.Nesting++;
                InitializeCurrencyCodeMap(settings);
                var cmFunctional = MapCurrencyCode(Functional);
                if (!cmFunctional.Equals(Functional) && log.Level == Logging.LogLevel.Detail)
                    log.Append("Mapping Functional Currency " + Functional + " to " + cmFunctional + ".");
                if (Rates.Count < 1)
                {
                    log.Append(Properties.Resources.WARNING_NO_RATES_DOWNLOADED, EventLogEntryType.Warning);
                    return;
                }

                if (string.IsNullOrEmpty(cmFunctional))
                {
                    log.Append(
                        string.Format(Properties.Resources.ERROR_CANNOT_BE_BLANK,
                            (string)v.ViewCSCCD.Field(1).Description), EventLogEntryType.Error);
                    return;
                }

                // The functional currency must exist as a currency record before anything is
                // written; the same check runs below for each rate's source currency.
                v.ViewCSCCD.PutValue(1, cmFunctional, false);
                if (!v.ViewCSCCD.Read())
                {
                    log.Append(
                        string.Format(Properties.Resources.ERROR_RECORD_DOES_NOT_EXIST,
                            (string)v.ViewCSCCD.Field(1).Description,
                            v.ViewCSCCD.GetValue(1)), EventLogEntryType.Error);
                    return;
                }

                if (string.IsNullOrEmpty(RateType))
                {
                    log.Append(
                        string.Format(Properties.Resources.ERROR_CANNOT_BE_BLANK,
                            (string)v.ViewCSCRT.Field(1).Description), EventLogEntryType.Error);
                    return;
                }

                v.ViewCSCRT.PutValue(1, RateType, false);
                if (!v.ViewCSCRT.Read())
                {
                    log.Append(
                        string.Format(Properties.Resources.ERROR_RECORD_DOES_NOT_EXIST,
                            (string)v.ViewCSCRT.Field(1).Description,
                            v.ViewCSCRT.GetValue(1)), EventLogEntryType.Error);
                    return;
                }

                // Clears the header record before setting its key, then looks the table up by
                // functional currency and rate type.
                v.ViewCSCRH.RecordClear();
                v.ViewCSCRH.PutValue(1, cmFunctional, false);
                v.ViewCSCRH.PutValue(2, RateType, false);
                var existingTable = v.ViewCSCRH.Read();
                // For a missing table the header is filled from settings, not from this object's
                // RateOperator and DateMatch, and it is inserted only after the loop.
                if (existingTable == false)
                {
                    // New rate table
                    v.ViewCSCRH.PutValue(3, Description, false);
                    v.ViewCSCRH.PutValue(6, RateSource, false);
                    v.ViewCSCRH.PutValue(5, settings.RateOperator, false);
                    v.ViewCSCRH.PutValue(4, settings.DateMatch, false);
                    log.Append("New Currency Rate Table created with Date Matching " +
                               ((string)v.ViewCSCRH.Field(4).PresentationStrings.FieldString).Trim() +
                               " and Rate Operator " +
                               ((string)v.ViewCSCRH.Field(5).PresentationStrings.FieldString).Trim() +
                               ".");
                }

                // Insert new rates
                foreach (var rate in Rates)
                {
                    // Cancelling returns here, before the header save below and without the
                    // success message.
                    if (log.CancelButtonPressed) return;
                    var cmSource = MapCurrencyCode(rate.Source);
                    if (!cmSource.Equals(rate.Source) && log.Level == Logging.LogLevel.Detail)
                        log.Append("Mapping Source Currency " + rate.Source + " to " + cmSource + ".");
                    v.ViewCSCCD.PutValue(1, cmSource, false);
                    if (v.ViewCSCCD.Read())
                    {
                        try
                        {
                            // The detail record is cleared and keyed by source currency and date
                            // for each rate; for a new table the read is skipped, and an existing
                            // rate with the same key is never overwritten.
                            v.ViewCSCRD.RecordClear();
                            v.ViewCSCRD.PutValue(3, cmSource, false);
                            v.ViewCSCRD.PutValue(4, rate.Date, false);
                            if (existingTable == false)
                            {
                                // New rate table, so just insert the rates
                                InsertRate(v, rate, log);
                            }
                            else if (v.ViewCSCRD.Read() == false)
                            {
                                // No existing rate, so insert the new rate
                                InsertRate(v, rate, log);
                            }
                            else
                            {
                                // Rate already exists.
                                RateExists(v, log);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one rate is logged and the loop carries on with the
                            // next rate.
                            log.Append(v.ViewCSCCD.View.Session, "Update", ex);
                        }
                    }
                    else
                        log.Append(
                            string.Format(Properties.Resources.ERROR_RECORD_DOES_NOT_EXIST,
                                (string)v.ViewCSCCD.Field(1).Description,
                                v.ViewCSCCD.GetValue(1)), EventLogEntryType.Error);
                }

                // The header is saved only when the detail view reports unposted revisions, with
                // the propagate choice written first: an existing header is updated and a new one
                // inserted.
                if (v.ViewCSCRD.UnpostedRevisions)
                {
                    v.ViewCSCRH.PutValue(30,
                        Propagate ? PropagateChanges.Now : PropagateChanges.Later, false);
                    if (existingTable)
                        v.ViewCSCRH.Update();
                    else
                        v.ViewCSCRH.Insert();
                }

                log.Nesting--;
                log.Append(string.Format(Properties.Resources.MSG_SUCCEEDED,
                    Properties.Resources.MSG_INSERTING_RATES_INTO_ACCPAC));
            }
            catch (Exception ex)
            {
                log.Append(v.ViewCSCRH.View.Session, "Update", ex);
            }
            finally
            {
                log.Nesting = saveNesting;
            }
        }

        /// <summary>
        /// Each qualifying entry of settings.CurrencyRates is handled on its own: a failed check
        /// logs an error where one applies and moves to the next entry, so one bad currency does
        /// not stop the rest.
        /// </summary>
        public void InsertAverageRates(Settings settings, Logging log, AccpacCurrencyViews v)
        {
            var saveNesting = log.Nesting;
            // bNoAverageRates stays true until the first qualifying currency. This means that the
            // start and finish messages, and the nesting change, appear only if some currency
            // qualifies.
            var bNoAverageRates = true;
            var bWriteRates = false;
            try
            {
                InitializeCurrencyCodeMap(settings);
                foreach (var currencyRate in settings.CurrencyRates)
                {
                    // Entries that are disabled or have no average rate type are skipped without
                    // any log entry.
                    if (!currencyRate.Enabled || string.IsNullOrEmpty(currencyRate.AverageRatetype)) continue;
                    if (bNoAverageRates)
                    {
                        log.Append(string.Format(Properties.Resources.MSG_STARTED,
                            "Inserting average rates into Sage 300"));
                        log.Nesting++;
                    }

                    bNoAverageRates = false;

                    var cmFunctional = MapCurrencyCode(currencyRate.Functional);
                    var cmSource = MapCurrencyCode(currencyRate.Source);
                    if (!string.Equals(cmFunctional, currencyRate.Functional) && log.Level == Logging.LogLevel.Detail)
                        log.Append("Mapping Functional Currency " + currencyRate.Functional + " to " + cmFunctional +
                                   ".");
                    if (string.IsNullOrEmpty(cmFunctional))
                    {
                        log.Append(
                            string.Format(Properties.Resources.ERROR_CANNOT_BE_BLANK,
                                (string)v.ViewCSCCD.Field(1).Description),
                            EventLogEntryType.Error);
                        continue;
                    }

                    v.ViewCSCCD.PutValue(1, cmFunctional, false);
                    if (!v.ViewCSCCD.Read())
                    {
                        log.Append(
                            string.Format(Properties.Resources.ERROR_RECORD_DOES_NOT_EXIST,
                                (string)v.ViewCSCCD.Field(1).Description,
                                v.ViewCSCCD.GetValue(1)), EventLogEntryType.Error);
                        continue;
                    }

                    if (!string.Equals(cmSource, currencyRate.Source) && log.Level == Logging.LogLevel.Detail)
                        log.Append("Mapping Source Currency " + currencyRate.Source + " to " + cmSource + ".");
                    if (string.IsNullOrEmpty(cmSource))
                    {
                        log.Append(
                            string.Format(Properties.Resources.ERROR_CANNOT_BE_BLANK,
                                (string)v.ViewCSCCD.Field(1).Description),
                            EventLogEntryType.Error);
                        continue;
                    }

                    v.ViewCSCCD.PutValue(1, cmSource, false);
                    if (!v.ViewCSCCD.Read())
                    {
                        log.Append(
                            string.Format(Properties.Resources.ERROR_RECORD_DOES_NOT_EXIST,
                                (string)v.ViewCSCCD.Field(1).Description,
                                v.ViewCSCCD.GetValue(1)), EventLogEntryType.Error);
                        continue;
                    }


                    v.ViewCSCRT.PutValue(1, currencyRate.AverageRatetype, false);
                    if (!v.ViewCSCRT.Read())
                    {
                        log.Append(
                            string.Format(Properties.Resources.ERROR_RECORD_DOES_NOT_EXIST,
                                (string)v.ViewCSCRT.Field(1).Description,
                                v.ViewCSCRT.GetValue(1)), EventLogEntryType.Error);
                        continue;
                    }

                    // Keyed by functional currency, average rate type, source and the first day of
                    // this month; if that rate already exists the entry is skipped, so a second
                    // run within the same month adds nothing.
                    v.ViewCSCRD.RecordClear();
                    v.ViewCSCRD.PutValue(1, cmFunctional, false);
                    v.ViewCSCRD.PutValue(2, currencyRate.AverageRatetype, false);
                    v.ViewCSCRD.PutValue(3, cmSource, false);
                    v.ViewCSCRD.PutValue(4, v.FirstDayOfThisMonth, false);
                    if (v.ViewCSCRD.Read())
                    {
                        continue;
                    }

                    // Get the average rate over the previous month
                    var sSql = "SELECT ISNULL(AVG([RATE]),0) FROM [CSCRD] WHERE [HOMECUR]='" + SqlString(cmFunctional) +
                               "' AND [RATETYPE]='" + SqlString(currencyRate.Ratetype) +
                               "' AND [SOURCECUR]='" + SqlString(cmSource) +
                               "' " + string.Format("AND [RATEDATE]>={0:yyyyMMdd} AND [RATEDATE]<={1:yyyyMMdd}",
                                   v.FirstDayOfLastMonth, v.LastDayOfLastMonth);
                    // The query above averages the regular rate type (Ratetype), not the average
                    // one, over the whole previous month, comparing dates as yyyyMMdd numbers;
                    // ISNULL turns a month without rows into 0, and stored rates of 1.10 and 1.20
                    // give 1.15.
                    decimal rate;
                    using (var query = new CSQuery(v.DbLink, sSql))
                    {
                        rate = 0M;
                        // Only the first row is read; rate stays 0 when no row is fetched, and a
                        // result of zero or less skips the entry just below.
                        if (query.QueryFetch()) rate = Convert.ToDecimal(query.QueryFieldValue(0));
                    }

                    if (rate <= 0M) continue;

                    v.ViewCSCRH.RecordClear();
                    v.ViewCSCRH.PutValue(1, cmFunctional, false);
                    v.ViewCSCRH.PutValue(2, currencyRate.AverageRatetype, false);
                    // When the average rate type has no header yet, its description, source and
                    // operator are copied from the header of the regular rate type through a
                    // direct query.
                    var existingTable = v.ViewCSCRH.Read();
                    if (!existingTable)
                    {
                        sSql = "SELECT [TABLEDESC],[RATESRCE],[RATEOPER],[DATEMATCH] FROM [CSCRH] WHERE [HOMECUR]='" +
                               SqlString(cmFunctional) +
                               "' AND [RATETYPE]='" + SqlString(currencyRate.Ratetype) + "'";
                        string description;
                        string rateSource;
                        ushort rateOper;
                        using (var query = new CSQuery(v.DbLink, sSql))
                        {
                            // Without a regular-rate table there is nothing to copy, so the entry
                            // is skipped with an error; the continue also disposes the query as it
                            // leaves the using block.
                            if (query.QueryFetch() == false)
                            {
                                log.Append(
                                    "There is no rate table defined for functional currency " + cmFunctional +
                                    " and rate type " + currencyRate.Ratetype +
                                    " used to determine average rate.", EventLogEntryType.Error);
                                continue;
                            }

                            description = query.QueryFieldValue(0);
                            rateSource = query.QueryFieldValue(1);
                            rateOper = Convert.ToUInt16(query.QueryFieldValue(2));
                        }

                        v.ViewCSCRH.PutValue(3, description, false);
                        v.ViewCSCRH.PutValue(6, rateSource, false);
                        v.ViewCSCRH.PutValue(5, rateOper, false);
                        // New average-rate tables always get Earlier date matching, whatever
                        // settings.DateMatch holds.
                        v.ViewCSCRH.PutValue(4, (ushort)DateMatching.Earlier, false);
                        log.Append("New Currency Rate Table created with Date Matching " +
                                   ((string)v.ViewCSCRH.Field(4).PresentationStrings.FieldString).Trim() +
                                   " and Rate Operator " +
                                   ((string)v.ViewCSCRH.Field(5).PresentationStrings.FieldString).Trim() +
                                   ".");
                    }

                    try
                    {
                        // The detail key is set again after the header work, this time only source
                        // and date; an existing rate found by the read is left alone and nothing
                        // is logged.
                        v.ViewCSCRD.RecordClear();
                        v.ViewCSCRD.PutValue(3, cmSource, false);
                        v.ViewCSCRD.PutValue(4, v.FirstDayOfThisMonth, false);
                        if (existingTable == false)
                        {
                            // New rate table, so just insert the rates
                            InsertRate(v, rate, currencyRate.Spread, log);
                        }
                        else if (v.ViewCSCRD.Read() == false)
                        {
                            // No existing rate, so insert the new rate
                            InsertRate(v, rate, currencyRate.Spread, log);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Append(v.ViewCSCCD.View.Session, "CalculateAverageRates", ex);
                    }

                    // settings.Propagate is used here rather than this object's Propagate;
                    // bWriteRates records that at least one header was saved.
                    if (v.ViewCSCRD.UnpostedRevisions)
                    {
                        v.ViewCSCRH.PutValue(30,
                            settings.Propagate ? PropagateChanges.Now : PropagateChanges.Later, false);
                        if (existingTable)
                            v.ViewCSCRH.Update();
                        else
                            v.ViewCSCRH.Insert();
                        bWriteRates = true;
                    }
                }

                // If no entry qualified, the method returns without any start or finish message;
                // the finally block still restores the nesting.
                if (bNoAverageRates) return;

                // bWriteRates stays false when no header save happened, for instance because every
                // average for this month already existed.
                if (!bWriteRates)
                {
                    log.Append(
                        string.Format("All average rates exist for {0:d}, and no average rates need to be inserted.",
                            v.FirstDayOfThisMonth));
                }

                log.Nesting--;
                log.Append(string.Format(Properties.Resources.MSG_SUCCEEDED,
                    "Inserting average rates into Sage 300"));
            }
            catch (Exception ex)
            {
                log.Append(v.ViewCSCRH.View.Session, "CalculateAverageRates", ex);
            }
            finally
            {
                log.Nesting = saveNesting;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted SQL literal, for example
        /// O'B becomes O''B; null stays null, which concatenates as an empty string.
        /// </summary>
        private static string SqlString(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Lookup is exact on the untrimmed code: with a mapping AUD to AUS, "AUD" gives "AUS",
        /// "CAD" comes back unchanged, and "AUD " finds no key and comes back unchanged too.
        /// </summary>
        private string MapCurrencyCode(string code)
        {
            if (code == null) return null;
            if (_currencyCodeMap == null) return null;
            if (!_currencyCodeMap.ContainsKey(code)) return code;
            return string.IsNullOrEmpty(_currencyCodeMap[code]) ? code : _currencyCodeMap[code];
        }
    }
}
