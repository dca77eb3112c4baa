namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// The keys of a seat's tag data (ModSwtPoolSyncItem.TagInfo, as ModSwtPoolSyncList.SetTagData keeps it: "rows" of
    /// {id, name, ...}, ModSwtTag) that GetTagNameByTagID reads; the holder stands nowhere in the repo.
    /// </summary>
    public static class ReplyTagKey
    {
        public const string TagList = "rows";
        public const string tagID = "id";
        public const string TagName = "name";
    }
}
