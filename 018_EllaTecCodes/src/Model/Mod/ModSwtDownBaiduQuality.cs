using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.SwtDownHistory;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Http;
using System.Web;
using System.Collections.Concurrent;
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 历史消息下载主线程检查图片
    /// </summary>
    public partial class ModSwtDownBaiduQuality
    {

        #region 静态变量及方法



        #endregion
    }
}
