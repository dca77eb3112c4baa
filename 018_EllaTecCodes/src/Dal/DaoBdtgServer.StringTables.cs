namespace EllaTec.Codes.Dal
{
    // Text and key tables that the ad-channel pieces (Dao360TGServerPlus.7, DaoBdtgServer.5) read and that stand nowhere in the repo:
    // their values are not in it, so each member holds its own "#Class.Member" placeholder, as Dal/HiddenStringTables.cs.

    /// <summary>Robot source-plugin mark compared with ModBaiduRobotIcon.SourcePlugin/ServerSourcePlugin.</summary>
    internal static class __SourcePluginLoader
    {
        public static readonly string SYMBOL_ROBOT = "#__SourcePluginLoader.SYMBOL_ROBOT";
    }

    /// <summary>The reason text handed back when a robot chat may not be released.</summary>
    internal static class ResDisplay
    {
        public static readonly string Check_KF_ShouHouYuanGongFaGei_GuKe_XiaoXi = "#ResDisplay.Check_KF_ShouHouYuanGongFaGei_GuKe_XiaoXi";
    }

    /// <summary>Key holder of the goods-encyclopedia items (DaoBdtgServer.5 GetBaiduNMData): the value is used as a JSON
    /// key name, so it holds its own name (ruling 7).</summary>
    internal static class EntityString
    {
        public static readonly string SpuKeyPrice = "SpuKeyPrice";
    }

    /// <summary>The hidden format tail that puts a promotion key behind the field separator (Dao360TGServerPlus.6
    /// Get360TGInfo_ZNZXChatData; the SoGou twin reads the whole format as a hidden string).</summary>
    internal static class DaoCross
    {
        public static readonly string ScanDynamicsGuid = "#DaoCross.ScanDynamicsGuid";
    }
}
