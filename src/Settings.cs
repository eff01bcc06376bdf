/*
 * Serializable job configuration: the chosen rate provider and its own settings object, Accpac
 * details, currency rates and code mappings, email, logging and timing options. Every public
 * setter reports a real change through SetChanged. The Changed property combines this object's
 * flag with the flags of every nested settings object, so one read tells whether anything needs
 * saving and one assignment of false clears them all. The Provider setter keeps exactly one
 * provider settings object alive and nulls the rest.
 */
using DownloadRates.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using static DownloadRates.Settings.RateProviders;

namespace DownloadRates
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot(ElementName = "SETTINGS")]
    public class Settings
    {
        /// <summary>
        /// Backing fields are written only inside the property setters, which is what keeps change
        /// tracking accurate.
        /// </summary>
        private List<CurrencyCodeMapping> _currencyCodeMappings;
        private RateProviders _provider;
        private string _jobName;
        private Logging.LogLevel _loglevel;
        private AccpacSettings _accpac;
        private List<CurrencyRate> _currencyRates;
        private BankOfCanadaSettings _bankofcanada;
        private USFedSettings _usfed;
        private CurrencyLayerSettings _currencylayer;
        private BankOfAustraliaSettings _bankofaustralia;
        private MonetaryAuthorityOfSingaporeSettings _monetaryauthorityofsingapore;
        private APILayerSettings _apilayer;
        private BankAlMaghribSettings _bankalmaghrib;
        private EmailSettings _email;
        private bool _propagate;
        private int _delay;
        private int _maximumDelay;
        private int _dateMatch;
        private int _rateOperator;
        /// <summary>
        /// This object's own flag. Nested objects keep their own flags, which the Changed getter
        /// adds in.
        /// </summary>
        private bool _changed;

        /// <summary>
        /// Display names offered for selection, mapped to the providers still supported. Retired
        /// providers are absent.
        /// </summary>
        [XmlIgnore]
        public static readonly Dictionary<string, RateProviders> RateProviderChoices = new Dictionary<string, RateProviders>
        {
            {"Bank of Canada", RateProviders.BankOfCanada},
            {"U.S. Federal Reserve", RateProviders.USFed},
            {"currencylayer", RateProviders.CurrencyLayer},
            {"Reserve Bank of Australia", RateProviders.BankOfAustralia},
            {"Monetary Authority of Singapore", RateProviders.MonetaryAuthorityOfSingapore},
            {"APILayer", RateProviders.APILayer},
            {"Bank Al-Maghrib", RateProviders.BankAlMaghrib}
        };

        /// <summary>
        /// Each assignment here goes through a setter and marks the object changed, so Changed =
        /// false must stay the last step; moving it earlier would leave a fresh Settings reporting
        /// unsaved changes. Setting Provider creates a BankOfCanadaSettings because _provider
        /// starts at Google, the zero value, so the assignment is a real change that runs the
        /// BankOfCanada case.
        /// </summary>
        public Settings()
        {
            Accpac = new AccpacSettings();
            CurrencyRates = new List<CurrencyRate>();
            JobName = Properties.Settings.Default.DEFAULT_TASK_NAME;
            Loglevel = Logging.LogLevel.Detail;
            Provider = Settings.RateProviders.BankOfCanada;
            Email = new EmailSettings();
            Propagate = true;
            Delay = Properties.Settings.Default.DEFAULT_DELAY;
            MaximumDelay = Properties.Settings.Default.DEFAULT_MAXIMUM_DELAY;
            RateOperator = (int)AccpacRateTable.RateOperators.Multiply;
            DateMatch = (int)AccpacRateTable.DateMatching.Exact;
            CurrencyCodeMappings = new List<CurrencyCodeMapping>();
            Changed = false;
        }

        /// <summary>
        /// Only ever raises the flag. A false argument leaves it as it was, so a later unchanged
        /// assignment cannot hide an earlier real change. Clearing happens only through Changed =
        /// false.
        /// </summary>
        private void SetChanged(bool bChanged)
        {
            if (!bChanged)
            {
                return;
            }
            Changed = true;
        }

        [XmlElement("CURRENCYCODEMAPPINGS")]
        public List<CurrencyCodeMapping> CurrencyCodeMappings
        {
            get => _currencyCodeMappings;
            set
            {
                // The exclusive-or is true when exactly one of the old and new lists is null,
                // which always counts as a change. Two nulls count as none.
                if (_currencyCodeMappings == null ^ value == null)
                {
                    SetChanged(true);
                }
                else
                {
                    if (_currencyCodeMappings != null && value != null)
                    {
                        IEqualityComparer<CurrencyCodeMapping> comparer = new CurrencyCodeMapping();
                        // Compares the lists as sets in both directions, with CurrencyCodeMapping
                        // acting as its own equality comparer, so reordering or repeating an entry
                        // is not a change. Old [A, B] against new [B, A, A] gives no change, while
                        // new [A] gives one because B is missing.
                        var changed = value.Except(_currencyCodeMappings, comparer).Any() || _currencyCodeMappings.Except(value, comparer).Any();
                        SetChanged(changed);
                    }
                }
                _currencyCodeMappings = value;
            }
        }

        [XmlElement("PROVIDER")]
        public RateProviders Provider
        {
            get => _provider;
            set
            {
                // Marks a change only when the provider differs, but the switch below reconciles
                // the provider settings objects either way.
                SetChanged(_provider != value);
                _provider = value;

                switch (_provider)
                {
                    // Providers with no case here, the ones in RateProvidersNoLongerSupported,
                    // leave every provider settings object as it is.
                    default:
                        return;
                    case Settings.RateProviders.BankOfCanada:
                        // An existing settings object is kept, so values already loaded for this
                        // provider survive; only a missing one is filled with defaults. Clearing
                        // the others goes through their setters, so each non-null one removed also
                        // marks a change. Every case below follows this pattern.
                        if (BankOfCanada == null)
                        {
                            BankOfCanada = new BankOfCanadaSettings();
                        }
                        USFed = null;
                        CurrencyLayer = null;
                        BankOfAustralia = null;
                        MonetaryAuthorityOfSingapore = null;
                        APILayer = null;
                        BankAlMaghrib = null;
                        break;
                    case Settings.RateProviders.USFed:
                        if (USFed == null)
                        {
                            USFed = new USFedSettings();
                        }
                        BankOfCanada = null;
                        CurrencyLayer = null;
                        BankOfAustralia = null;
                        MonetaryAuthorityOfSingapore = null;
                        APILayer = null;
                        BankAlMaghrib = null;
                        break;
                    case Settings.RateProviders.CurrencyLayer:
                        if (CurrencyLayer == null)
                        {
                            CurrencyLayer = new CurrencyLayerSettings();
                        }
                        BankOfCanada = null;
                        USFed = null;
                        BankOfAustralia = null;
                        MonetaryAuthorityOfSingapore = null;
                        APILayer = null;
                        BankAlMaghrib = null;
                        break;
                    case Settings.RateProviders.BankOfAustralia:
                        if (BankOfAustralia == null)
                        {
                            BankOfAustralia = new BankOfAustraliaSettings();
                        }
                        BankOfCanada = null;
                        USFed = null;
                        CurrencyLayer = null;
                        MonetaryAuthorityOfSingapore = null;
                        APILayer = null;
                        BankAlMaghrib = null;
                        break;
                    case Settings.RateProviders.MonetaryAuthorityOfSingapore:
                        if (MonetaryAuthorityOfSingapore == null)
                        {
                            MonetaryAuthorityOfSingapore = new MonetaryAuthorityOfSingaporeSettings();
                        }
                        BankOfCanada = null;
                        USFed = null;
                        CurrencyLayer = null;
                        BankOfAustralia = null;
                        APILayer = null;
                        BankAlMaghrib = null;
                        break;
                    case Settings.RateProviders.APILayer:
                        if (APILayer == null)
                        {
                            APILayer = new APILayerSettings();
                        }
                        BankOfCanada = null;
                        USFed = null;
                        CurrencyLayer = null;
                        BankOfAustralia = null;
                        MonetaryAuthorityOfSingapore = null;
                        BankAlMaghrib = null;
                        break;
                    case Settings.RateProviders.BankAlMaghrib:

                        if (BankAlMaghrib == null)
                        {
                            BankAlMaghrib = new BankAlMaghribSettings();
                        }
                        BankOfCanada = null;
                        USFed = null;
                        CurrencyLayer = null;
                        BankOfAustralia = null;
                        MonetaryAuthorityOfSingapore = null;
                        APILayer = null;
                        break;
                }
            }
        }

        [XmlElement("JOBNAME")]
        public string JobName
        {
            get => _jobName;
            set
            {
                // When the old name is null, any assignment counts as a change, even another null.
                // Otherwise plain string comparison decides.
                if (_jobName != null)
                {
                    SetChanged(_jobName != value);
                }
                else
                {
                    SetChanged(true);
                }

                _jobName = value;
            }
        }


        [XmlElement("LOGLEVEL")]
        public Logging.LogLevel Loglevel
        {
            get => _loglevel;
            set
            {
                SetChanged(_loglevel != value);
                _loglevel = value;
            }
        }

        [XmlElement("ACCPAC")]
        public AccpacSettings Accpac
        {
            get => _accpac;
            set
            {
                // Uses reference comparison, so assigning a different object with the same
                // contents still counts as a change. The first assignment always does, even one of
                // null.
                if (_accpac != null)
                {
                    SetChanged(_accpac != value);
                }
                else
                {
                    SetChanged(true);
                }

                _accpac = value;
            }
        }

        [XmlElement("CURRENCYRATES")]
        public List<CurrencyRate> CurrencyRates
        {
            get => _currencyRates;
            set
            {
                // Same rule as CurrencyCodeMappings, with CurrencyRate as the comparer. Edits
                // inside an existing rate are caught by that rate's own Changed flag instead.
                if (_currencyRates == null ^ value == null)
                {
                    SetChanged(true);
                }
                else
                {
                    if (_currencyRates != null && value != null)
                    {
                        IEqualityComparer<CurrencyRate> comparer = new CurrencyRate();
                        var changed = value.Except(_currencyRates, comparer).Any() || _currencyRates.Except(value, comparer).Any();
                        SetChanged(changed);
                    }
                }
                _currencyRates = value;
            }
        }

        [XmlElement("BANKOFCANADA")]
        public BankOfCanadaSettings BankOfCanada
        {
            get => _bankofcanada;
            set
            {
                // Unlike Accpac, going from null to null is not a change, while any new reference
                // is. The other provider setters and Email follow this rule.
                if (_bankofcanada != null)
                {
                    SetChanged(_bankofcanada != value);
                }
                else
                {
                    SetChanged(value != null);
                }

                _bankofcanada = value;
            }
        }

        [XmlElement("USFED")]
        public USFedSettings USFed
        {
            get => _usfed;
            set
            {
                if (_usfed != null)
                {
                    SetChanged(_usfed != value);
                }
                else
                {
                    SetChanged(value != null);
                }

                _usfed = value;
            }
        }

        [XmlElement("CURRENCYLAYER")]
        public CurrencyLayerSettings CurrencyLayer
        {
            get => _currencylayer;
            set
            {
                if (_currencylayer != null)
                {
                    SetChanged(_currencylayer != value);
                }
                else
                {
                    SetChanged(value != null);
                }

                _currencylayer = value;
            }
        }

        [XmlElement("BANKOFAUSTRALIA")]
        public BankOfAustraliaSettings BankOfAustralia
        {
            get => _bankofaustralia;
            set
            {
                if (_bankofaustralia != null)
                {
                    SetChanged(_bankofaustralia != value);
                }
                else
                {
                    SetChanged(value != null);
                }

                _bankofaustralia = value;
            }
        }

        [XmlElement("MONETARYAUTHORITYOFSINGAPORE")]
        public MonetaryAuthorityOfSingaporeSettings MonetaryAuthorityOfSingapore
        {
            get => _monetaryauthorityofsingapore;
            set
            {
                if (_monetaryauthorityofsingapore != null)
                {
                    SetChanged(_monetaryauthorityofsingapore != value);
                }
                else
                {
                    SetChanged(value != null);
                }

                _monetaryauthorityofsingapore = value;
            }
        }

        [XmlElement("APILAYER")]
        public APILayerSettings APILayer
        {
            get => _apilayer;
            set
            {
                if (_apilayer != null)
                {
                    SetChanged(_apilayer != value);
                }
                else
                {
                    SetChanged(value != null);
                }

                _apilayer = value;
            }
        }

        [XmlElement("BANKALMAGHRIB")]
        public BankAlMaghribSettings BankAlMaghrib
        {
            get => _bankalmaghrib;
            set
            {
                if (_bankalmaghrib != null)
                {
                    SetChanged(_bankalmaghrib != value);
                }
                else
                {
                    SetChanged(value != null);
                }

                _bankalmaghrib = value;
            }
        }

        [XmlElement("EMAIL")]
        public EmailSettings Email
        {
            get => _email;
            set
            {
                if (_email != null)
                {
                    SetChanged(_email != value);
                }
                else
                {
                    SetChanged(value != null);
                }

                _email = value;
            }
        }

        [XmlElement("PROPAGATE")]
        public bool Propagate
        {
            get => _propagate;
            set
            {
                // Value settings compare directly, so reassigning the same value leaves the flag
                // alone.
                SetChanged(_propagate != value);
                _propagate = value;
            }
        }

        [XmlElement("DELAY")]
        public int Delay
        {
            get => _delay;
            set
            {
                SetChanged(_delay != value);
                _delay = value;
            }
        }

        [XmlElement("MAXIMUMDELAY")]
        public int MaximumDelay
        {
            get => _maximumDelay;
            set
            {
                SetChanged(_maximumDelay != value);
                _maximumDelay = value;
            }
        }

        [XmlElement("DATEMATCH")]
        public int DateMatch
        {
            get => _dateMatch;
            set
            {
                // Holds an AccpacRateTable.DateMatching value as an int, as the constructor shows,
                // so the XML stores the number.
                SetChanged(_dateMatch != value);
                _dateMatch = value;
            }
        }

        [XmlElement("RATEOPERATOR")]
        public int RateOperator
        {
            get => _rateOperator;
            set
            {
                // Holds an AccpacRateTable.RateOperators value as an int, stored as a number like
                // DateMatch.
                SetChanged(_rateOperator != value);
                _rateOperator = value;
            }
        }

        [XmlIgnore]
        public bool Changed
        {
            get
            {
                // Checks this object's flag first and then each nested object, stopping at the
                // first one that reports a change. Null parts are skipped. A change inside any
                // single currency rate makes the whole settings changed.
                if (_changed)
                {
                    return true;
                }
                if ((Accpac != null) && Accpac.Changed)
                {
                    return true;
                }
                if ((BankOfCanada != null) && BankOfCanada.Changed)
                {
                    return true;
                }
                if ((USFed != null) && USFed.Changed)
                {
                    return true;
                }
                if ((CurrencyLayer != null) && CurrencyLayer.Changed)
                {
                    return true;
                }

                if ((BankOfAustralia != null) && BankOfAustralia.Changed)
                {
                    return true;
                }
                if ((MonetaryAuthorityOfSingapore != null) && MonetaryAuthorityOfSingapore.Changed)
                {
                    return true;
                }
                if ((APILayer != null) && APILayer.Changed)
                {
                    return true;
                }
                if ((BankAlMaghrib != null) && BankAlMaghrib.Changed)
                {
                    return true;
                }
                if (CurrencyRates != null)
                {
                    foreach (var rate in CurrencyRates)
                    {
                        if (rate.Changed)
                        {
                            return true;
                        }
                    }
                }
                // Email is checked last, and a null Email counts as unchanged.
                return (Email != null) && Email.Changed;
            }

            set
            {
                // Assigning false clears every nested flag and then this object's own, so the
                // getter returns false afterwards. Assigning true raises only this object's flag
                // and leaves nested flags untouched.
                if (!value)
                {
                    if (Accpac != null)
                    {
                        Accpac.Changed = false;
                    }
                    if (BankOfCanada != null)
                    {
                        BankOfCanada.Changed = false;
                    }
                    if (USFed != null)
                    {
                        USFed.Changed = false;
                    }
                    if (CurrencyLayer != null)
                    {
                        CurrencyLayer.Changed = false;
                    }
                    if (BankOfAustralia != null)
                    {
                        BankOfAustralia.Changed = false;
                    }
                    if (MonetaryAuthorityOfSingapore != null)
                    {
                        MonetaryAuthorityOfSingapore.Changed = false;
                    }
                    if (APILayer != null)
                    {
                        APILayer.Changed = false;
                    }
                    if (BankAlMaghrib != null)
                    {
                        BankAlMaghrib.Changed = false;
                    }
                    if (CurrencyRates != null)
                    {
                        foreach (var rate in CurrencyRates)
                        {
                            rate.Changed = false;
                        }
                    }
                    if (Email != null)
                    {
                        Email.Changed = false;
                    }
                }
                _changed = value;
            }
        }

        public static string ApplicationLogFolder
        {
            get
            {
                // Builds a Logs folder under the path CommonApplicationData gives for the company
                // and product names, creating it if missing. Any exception yields an empty string,
                // so callers must treat empty as no log folder.
                try
                {
                    var applicationFolder = new CommonApplicationData(Application.CompanyName, Application.ProductName);
                    var logFolder = Path.Combine(applicationFolder.ApplicationFolderPath, "Logs");
                    if (!Directory.Exists(logFolder))
                    {
                        Directory.CreateDirectory(logFolder);
                    }
                    return logFolder;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Retired providers with their display names. They stay in RateProviders, so a stored
        /// PROVIDER element naming one still parses and can be looked up here. The Provider
        /// setter's default branch handles them.
        /// </summary>
        [XmlIgnore]
        public static readonly Dictionary<RateProviders, string> RateProvidersNoLongerSupported = new Dictionary<RateProviders, string>
        {
            {Google, "Google"},
            {Oanda, "Oanda"},
            {Yahoo, "Yahoo"},
            {CentralBankOfMyanmar, "Central Bank Of Myanmar"}
        };

        /// <summary>
        /// XmlSerializer stores enum members by name, so renaming a member, or removing a retired
        /// one, would make settings files that store it fail to load.
        /// </summary>
        public enum RateProviders
        {
            Google,
            BankOfCanada,
            USFed,
            Oanda,
            Yahoo,
            CurrencyLayer,
            BankOfAustralia,
            MonetaryAuthorityOfSingapore,
            CentralBankOfMyanmar,
            APILayer,
            BankAlMaghrib
        }

        public enum RateTypes
        {
            Live,
            Historical
        }
    }
}
