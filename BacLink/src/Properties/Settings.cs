/*
 * The program's user settings, in the form the settings designer writes: one shared, synchronised
 * instance in Default, and one property per setting with its default value. The values are kept
 * per user by the standard settings provider; Save stores them and Upgrade copies them from the
 * previous version. Main loads them under SettingsTransaction's lock and upgrades them once when
 * UpgradeSettings is set.
 */
namespace BacLink.Properties
{
    /// <summary>
    /// The user settings of BacLink.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// The one settings instance the program shares.
        /// </summary>
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Folder of the configuration files; empty means the application folder.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ConfigurationPath
        {
            get
            {
                return ((string)(this["ConfigurationPath"]));
            }
            set
            {
                this["ConfigurationPath"] = value;
            }
        }

        /// <summary>
        /// Folder of the reference code files; used only when it exists, else Codes under the
        /// application folder.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ApplicationCodePath
        {
            get
            {
                return ((string)(this["ApplicationCodePath"]));
            }
            set
            {
                this["ApplicationCodePath"] = value;
            }
        }

        /// <summary>
        /// Culture of the messages (the program's own texts).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string MessagesCultureCode
        {
            get
            {
                return ((string)(this["MessagesCultureCode"]));
            }
            set
            {
                this["MessagesCultureCode"] = value;
            }
        }

        /// <summary>
        /// Culture of the specimen type names.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string SpecimensCultureCode
        {
            get
            {
                return ((string)(this["SpecimensCultureCode"]));
            }
            set
            {
                this["SpecimensCultureCode"] = value;
            }
        }

        /// <summary>
        /// Culture of the data field descriptions.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string DataFieldsCultureCode
        {
            get
            {
                return ((string)(this["DataFieldsCultureCode"]));
            }
            set
            {
                this["DataFieldsCultureCode"] = value;
            }
        }

        /// <summary>
        /// Culture of the antibiotic names.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string AntibioticsCultureCode
        {
            get
            {
                return ((string)(this["AntibioticsCultureCode"]));
            }
            set
            {
                this["AntibioticsCultureCode"] = value;
            }
        }

        /// <summary>
        /// Culture of the country names.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string CountriesCultureCode
        {
            get
            {
                return ((string)(this["CountriesCultureCode"]));
            }
            set
            {
                this["CountriesCultureCode"] = value;
            }
        }

        /// <summary>
        /// Culture of the code lists.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string CodeListsCultureCode
        {
            get
            {
                return ((string)(this["CodeListsCultureCode"]));
            }
            set
            {
                this["CodeListsCultureCode"] = value;
            }
        }

        /// <summary>
        /// Culture of the organism names.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string OrganismsCultureCode
        {
            get
            {
                return ((string)(this["OrganismsCultureCode"]));
            }
            set
            {
                this["OrganismsCultureCode"] = value;
            }
        }

        /// <summary>
        /// Font of the program's forms.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Microsoft Sans Serif, 8.25pt")]
        public global::System.Drawing.Font SysScreenFont
        {
            get
            {
                return ((global::System.Drawing.Font)(this["SysScreenFont"]));
            }
            set
            {
                this["SysScreenFont"] = value;
            }
        }

        /// <summary>
        /// True until the settings of the previous version have been copied into this one.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeSettings
        {
            get
            {
                return ((bool)(this["UpgradeSettings"]));
            }
            set
            {
                this["UpgradeSettings"] = value;
            }
        }
    }
}
