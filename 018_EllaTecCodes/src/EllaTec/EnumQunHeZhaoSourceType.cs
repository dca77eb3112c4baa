namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// The page source types of a chat that the transfer menu (frmMain.4) counts as SWT-sourced
    /// besides the SWT source of its Baidu info.
    /// </summary>
    public enum EnumQunHeZhaoSourceType
    {
        SourceType_NewChatHexinZixun,
        SourceType_NewChatZhiDingMianFei,
        SourceType_NewChatZixunBao,
        SourceType_NewChatHangYeShuJi
    }
}
