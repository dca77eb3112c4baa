namespace EllaTec.Codes.Common
{
    /// <summary>The sections of AppConfig.xml; a section's name is its element name and the prefix of its
    /// ModSystemSettingInfo properties (AppConfigClass).</summary>
    public enum EnumAppConfigNodeType
    {
        SystemParaSetting,
        SessionFilter,
        Others,
        ChatInputSetting,
        Site,
        SystemSettingInfo,
        QuickReplyOtherSetting
    }
}
