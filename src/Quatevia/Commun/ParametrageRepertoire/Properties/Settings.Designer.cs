namespace Quatevia.Commun.ParametrageRepertoire.Properties {
    
    
    /// <summary>
    /// The user's folders: the work folder (references, formats, base) and the backup folder of the
    /// archives sent. Their values at install are in the executable's appSettings.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// While no user value is saved, the folders of a fresh install are taken from the
        /// executable's configuration (appSettings, set by the build): under Mono, values kept in
        /// its userSettings are neither read nor replaced by what Save() writes.
        /// </summary>
        protected override void OnSettingsLoaded(object sender, global::System.Configuration.SettingsLoadedEventArgs e) {
            base.OnSettingsLoaded(sender, e);
            foreach (global::System.Configuration.SettingsProperty property in this.Properties) {
                string sInstallation = global::System.Configuration.ConfigurationManager.AppSettings[property.Name];
                if ((sInstallation != null) && (((string)(this[property.Name])) == ((string)(property.DefaultValue)))) {
                    this[property.Name] = sInstallation;
                }
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RepertoireTravail {
            get {
                return ((string)(this["RepertoireTravail"]));
            }
            set {
                this["RepertoireTravail"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RepertoireSauvegarde {
            get {
                return ((string)(this["RepertoireSauvegarde"]));
            }
            set {
                this["RepertoireSauvegarde"] = value;
            }
        }
    }
}
