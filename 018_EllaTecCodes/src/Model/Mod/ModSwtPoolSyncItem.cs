using EllaTec.Codes.Model.Mod;
using EllaTec.MainUI.F;
using EllaTec.Codes.Common;
using System.Windows.Forms;
using EllaTec.Codes.BLL;
using EllaTec.Codes.JsonEntity.SwtGeneralSetting;
using EllaTec.Codes.JsonEntity.SwtDownHistory;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Http;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Http.HttpEntity.Permissions;
using EllaTec.Codes.Interface;
using EllaTec.Codes.JsonEntity.SwtAutoSync;
using System.IO.Compression;
using System.CodeDom.Compiler;
using EllaTec.Codes.Model.Interface;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 池子的同步数据的对象
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
    }
}
