/*
 * Acts as the queue for pool sync items. Push builds a new ModSwtPoolSyncItem from three Weibo
 * values and appends it to items.
 */
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModSwtPoolSyncItemBreaker
    /// 类备注: 作业ModSwtPoolSync项的代理类,实现连线池数据队列管理
    /// </summary>
    public partial class ModSwtPoolSyncItemBreaker : IMsgBreaker
    {
        /// <summary>
        /// 新建并推入队列
        /// </summary>
        public void Push(string weiboOperator, string weiboUID, string weiboMsg)
        {
            // Only the three Weibo fields are filled in. TGInfo and TextRoutInfo keep their new
            // empty instances, and the other string properties stay null.
            ModSwtPoolSyncItem item = new ModSwtPoolSyncItem();
            item.WeiboOperator = weiboOperator;
            item.WeiboUID = weiboUID;
            item.WeiboMsg = weiboMsg;
            // The item is appended at the end, so the queue keeps the order of the Push calls.
            // Duplicates are not checked.
            items.Add(item);
        }
    }
}
