using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using System.Web;
using EllaTec.Codes.JsonEntity.ChatSetting;

using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.Model.Interface;
using Dapper;
using EllaTec.Codes.DingZhi.VELNENO;
using EllaTec.Codes.JsonEntity.MiddleData;
using EllaTec.Codes.JsonEntity._63522_360;
using QLYCSharp;
using EllaTec.Codes.Common.Ver2MySql;
using EllaTec.Codes.Common.TenPay;
using EllaTec.Codes.Common.Chat;
using EllaTec.Codes.ViewModel.Analyse;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 文档：《4.3 访客信息实体》
    /// 访客信息
    /// </summary>
    public class ModSwtVisitorInfo
    {
        #region 标识属性

        /// <summary>
        /// 访问的次数
        /// </summary>
        public int VisiteCounts
        {
            // The count starts at 0 for a new instance. Nothing here stops a negative value from
            // being assigned.
            get;
            set;
        }
        #endregion
    }
}
