/*
 * Serializable data holder pairing an old and a new city string with four integer counters that
 * start at zero.
 */
using System;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 地址修正设置列表项
    /// </summary>
    [Serializable]
    public class ModAddressXiuZhengItem
    {
        public string OldCity { get; set; }
        public string NewCity { get; set; }
        public int Target { get; set; }
        public int Percent { get; set; }
        public int AllChatCount { get; set; }
        public int ChatCount { get; set; }
        /// <summary>
        /// Setting the counters to zero gives the same values the int defaults would give.
        /// </summary>
        public ModAddressXiuZhengItem()
        {
            this.Target = 0;
            this.Percent = 0;
            this.AllChatCount = 0;
            this.ChatCount = 0;
        }
    }
}
