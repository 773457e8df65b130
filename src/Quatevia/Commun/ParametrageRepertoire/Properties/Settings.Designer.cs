namespace Quatevia.Commun.ParametrageRepertoire.Properties {
    
    
    /// <summary>
    /// The user's folders: the work folder (references, formats, base) and the backup folder of the
    /// archives sent. Their shipped values are in the executable's configuration.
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
        /// Mono's settings provider hands back the attribute's default instead of the value of
        /// the executable's configuration (userSettings) while no user value is saved: that value
        /// is taken here.
        /// </summary>
        protected override void OnSettingsLoaded(object sender, global::System.Configuration.SettingsLoadedEventArgs e) {
            base.OnSettingsLoaded(sender, e);
            global::System.Configuration.ClientSettingsSection section = global::System.Configuration.ConfigurationManager.GetSection("userSettings/" + this.GetType().FullName) as global::System.Configuration.ClientSettingsSection;
            if (section == null) {
                return;
            }
            foreach (global::System.Configuration.SettingElement element in section.Settings) {
                if (((string)(this[element.Name])) == ((string)(this.Properties[element.Name].DefaultValue))) {
                    this[element.Name] = element.Value.ValueXml.InnerText;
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
