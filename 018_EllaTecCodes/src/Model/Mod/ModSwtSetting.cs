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
    }
}
