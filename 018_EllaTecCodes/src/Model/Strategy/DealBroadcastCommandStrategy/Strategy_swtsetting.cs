/*
 * Handles a broadcast command whose parameters are a JSON array of setting items for one pool sync
 * item. Each object item may carry a key and a trusteeship value, and both are URL-decoded. When
 * the key is swtrobot in any letter case, the value is written into the item's SwtSettingInfo
 * under RobotGlobalTrusteeship.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Model.Strategy.DealBroadcastCommandStrategy
{
    public class Strategy_swtsetting : IDealBroadcastCommandStrategy
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Execute(ModSwtPoolSyncItem swtItem, string paramInfo, string operatorName, string timetick, string commandString)
        {
            bool isSuccess = false;
            try
            {
                JArray list = CheckDataUtil.Check_JArray(paramInfo);
                // A null or empty array ends the command with false and writes no log entry.
                if (list == null || list.Count == 0)
                {
                    return isSuccess;
                }
                if (list != null && list.Count > 0)
                {
                    string userId = HttpUtility.UrlEncode(CheckDataUtil.Check_String(swtItem.UserID)).ToLower();
                    string lng = CheckDataUtil.Check_String(swtItem.Lng).ToLower();
                    foreach (JObject info in list)
                    {
                        if (info != null && info.Count > 0)
                        {
                            string channelKey = "";
                            string channelKeyLower = "";
                            string robotGlobalTrusteeship = "";
                            bool isUpdate = false;
                            // Both properties are optional. A missing key stays empty and never
                            // matches swtrobot. A missing trusteeship value is stored as empty
                            // when the key does match.
                            bool isChannelKey = info.Property("SearchKey_GoodsListSigns") != null;
                            if (isChannelKey)
                            {
                                channelKey = CheckDataUtil.CommonUrlDecodeFunction(CheckDataUtil.Check_String(info["SearchKey_GoodsListSigns"]), 1);
                                channelKeyLower = channelKey.ToLower();
                            }
                            bool isGlobalTrusteeship = info.Property("RobotGlobalTrusteeship") != null;
                            if (isGlobalTrusteeship)
                            {
                                robotGlobalTrusteeship = CheckDataUtil.CommonUrlDecodeFunction(CheckDataUtil.Check_String(info["RobotGlobalTrusteeship"]), 1);
                            }

                            // The key is lowered first, so SwtRobot also matches. Any other key
                            // leaves isUpdate false.
                            if (channelKeyLower == "swtrobot")
                            {
                                isUpdate = swtItem.SwtSettingInfo.UpdateSwtKeySettingsInfo(EnumSwtSettingParaKey.RobotGlobalTrusteeship, robotGlobalTrusteeship);
                            }
                            // One entry is logged for every non-empty object, whether or not a
                            // setting changed.
                            ErrorLog.AddLog(string.Concat(
                                "机器人重新登陆获取参数设置设置成功[是否开启全局托管:", isUpdate ? "是" : "否", "][操作人:", operatorName,
                                "][时间戳:", timetick, "][机器人QQ号:", channelKeyLower, " ]"
                                ));
                        }
                    }
                    // True means the array was walked without an exception, even if no item was
                    // swtrobot.
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                // Items applied before the exception stay applied, yet the result is false.
                ErrorLog.AddErrorLog(ex, "机器人重新登陆获取参数设置设置操作失败,收到指令时解析出错");
            }
            return isSuccess;
        }
    }
}
