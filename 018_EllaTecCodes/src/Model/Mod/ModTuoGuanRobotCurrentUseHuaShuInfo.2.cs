using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 托管机器人使用话术数据的描述内容
    /// </summary>
    public partial class ModTuoGuanRobotCurrentUseHuaShuInfo
    {
        #region==========多话术数据表============




        /// <summary>
        /// 当前的话术类型
        /// </summary>
        public int CurrentHuaShuJuBenType;

        /// <summary>
        /// 当前的话术表类型
        /// </summary>
        public int CurrentHuaShuType;

        /// <summary>
        /// Not read by the step-change code in DaoRobot, which picks one of the three IDs below by
        /// script type instead.
        /// </summary>
        public string CurrentHuaShuDataID;

        /// <summary>
        /// 话术
        /// </summary>
        public string CurrentGetInfoID;

        /// <summary>
        /// 话术-获取电话
        /// </summary>
        public string CurrentGetPhoneID;

        /// <summary>
        /// 话术-已获取电话
        /// </summary>
        public string CurrentPhoneObtainedID;

        

        #endregion

        #region==========渠道话术数据表============

        /// <summary>
        /// 渠道类型
        /// </summary>
        public int CurrentQuDaoKind;

        /// <summary>
        /// 是否为渠道话术
        /// </summary>
        public bool CurrentIsQuDaoHuaShu;

        #endregion
    }
}
