namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Main codes are the prefix of the seven-digit sub-codes in EnumArchivesHandleSub and
    /// PribeVan.
    /// </summary>
    public enum EnumMainHandle
    {
        /// <summary>
        /// 归档
        /// </summary>
        Archives =1011,
          
        EllaTec = 1014,

    }
}
