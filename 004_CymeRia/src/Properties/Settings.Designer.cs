using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace CymeRia.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance;

        public static Settings Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return defaultInstance;
            }
        }

        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        [UserScopedSetting]
        public string DynamicCols
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this["DynamicCols"];
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this["DynamicCols"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        [DebuggerNonUserCode]
        public string ChatTalkType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this["ChatTalkType"];
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this["ChatTalkType"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        [DebuggerNonUserCode]
        public string IntegrateColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this["IntegrateColumn"];
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this["IntegrateColumn"] = value;
            }
        }

        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        [UserScopedSetting]
        public string KeywordColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this["KeywordColumn"];
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this["KeywordColumn"] = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Settings()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Settings()
        {
            Settings.defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
        }
        [UserScopedSetting]
        [DefaultSettingValue("")]
        [DebuggerNonUserCode]
        public string BaiduShowColumn
        {
            get
            {
                return (string)this["BaiduShowColumn"];
            }
            set
            {
                this["BaiduShowColumn"] = value;
            }
        }
    }
}
