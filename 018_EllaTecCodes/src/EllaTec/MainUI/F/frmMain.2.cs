using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Http;
using EllaTec.MainUI.F;
using System.Management;
using System.Collections.Concurrent;
using EllaTec.Codes.Dal;
using System.Data.SQLite;
using Microsoft.Win32;
using System.Security.Principal;
namespace EllaTec.MainUI.F
{
    /// <summary>
    /// 客户端主界面
    /// </summary>
    public partial class frmMain : FormBaseSkin
    {
    }
}
