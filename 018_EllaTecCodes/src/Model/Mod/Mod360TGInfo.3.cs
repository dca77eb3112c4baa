using System;

using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：Mod360TGInfo
    /// 类备注:360 来源推广管理信息
    /// </summary>
    [Serializable]
    public partial class Mod360TGInfo
    {
        /// <summary>
        /// 360渠道ID
        /// </summary>
        public string QuDaoSid { get { return quDaoSid; } set { quDaoSid = value; } }
        /// <summary>
        /// 内部变量
        /// </summary>
        private string quDaoSid = "";

        /// <summary>
        /// 360渠道ID
        /// </summary>
        public string QuDaoSidList { get { return quDaoSidList; } set { quDaoSidList = value; } }
        /// <summary>
        /// 360渠道ID
        /// </summary>
        private string quDaoSidList = "";

        /// <summary>
        /// 360渠道UID
        /// </summary>
        public string QuDaoUid { get { return quDaoUid; } set { quDaoUid = value; } }
        /// <summary>
        /// 内部变量
        /// </summary>
        private string quDaoUid = "";

        /// <summary>
        /// 360渠道下的用户名称
        /// </summary>
        public string QuDaoName { get { return quDaoName; } set { quDaoName = value; } }
        /// <summary>
        /// 内部变量
        /// </summary>
        private string quDaoName = "";

        /// <summary>
        /// 360推广来源类型
        /// </summary>
        public EnumTG360Sources QuDaoSource = EnumTG360Sources.null_360;
    }
}
