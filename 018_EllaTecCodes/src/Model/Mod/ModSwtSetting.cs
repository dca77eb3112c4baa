using EllaTec.Codes.Dal;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using System.Windows.Forms;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 基础设置
    /// </summary>
    public partial class ModSwtSetting
    {
        /// <summary>断网后坐席自动重新登录</summary>
        public bool EnableAutoRelogin { get; set; }

        /// <summary>外访文档数（大于 0 时监视 WaiFangDomain 的响应）</summary>
        public int DocCount { get; set; }
        /// <summary>外访域名（完整的请求地址）</summary>
        public string WaiFangDomain { get; set; } = "";

    }
}
