/*
 * Adds to ModSwtPoolSyncItem a read-only flag that asks DaoTuoGuanServer whether the current
 * client may use the TuoGuan robot. The other partial declarations here add no members.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi.ZENNETEC;

using System.Reflection.Emit;
using System.Web;



namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {

    }
    public partial class ModChatItem
    {
    }
    public partial class ModBaiduRobotInfoItem
    {
       
    }
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// 是否是拖管客户端允许使用机器人
        /// </summary>
        public bool IsCanAutoTuoGuanRobot
        {

            // Checked afresh through the DAO on each read, with this item passed in.
            get
            {
                return DaoTuoGuanServer.CheckCurrentClientIsCanUseTuoGuanRobot(this);
            }

        }
    }
    public partial class ModRobotHuaShuItem
    {
    }
    public partial class ModelQuDaoRobotInfoItem
    {

    }
}
