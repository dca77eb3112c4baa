using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModSwtKeyWordLevelItem
    /// 类备注:关键字降级集合项类
    /// </summary>
    public partial class ModSwtKeyWordLevelItem
    {
        /// <summary>逗号分隔的分组ID</summary>
        public string GroupId { get; set; } = "";

        /// <summary>
        /// 网站URL
        /// </summary>
        public string SWTURL = "";

        /// <summary>
        /// 网站关键字
        /// </summary>
        public string SWTKeyWord = "";

        /// <summary>
        /// 推广标签等级
        /// </summary>
        public int Grade;


        /// <summary>
        /// 关键词Hash_Key
        /// </summary>
        public string HashKeyWord = "";


        /// <summary>
        /// 反推的国双等级
        /// </summary>
        public string Icons_Revolt = "";
    }
}
