namespace NBFSChangeRecord.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class NBFSChangeRecord : global::System.Configuration.ApplicationSettingsBase {
        
        private static NBFSChangeRecord defaultInstance = ((NBFSChangeRecord)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new NBFSChangeRecord())));
        
        public static NBFSChangeRecord Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ellemex\\Ellemex 15")]
        public string CompanyPath {
            get {
                return ((string)(this["CompanyPath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ellemex TalriZa")]
        public string ProductName {
            get {
                return ((string)(this["ProductName"]));
            }
        }
    }
}
