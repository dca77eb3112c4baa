using Dapper;
using Net.HtmlUI;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.IO.Ports;
using System.Security.Cryptography;
using EllaTec.Codes;
using EllaTec.Codes.JsonEntity;

namespace EllaTec.Codes.JsonEntity.ShenMaTG
{
    /// <summary>
    /// Request body that hands a website visitor over to a human agent. Unlike the pause request,
    /// it also carries the landing page and search keyword. Its sessionid follows the same rule:
    /// when it is non-empty the existing session is continued, otherwise a new one starts. Property
    /// names stay lowercase because they match the serialized field names.
    /// </summary>
    public class ShenMaTGTransferInfo
    {
        /// <summary>
        /// 开户网站ID
        /// </summary>
        /// <remarks>
        /// 可通过<a href="https://www.sobot.com/setting/channel">http://www.sobot.com/setting/channel</a> 获取。
        /// </remarks>
        public string siteid { get; set; }

        /// <summary>
        /// 实名姓名
        /// </summary>
        /// <remarks>
        /// 如果设置了，则不允许修改。
        /// </remarks>
        public string loginname { get; set; }

        /// <summary>
        /// 访客id
        /// </summary>
        /// <remarks>
        /// 每个访客唯一的标识。[一般使用登录到客户帐号可标识用户身份，限30位字符]
        /// </remarks>
        public string visitorid { get; set; }

        /// <summary>
        /// 会话id
        /// </summary>
        /// <remarks>
        /// 会话id，会话唯一标识，当sessionid为不为空时会续接会话，否则新建会话。
        /// </remarks>
        public string sessionid { get; set; }

        /// <summary>
        /// 在线客服阿里旺旺ID
        /// </summary>
        /// <remarks>
        /// cntaobao后面跟着的字符串，长度不超过128
        /// </remarks>
        public string aliuid { get; set; }

        /// <summary>
        /// 在线客服分流标识
        /// </summary>
        public string alisid { get; set; }

        /// <summary>
        /// 网站的页面
        /// </summary>
        public string landpage { get; set; }

        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string kfwords { get; set; }
    }
}
