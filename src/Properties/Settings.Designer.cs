namespace DBFView.Properties
{
    using System.Collections.Specialized;
    using System.Configuration;

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string folder
        {
            get { return ((string)(this["folder"])); }
            set { this["folder"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string table
        {
            get { return ((string)(this["table"])); }
            set { this["table"] = value; }
        }

        [UserScopedSetting()]
        public StringCollection filters
        {
            get { return ((StringCollection)(this["filters"])); }
            set { this["filters"] = value; }
        }

        [UserScopedSetting()]
        public StringCollection folders
        {
            get { return ((StringCollection)(this["folders"])); }
            set { this["folders"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool lastRowFirst
        {
            get { return ((bool)(this["lastRowFirst"])); }
            set { this["lastRowFirst"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool showRecNo
        {
            get { return ((bool)(this["showRecNo"])); }
            set { this["showRecNo"] = value; }
        }
    }
}
