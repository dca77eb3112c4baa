using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using System.Web;

using EllaTec.Codes.JsonEntity;
using Dapper;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 文档：《4.3 访客信息实体》
    /// 访客信息
    /// </summary>
    public partial class ModSwtVisitorInfo
    {
        #region 标识属性

        #endregion
    }
}
