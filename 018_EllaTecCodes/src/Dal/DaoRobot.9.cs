/*
 * Overwrites the key's value in each JSON array item that already has it with that item's array
 * position.
 */
using System.Threading;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 机器人相关数据 数据库访问基础类
    /// </summary>
    public partial class DaoRobot
    {
        private static bool IsEnabled = true;

        private static bool Initialized = false;

        static ReaderWriterLock CfgLock = new ReaderWriterLock();

        /// <summary>
        /// 按数组中的顺序重新设置每一项的序号
        /// </summary>
        /// <param name="list">数据数组</param>
        internal static void ResetItemIndex(JArray list)
        {
            const string key = "KEY_PLACEHOLDER";

            for (int index = 0; index < list.Count; index++)
            {
                // Indexing a non-object item by a string key throws, and the empty catch skips
                // that item.
                try
                {
                    JToken item = list[index];
                    // Items without the key keep their content but still count as positions: in
                    // [a, b-with-key, c], b gets 1.
                    bool isHas = item[key] != null;
                    if (isHas)
                    {
                        item[key] = index;
                    }
                }
                catch
                {
                }
            }
        }
    }
}
