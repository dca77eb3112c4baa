using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// 定制站点 ZENNELIA：提交档案时在访客信息里加上应用类型和 kind44 的三个参数（ModSubmitArchive）。
    /// </summary>
    public class ZENNELIABusinessUtil
    {
        /// <summary>
        /// 判断是否匹配当前站点ID. The customer's site id is not in the repo: the check compares with a placeholder that no
        /// site id matches, so this customisation stays off.
        /// </summary>
        public static bool IsSiteIdMatch(string siteId)
        {
            return siteId == "#ZENNELIABusinessUtil.SiteId";
        }

        /// <summary>
        /// 从会话的 kind44 信息取三个扩展参数（LKB_msg_Extend1..3，ModChatItem.8 也这样读 Kind44Info）；没有的为空字符串
        /// </summary>
        public static void ParseKind44(ModChatItem chatItem, ref string param1, ref string param2, ref string param3)
        {
            param1 = chatItem.GetKind44Value(JKey.LKB_msg_Extend1);
            param2 = chatItem.GetKind44Value(JKey.LKB_msg_Extend2);
            param3 = chatItem.GetKind44Value(JKey.LKB_msg_Extend3);
        }
    }
}
