/*
 * Holds the pool of visitors' chat items through the base class AbsSwtChatMsgBroder. It updates
 * one visitor's malice-visit value, finding the visitor by id.
 */
using System;


using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.DingZhi;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModChatList
    /// 类备注: chat访客连线池集合
    /// </summary>
    [Serializable]
    public partial class ModChatList:AbsSwtChatMsgBroder
    {
        /// <summary>
        /// 更新访客的恶意访问标识
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="malicevisit"></param>
        public void UpdateSwtCustomerMaliceVisit(string cid, int malicevisit)
        {
            // The match compares the string form of Cid with cid using ordinal equality, so the
            // caller must pass the id in exactly the format that Cid.ToString() produces.
            ModChatItem item = GetItem(x => x.Cid.ToString() == cid);
            // If no item matches, the pool is left unchanged and no error is raised.
            if (item != null)
            {
                item.MaliceVisit = malicevisit;  
            }
        }
    }
}
