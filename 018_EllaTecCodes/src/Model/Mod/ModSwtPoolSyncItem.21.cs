using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;
using EllaTec.Codes.JsonModel.Chat;
using EllaTec.Codes.DingZhi.TuoGuanRobot;
using EllaTec.Codes.DingZhi.QuDaoRobot;
using EllaTec.Codes.DataHander.Entity;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;
using Uni.DB;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi.ZENNETEC;
using Uni.HttpMsg;

using EllaTec.Codes.DataHander.WinformOrNH;
using EllaTec.Codes.Chat.Win.Main;
using Uni.DB.Json;
using EllaTec.Codes.OpenHttp.QQBiaoQing;
using Uni.Log;
using EllaTec.Codes.JsonHander;
using EllaTec.Codes.DingZhi.VELNENO;
using EllaTec.Codes.Dal.SwtPoolSync;
using EllaTec.Codes.OpenHttp.Middle;
using EllaTec.Codes.OpenHttp.Push;
using Uni.HttpWeb;
using EllaTec.Codes.JsonEntity.XiaoHongShu;
using EllaTec.Codes.DingZhi.DouYinKF;
using EllaTec.Codes.Dal.Store;
using EllaTec.Codes.Common.Tools;
using System.Reflection.Emit;
using System.Web;



namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {

    }
    public partial class ModChatItem
    {
        /// <summary>
        /// 百度机器人信息
        /// </summary>
        public ModBaiduRobotInfoItem BaiduRobotInfo
        {
            get
            {
                return this._BaiduRobotInfo;
            }
            set
            {
                _BaiduRobotInfo = value;
            }
        }
    }
    public partial class ModBaiduRobotInfoItem
    {
        /// <summary>
        /// 型号
        /// </summary>
        public string baidurobottype
        {
            get
            {
                return this._baidurobottype;
            }
            set
            {
                this._baidurobottype = value;

            }
        }
        public bool isallowkfmsg
        {
            get
            {
                return this._isallowkfmsg;
            }
            set
            {
                this._isallowkfmsg = value;

            }
        }
        /// <summary>
        /// 访客消息数量上限
        /// </summary>
        public int visitormsgcountlimit
        {
            get
            {
                return this._visitormsgcountlimit;
            }
            set
            {
                this._visitormsgcountlimit = value;
            }
        }
        /// <summary>
        /// Holds the robot settings JSON as received; setting it does not parse it or update the
        /// typed properties.
        /// </summary>
        public string BaiduRobotInfoJsonString
        {
            get
            {
                return _BaiduRobotInfoJsonString;
            }
            set
            {
                _BaiduRobotInfoJsonString = value;
            }
        }
        /// <summary>
        /// 已经上架的百度机器人
        /// </summary>
        public string ReleasedBaiduRobot
        {
            get
            {
                return this._ReleasedBaiduRobot;
            }
            set
            {
                this._ReleasedBaiduRobot = value;
            }
        }
       
    }
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// 是否是拖管客户端允许使用机器人
        /// </summary>
        public bool IsCanAutoTuoGuanRobot
        {

            get
            {
                // Evaluated again on every read and never cached, so the result follows whatever
                // the server check returns at that moment.
                return DaoTuoGuanServer.CheckCurrentClientIsCanUseTuoGuanRobot(this);
            }

        }
    }
    public partial class ModRobotHuaShuItem
    {
        /// <summary>
        /// 是否允许拖管客户端使用机器人
        /// </summary>
        public bool IsCanAutoTuoGuanRobot
        {
            get
            {
                // Only Uid, AccountID and AccountUserID are copied into the temporary pool item,
                // so the robot check can only depend on these three values of this script entry.
                ModSwtPoolSyncItem tempswtinfo = new ModSwtPoolSyncItem
                {
                    Uid = Uid,
                    AccountID = AccountID,
                    AccountUserID = AccountUserID
                };
                return tempswtinfo.IsCanAutoTuoGuanRobot;
            }
        }
    }
    public partial class ModelQuDaoRobotInfoItem
    {
        /// <summary>
        /// 型号
        /// </summary>
        public string qudaorobottype
        {
            get
            {
                return this._qudaorobottype;
            }
            set
            {
                this._qudaorobottype = value;

            }
        }
        public string qudaorobotstate
        {
            get
            {
                return this._qudaorobotstate;
            }
            set
            {
                this._qudaorobotstate = value;

            }
        }
        public bool isallowkfmsg
        {
            get
            {
                return this._isallowkfmsg;
            }
            set
            {
                this._isallowkfmsg = value;

            }
        }
        /// <summary>
        /// 访客消息数量上限
        /// </summary>
        public int visitormsgcountlimit
        {
            get
            {
                return this._visitormsgcountlimit;
            }
            set
            {
                this._visitormsgcountlimit = value;
            }
        }

        /// <summary>
        /// The raw JSON is kept exactly as passed in, before it is parsed.
        /// </summary>
        public void SetQuDaoRobotString(string strRobotInfo)
        {
            _QuDaoRobotInfoJsonString = strRobotInfo;
            // Only the robot state and type are taken from the parsed copy; isallowkfmsg and
            // visitormsgcountlimit on this instance keep their current values.
            ModelQuDaoRobotInfoItem infoModel = JsonConvert.DeserializeObject<ModelQuDaoRobotInfoItem>(strRobotInfo);
            this.qudaorobotstate = infoModel.qudaorobotstate;
            this.qudaorobottype = infoModel.qudaorobottype;
        }
    }
}
