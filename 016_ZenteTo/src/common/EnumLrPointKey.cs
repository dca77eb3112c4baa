namespace ZenteTo.Common
{
    /// <summary>
    /// Which IV LrPoint.GetKey uses (the values its switch names).
    /// </summary>
    public enum EnumLrPointKey
    {
        CurrentSystemKey = 0,
        OldSwtKey = 1,
        KyjKey = 2,
        ArchivesServer = 3,
    }
}
