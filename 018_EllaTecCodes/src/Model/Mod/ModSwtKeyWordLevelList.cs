using System.Collections.Generic;

using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModSwtKeyWordLevelList
    /// 类备注:关键字降级集合类
    /// </summary>
    public class ModSwtKeyWordLevelList
    {
        /// <summary>
        /// 关键字降级集合
        /// </summary>
        public List<ModSwtKeyWordLevelItem> Items = new List<ModSwtKeyWordLevelItem>();

        /// <summary>
        /// 根据油站URL和关键字获取关键字等级信息
        /// </summary>
        public ModSwtKeyWordLevelItem GetByUrlAndKeyWord(string sURL, string sKeyWord)
        {
            // Linear scan in list order, so the first entry matching both URL and keyword wins
            // when duplicates exist.
            foreach (ModSwtKeyWordLevelItem item in Items)
            {
                // Matching uses ordinal string equality: case and surrounding spaces must match
                // exactly, and SWTKeyWord is not consulted.
                if (item.SWTURL == sURL && item.KeyWord == sKeyWord)
                {
                    return item;
                }
            }

            // Null means no entry matched, and callers must check for it.
            return null;
        }
    }
}
