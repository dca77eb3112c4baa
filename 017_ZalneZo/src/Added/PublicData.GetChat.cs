namespace ZalneZo
{
    // Members of PublicData that the visitor-archive pieces (GetChat.11) read and that are not in the first commit.
    public partial class PublicData
    {
        /// <summary>档案的页签 (sent as "zt"); nothing in the part sets it, so it stays 0</summary>
        public int page;
    }
}
