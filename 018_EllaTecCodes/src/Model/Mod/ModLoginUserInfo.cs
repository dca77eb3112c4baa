using Newtonsoft.Json.Linq;
using CalbelioLib;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 当前登录用户信息
    /// ModLoginUserInfo
    /// </summary>
    public class ModLoginUserInfo
    {
        /// <summary>
        /// 系统账号用户ID（数据库中主键）
        /// </summary>
        public string AccountUserID { get; set; }
    }
}
