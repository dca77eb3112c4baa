using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Common;
using System.Windows.Forms;
using EllaTec.Codes.JsonEntity.SwtDownHistory;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Http;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using System.CodeDom.Compiler;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 池子的同步数据的对象
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
    }
}
