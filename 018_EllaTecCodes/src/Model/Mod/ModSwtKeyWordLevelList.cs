using System.Collections.Generic;

using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModSwtKeyWordLevelList
    /// 类备注:关键字降级集合类
    /// </summary>
    public partial class ModSwtKeyWordLevelList
    {
        /// <summary>
        /// 关键字降级集合
        /// </summary>
        public List<ModSwtKeyWordLevelItem> Items = new List<ModSwtKeyWordLevelItem>();

    }
}
