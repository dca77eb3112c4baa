using System;
using System.Text;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Visitor fields that the chat pieces read and that stood in no piece of this class (requests of the ModChatItem and
    /// frmMain pieces); all start empty.
    /// </summary>
    public partial class ModSwtVisitorInfo
    {
        /// <summary>
        /// 访客入口的扩展信息：以空格分隔的 Base64 字段（0 来源页面，1 访客消息/名称，2 地区链接，3 域名，4 入口文本，5 页面名称，6 会话标题，7 微博文本）
        /// </summary>
        public string visitorinfoextend { get; set; } = "";
        /// <summary>访客所属的客户ID（没有终端的访客为空）</summary>
        public string CustomID { get; set; } = "";
        /// <summary>访客别名（放在名称前）</summary>
        public string Senderalias { get; set; } = "";
        /// <summary>访问来源类型代码</summary>
        public string FromSourceType { get; set; } = "";
        /// <summary>访客的公司名称（"group" 为群聊）</summary>
        public string companyname { get; set; } = "";
        /// <summary>访客的分组名称</summary>
        public string groupname { get; set; } = "";
        /// <summary>外呼结果（JSON）</summary>
        public string yhCallResult { get; set; } = "";
        /// <summary>外呼默认结果的公司ID</summary>
        public string companyid { get; set; } = "";
        /// <summary>外呼默认结果的用户ID</summary>
        public string uid { get; set; } = "";
        public string tag { get; set; } = "";
        public string othermsg { get; set; } = "";
        public string rencrypt { get; set; } = "";
        public string regionaddress_name { get; set; } = "";
        /// <summary>访客在等待队列中的位置</summary>
        public int QueueIndex { get; set; }
        /// <summary>访客机器标识</summary>
        public string MachineIdentifyId { get; set; } = "";
        /// <summary>访客机器的调试模块版本</summary>
        public string MachineDebugMoudleVersion { get; set; } = "";
        /// <summary>访客当前页面（其后可跟以空格分隔的其他文本）</summary>
        public string CurPageUrl { get; set; } = "";
        /// <summary>商务通访客UID</summary>
        public string SwtVisitorUID { get; set; } = "";

        /// <summary>
        /// 访客的地区链接：visitorinfoextend 的第 3 个字段（Base64 解码）；没有或解码失败时为空
        /// </summary>
        public string GetRegionLink()
        {
            try
            {
                string[] fields = (visitorinfoextend ?? "").Split(' ');
                if (fields.Length > 2 && !string.IsNullOrEmpty(fields[2]))
                {
                    return Encoding.UTF8.GetString(Convert.FromBase64String(fields[2]));
                }
            }
            catch (FormatException)
            {
            }
            return "";
        }
    }
}
