/*
 * Holds one currency-rate setting that is read from and written to XML as a CURRENCYRATE element,
 * and records whether any setting has been altered. Each property setter compares the new value
 * with the stored one and passes the result to SetChanged, which can raise the Changed flag but
 * never lower it. The class is also its own equality comparer, matching two instances on all eight
 * settings while ignoring Changed.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using DownloadRates.Properties;

namespace DownloadRates
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot(ElementName = "CURRENCYRATE")]
    public class CurrencyRate : IEqualityComparer<CurrencyRate>
    {
        /// <summary>
        /// Members are 0, 1 and 3 with no 2, so casting the integer 2 to this enum gives a value
        /// that matches no member.
        /// </summary>
        public enum UseRate
        {
            Bid = 0,
            Ask = 1,
            Average = 3
        }

        private string _averageratetype;
        private decimal _adjustment;
        private bool _enabled;

        private string _functional;
        private string _ratetype;
        private decimal _spread;
        private string _source;

        private UseRate _userate;

        /// <summary>
        /// Every assignment here runs through a setter, and the null string fields make each string
        /// setter mark Changed, so the last line clears the flag to leave a new object unchanged.
        /// </summary>
        public CurrencyRate()
        {
            Functional = string.Empty;
            Source = string.Empty;
            Ratetype = Properties.Settings.Default.DEFAULT_RATE_TYPE;
            AverageRatetype = string.Empty;
            Userate = UseRate.Bid;
            Adjustment = 0;
            Spread = 0;
            Enabled = true;
            Changed = false;
        }

        [XmlElement("FUNCTIONAL")]
        public string Functional
        {
            get => _functional;
            set
            {
                // A null stored value counts any assignment as a change, even assigning null;
                // otherwise strings compare by content, so writing "USD" over "USD" leaves Changed
                // as it was.
                if (_functional != null)
                    SetChanged(_functional != value);
                else
                    SetChanged(true);

                _functional = value;
            }
        }

        [XmlElement("SOURCE")]
        public string Source
        {
            get => _source;
            set
            {
                if (_source != null)
                    SetChanged(_source != value);
                else
                    SetChanged(true);

                _source = value;
            }
        }

        [XmlElement("RATETYPE")]
        public string Ratetype
        {
            get => _ratetype;
            set
            {
                if (_ratetype != null)
                    SetChanged(_ratetype != value);
                else
                    SetChanged(true);

                _ratetype = value;
            }
        }

        [XmlElement("AVERAGERATETYPE")]
        public string AverageRatetype
        {
            get => _averageratetype;
            set
            {
                if (_averageratetype != null)
                    SetChanged(_averageratetype != value);
                else
                    SetChanged(true);

                _averageratetype = value;
            }
        }
        
        [XmlElement("USERATE")]
        public UseRate Userate
        {
            get => _userate;
            set
            {
                // The backing field starts at Bid (0), so the constructor's assignment of Bid is
                // not counted as a change.
                SetChanged(_userate != value);
                _userate = value;
            }
        }

        [XmlElement("ADJUSTMENT")]
        public decimal Adjustment
        {
            get => _adjustment;
            set
            {
                // Decimal comparison is by numeric value, so replacing 1.0 with 1.00 is not a
                // change even though the scale differs.
                SetChanged(_adjustment != value);
                _adjustment = value;
            }
        }
        
        [XmlElement("SPREAD")]
        public decimal Spread
        {
            get => _spread;
            set
            {
                SetChanged(_spread != value);
                _spread = value;
            }
        }

        [XmlElement("ENABLED")]
        public bool Enabled
        {
            get => _enabled;
            set
            {
                SetChanged(_enabled != value);
                _enabled = value;
            }
        }

        [XmlIgnore]
        public bool Changed { get; set; }

        /// <summary>
        /// Only sets Changed to true; a caller must assign Changed = false directly to reset it,
        /// for example after saving.
        /// </summary>
        private void SetChanged(bool bChanged)
        {
            if (bChanged == false)
                return;

            Changed = true;
        }

        /// <summary>
        /// Changed is left out, so an edited object still equals an unedited one with the same
        /// settings.
        /// </summary>
        public bool Equals(CurrencyRate x, CurrencyRate y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            // GetHashCode must use the same fields.
            return x.Functional == y.Functional &&
                   x.Source == y.Source &&
                   x.Ratetype == y.Ratetype &&
                   x.AverageRatetype == y.AverageRatetype &&
                   x.Spread == y.Spread &&
                   x.Userate == y.Userate &&
                   x.Adjustment == y.Adjustment &&
                   x.Enabled == y.Enabled;
        }

        /// <summary>
        /// The hash combines the same eight fields that Equals compares, so equal objects always
        /// hash alike, and a null string field contributes 0; obj itself must not be null. Because
        /// XOR is order-free, swapping the Functional and Source values gives the same hash, which
        /// only costs a collision.
        /// </summary>
        public int GetHashCode(CurrencyRate obj)
        {
            var hashFunctional = null == obj.Functional ? 0 : obj.Functional.GetHashCode();
            var hashSource = null == obj.Source ? 0 : obj.Source.GetHashCode();
            var hashRatetype = null == obj.Ratetype ? 0 : obj.Ratetype.GetHashCode();
            var hashAverageRatetype = null == obj.AverageRatetype ? 0 : obj.AverageRatetype.GetHashCode();
            var hashSpread = obj.Spread.GetHashCode();
            var hashUserate = obj.Userate.GetHashCode();
            var hashAdjustment = obj.Adjustment.GetHashCode();
            var hashEnabled = obj.Enabled.GetHashCode();

            return hashFunctional ^ hashSource ^ hashRatetype ^ hashAverageRatetype ^ hashSpread ^ hashUserate ^ hashAdjustment ^ hashEnabled;
        }
    }
}
