namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// One selectable language option, pairing a language code with its display name.
    /// </summary>
    public  class LngCategory
    {
        /// <summary>
        /// 语言代码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 语言名
        /// </summary>
        public string name { get; set; }
    }
}
