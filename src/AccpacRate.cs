/*
 * Carries one downloaded rate for a source currency and keeps Rate, the value to be stored,
 * derived from ActualRate through property setters, with Log collecting a message for each change.
 * Setting ActualRate resets Rate, setting InvertRate to true replaces Rate with the reciprocal of
 * ActualRate, and a nonzero Adjustment scales whatever Rate holds at that moment. The order of
 * assignment therefore decides the result, because an inversion made after an adjustment discards
 * it.
 */
using System.Collections.Generic;
using System.Globalization;

namespace DownloadRates
{
    public class AccpacRate
    {
        public const int SpreadPrecision = 7;
        private decimal _actualRate;
        private decimal _adjustment;
        private bool _invertRate;

        public AccpacRate()
        {
            Source = string.Empty;
            ActualRate = decimal.One;
            Date = System.DateTime.Now;
            Spread = decimal.Zero;
            Log = new List<string>();
            Adjustment = decimal.Zero;
        }

        public string Source { get; set; }
        public decimal Spread { get; set; }

        public System.DateTime Date { get; set; }
        public List<string> Log { get; set; }

        public decimal Rate { get; private set; }

        public decimal ActualRate
        {
            get => _actualRate;
            set
            {
                _actualRate = value;
                Rate = _actualRate;
            }
        }

        public decimal Adjustment
        {
            get => _adjustment;
            set
            {
                _adjustment = value;
                if (_adjustment == decimal.Zero || Rate == decimal.Zero) return;
                // Adjustment is a percentage of the current Rate: with Rate 0.5 and Adjustment 10,
                // 0.5 * 10 / 100 = 0.05 and Rate becomes 0.55; each later nonzero assignment
                // applies again on top of that.
                var rateAdjustment = Rate * _adjustment / new decimal(100);
                var actualRate = Rate;
                Rate += rateAdjustment;
                Log.Add(string.Format(Properties.Resources.MSG_RATE_ADJUSTED, FormatRate(actualRate), _adjustment,
                    FormatRate(rateAdjustment), FormattedRate));
            }
        }

        public bool InvertRate
        {
            get => _invertRate;
            set
            {
                _invertRate = value;
                if (!_invertRate) return;
                if (ActualRate != decimal.Zero) Rate = decimal.One / ActualRate;
                Log.Add(string.Format(Properties.Resources.MSG_RECIPROCAL_RATE_USED,
                    FormattedActualRate,
                    FormattedRate,
                    Source));
            }
        }

        private static string FormatRate(decimal r)
        {
            // Uses ten decimal places plus an ellipsis when the invariant form is at least as long
            // as the F10 form, which uses the current culture: 1.5 stays "1.5", while
            // 0.123456789012 becomes "0.1234567890...".
            return r.ToString(CultureInfo.InvariantCulture).Length >= r.ToString("F10").Length
                ? r.ToString("F10").Trim() + "..."
                : r.ToString(CultureInfo.InvariantCulture).Trim();
        }

        public string FormattedRate => FormatRate(Rate);
        public string FormattedActualRate => FormatRate(ActualRate);
    }
}
