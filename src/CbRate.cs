/*
 * Holds one downloaded rate row for the bank settings classes: a currency pair, its date and its
 * rate. The copy constructor copies all four properties.
 */
using System;

namespace DownloadRates
{
    class CbRate
    {
        public CbRate()
        {
        }

        public CbRate(CbRate r)
        {
            Source = r.Source;
            Functional = r.Functional;
            Rate = r.Rate;
            RateDate = r.RateDate;
        }

        public string Source { get; set; }
        public string Functional { get; set; }
        public DateTime RateDate { get; set; }
        public decimal Rate { get; set; }
    }
}
