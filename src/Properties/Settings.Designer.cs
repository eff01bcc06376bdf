namespace DownloadRates.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"SAMINC")]
        public string DEFAULT_ACCPAC_COMPANY_ID {
            get {
                return ((string)(this["DEFAULT_ACCPAC_COMPANY_ID"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"ADMIN")]
        public string DEFAULT_ACCPAC_USER_ID {
            get {
                return ((string)(this["DEFAULT_ACCPAC_USER_ID"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string DEFAULT_ACCPAC_PASSWORD {
            get {
                return ((string)(this["DEFAULT_ACCPAC_PASSWORD"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"Download Rates")]
        public string DEFAULT_TASK_NAME {
            get {
                return ((string)(this["DEFAULT_TASK_NAME"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"DownloadRates.xml")]
        public string DEFAULT_SETTINGS_XML_FILE {
            get {
                return ((string)(this["DEFAULT_SETTINGS_XML_FILE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"SP")]
        public string DEFAULT_RATE_TYPE {
            get {
                return ((string)(this["DEFAULT_RATE_TYPE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"1")]
        public int DEFAULT_DELAY {
            get {
                return ((int)(this["DEFAULT_DELAY"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"30")]
        public int DEFAULT_MAXIMUM_DELAY {
            get {
                return ((int)(this["DEFAULT_MAXIMUM_DELAY"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"https://www.bankofcanada.ca/valet/fx_rss/")]
        public string DEFAULT_BANK_OF_CANADA_URL {
            get {
                return ((string)(this["DEFAULT_BANK_OF_CANADA_URL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"https://www.federalreserve.gov/feeds/h10.html")]
        public string DEFAULT_USFED_URL {
            get {
                return ((string)(this["DEFAULT_USFED_URL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"http://api.currencylayer.com/live")]
        public string DEFAULT_CURRENCY_LAYER_LIVE_URL {
            get {
                return ((string)(this["DEFAULT_CURRENCY_LAYER_LIVE_URL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"http://api.currencylayer.com/historical")]
        public string DEFAULT_CURRENCY_LAYER_HISTORICAL_URL {
            get {
                return ((string)(this["DEFAULT_CURRENCY_LAYER_HISTORICAL_URL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"https://www.rba.gov.au/rss/rss-cb-exchange-rates.xml")]
        public string DEFAULT_BANK_OF_AUSTRALIA_URL {
            get {
                return ((string)(this["DEFAULT_BANK_OF_AUSTRALIA_URL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"https://eservices.mas.gov.sg/api/action/datastore/search.json?resource_id=95932927-c8bc-4e7a-b484-68a66a24edfe&filters[end_of_day]")]
        public string DEFAULT_MONETARY_AUTHORITY_OF_SINGAPORE_URL {
            get {
                return ((string)(this["DEFAULT_MONETARY_AUTHORITY_OF_SINGAPORE_URL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"https://api.apilayer.com/currency_data/live")]
        public string DEFAULT_API_LAYER_LIVE_URL {
            get {
                return ((string)(this["DEFAULT_API_LAYER_LIVE_URL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"https://api.apilayer.com/currency_data/historical")]
        public string DEFAULT_API_LAYER_HISTORICAL_URL {
            get {
                return ((string)(this["DEFAULT_API_LAYER_HISTORICAL_URL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"https://api.centralbankofmorocco.ma/cours/Version1/api/CoursVirement")]
        public string DEFAULT_BANK_AL_MAGHRIB_URL {
            get {
                return ((string)(this["DEFAULT_BANK_AL_MAGHRIB_URL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string DEFAULT_MAIL_SERVER {
            get {
                return ((string)(this["DEFAULT_MAIL_SERVER"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"25")]
        public int DEFAULT_MAIL_PORT {
            get {
                return ((int)(this["DEFAULT_MAIL_PORT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool DEFAULT_MAIL_ENABLE_SSL {
            get {
                return ((bool)(this["DEFAULT_MAIL_ENABLE_SSL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string DEFAULT_MAIL_ACCOUNT {
            get {
                return ((string)(this["DEFAULT_MAIL_ACCOUNT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string DEFAULT_MAIL_PASSWORD {
            get {
                return ((string)(this["DEFAULT_MAIL_PASSWORD"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string DEFAULT_MAIL_FROM {
            get {
                return ((string)(this["DEFAULT_MAIL_FROM"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"emailto@yourcompany.com")]
        public string DEFAULT_MAIL_TO {
            get {
                return ((string)(this["DEFAULT_MAIL_TO"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"{JOB}: {STATUS} on {DATETIME}")]
        public string DEFAULT_MAIL_SUBJECT {
            get {
                return ((string)(this["DEFAULT_MAIL_SUBJECT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"{JOB}")]
        public string MAIL_SUBJECT_JOB {
            get {
                return ((string)(this["MAIL_SUBJECT_JOB"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"{TASK}")]
        public string MAIL_SUBJECT_TASK {
            get {
                return ((string)(this["MAIL_SUBJECT_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"{DATETIME}")]
        public string MAIL_SUBJECT_DATETIME {
            get {
                return ((string)(this["MAIL_SUBJECT_DATETIME"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"{STATUS}")]
        public string MAIL_SUBJECT_STATUS {
            get {
                return ((string)(this["MAIL_SUBJECT_STATUS"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"yyyy-MM-dd HH:mm")]
        public string DATE_FORMAT {
            get {
                return ((string)(this["DATE_FORMAT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"License.xml")]
        public string LICENSE_FILE {
            get {
                return ((string)(this["LICENSE_FILE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"README.md")]
        public string PathUserGuide {
            get {
                return ((string)(this["PathUserGuide"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"https://www.lansatra.com")]
        public string URLLansaTra {
            get {
                return ((string)(this["URLLansaTra"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string CHILKAT_UNLOCKING_CODE {
            get {
                return ((string)(this["CHILKAT_UNLOCKING_CODE"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string LAST_XML_FILE {
            get {
                return ((string)(this["LAST_XML_FILE"]));
            }
            set {
                this["LAST_XML_FILE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"0, 0")]
        public global::System.Drawing.Point Location {
            get {
                return ((global::System.Drawing.Point)(this["Location"]));
            }
            set {
                this["Location"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"0, 0")]
        public global::System.Drawing.Size Size {
            get {
                return ((global::System.Drawing.Size)(this["Size"]));
            }
            set {
                this["Size"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string WindowState {
            get {
                return ((string)(this["WindowState"]));
            }
            set {
                this["WindowState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"True")]
        public bool UpgradeRequired {
            get {
                return ((bool)(this["UpgradeRequired"]));
            }
            set {
                this["UpgradeRequired"] = value;
            }
        }
    }
}
