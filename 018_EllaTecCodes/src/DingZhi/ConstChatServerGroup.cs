namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// 定制站点组的站点ID（DingZhiBusinessUtil 按大写的站点ID比较）
    /// </summary>
    public static class ConstChatServerGroup
    {
        public const string NCG = "NCG";
        public const string NAD = "NAD";
        public const string NCU = "NCU";
    }
}
