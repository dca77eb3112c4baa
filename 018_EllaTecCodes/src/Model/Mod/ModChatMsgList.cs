/*
 * Picks a MsgID from the conversation's message table, using a fixed rule on the row count. The
 * rule returns "0" when the table has fewer than two rows.
 */
using System.Data;

using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModChatMsgList
    /// 类备注: 访客对话信息集合
    /// </summary>
    public partial class ModChatMsgList
    {
        /// <summary>
        /// 获取当前谈话最大消息ID
        /// </summary>
        /// <returns></returns>
        public string GetMaxMsgId()
        {
            string maxMsgId = "0";
            DataTable dt = this.MsgTable;
            if (dt.Rows.Count == 0)
            {
                // An empty table gives "0", the same answer as a one-row table below.
                return "0";
            }
            else
            {
                //所有rows.count*2 相除的数值如果有小数就随机当条相除，否则正常相除
                //可让轮巡随机给DataList请求数据
                if ((dt.Rows.Count*2) < 3)
                {
                    // Rows*2 is below 3 only when there is exactly one row. So a single message
                    // returns "0" and not its own MsgID.
                    return "0";
                }

                // Rows*2 is divisible by 3 exactly when the row count is a multiple of 3.
                if ( (dt.Rows.Count * 2) % 3 == 0)
                {
                    // The integer division comes first. With 6 rows the index is 6/3*2 = 4, which
                    // is the fifth row. The index is always below the row count.
                    int index = dt.Rows.Count / 3 * 2;
                    maxMsgId = dt.Rows[index]["MsgID"].ToString();
                }
                else
                {
                    // With 5 rows the index is 5/2 = 2 (the third row), using integer division.
                    int index = dt.Rows.Count / 2;
                    maxMsgId = dt.Rows[index]["MsgID"].ToString();
                }
                return maxMsgId;
            }
        }
    }
}
