using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 当前登录用户信息
    /// ModLoginUserInfo
    /// </summary>
    public partial class ModLoginUserInfo
    {
    }
}
