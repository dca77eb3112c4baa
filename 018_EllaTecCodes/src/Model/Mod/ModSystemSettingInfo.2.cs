using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 当前登录人 员工的权限配置
    /// </summary>
    public partial class ModSystemSettingInfo
    {

        /// <summary>
        /// EXT-3673 [客服端]设置访客新会话进入托管时间为0时，还需要托管的开关
        /// </summary>
        public bool SystemParaSetting_Newchat_Open_Into_TuoguanSwitch
        {
            // This is an auto-property, so it is false until assigned. It is read through
            // GetNewChatOpenIntoTuoGuanSwitch.
            get;
            set;

        }

        /// <summary>
        /// EXT-3673 [客服端]设置访客新会话进入托管时间为0时，还需要托管的开关
        /// </summary>
        public bool SystemParaSetting_NewCHat_InTo_TuoGuan
        {
            // This also defaults to false. It is read separately through GetNewChatIntoTuoGuan, so
            // the two switches can differ.
            get;
            set;
        }
    }
}
