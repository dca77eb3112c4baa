/*
 * Two static DaoRobot entry points prepare robot reply data. Change_HuaShuData_ByHuanJieInterface
 * copies the visitor and step fields of a ModChangeHuaShuDataByHuanJie_Single into a
 * TestRobotServerResultData. It fills the remaining fields from the first item of the shared test
 * list and picks the script data ID from the current script info. It then round-trips the object
 * through JSON into TestRobotServerResultData.Create_ByStep_ServerString. The router methods
 * either hand a chat item to a new TuoGuanRobot, or build a nested JSON request from a JObject and
 * send it over the TCP service, first saving the visitor nickname in a separate call when one is
 * present.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System.Data.SQLite;
using EllaTec.TestDatas;
using System.Windows.Forms;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 修改话数相关的函数
    /// </summary>
    public partial class DaoRobot
    {
        /// <summary>
        /// 单个的换接口
        /// </summary>
        public static TestRobotServerResultData Change_HuaShuData_ByHuanJieInterface(ModChangeHuaShuDataByHuanJie_Single modServerResultHandle)
        {
            #region==========仅进行换步骤操作==========

            var dataResult = new TestRobotServerResultData();
            {
                dataResult.VisitorCID = modServerResultHandle.VisitorCID;

                dataResult.IsHasDealResetHuaShuStepIndex = modServerResultHandle.IsHasDealResetHuaShuStepIndex;

                // CurrentGetInfoID is filled from the input's CurrentUseHuaShuDataID; the result's
                // own CurrentUseHuaShuDataID is only set later by the script-type branches.
                dataResult.CurrentGetInfoID = modServerResultHandle.CurrentUseHuaShuDataID;

                // ChangeHuanJieMode and, below, ChangeHuanJieKind arrive as ints and are cast to
                // their enums without a range check, so an undefined number is carried through
                // as-is.
                dataResult.ChangeHuanJieMode = (EnumChangeHuanJieMode)modServerResultHandle.ChangeHuanJieMode;

                dataResult.CurrentVisitorMsgCount = modServerResultHandle.CurrentVisitorMsgCount;

                dataResult.LastVisitorMsgTime = modServerResultHandle.LastVisitorMsgTime;
            }

            //现在随便找一个最合适的跟，让下面的操作合理进行
            var testData = TestRobotServerResultData.TestRobotServerResultDataList[0];
            // TestRobotServerResultDataList must hold at least one item, or reading index 0 throws
            // ArgumentOutOfRangeException; its script data, table type and channel kind are
            // defaults that the branches below may replace.
            dataResult.RobotRunResult_HuaShuData = testData.RobotRunResult_HuaShuData;
            dataResult.CurrentHuaShuTableType = testData.CurrentHuaShuTableType;
            dataResult.CurrentQuDaoKind = testData.CurrentQuDaoKind;
            // The requested kind comes from the input here, but it is overwritten with
            // WhenNoEnoughData below when the script type is undefined or None.
            dataResult.ChangeHuanJieKind = (EnumChangeHuanJieKind)modServerResultHandle.ChangeHuanJieKind;

            #endregion


            #region==========创建两个其他必要属性的值==========

            // CurrentUseHuaShuInfo must not be null; the int script type read from it decides
            // which ID field becomes the current script data ID.
            var targetHuaShuKind = modServerResultHandle.CurrentUseHuaShuInfo.CurrentHuaShuJuBenType;

            // Enum.IsDefined rejects ints that have no matching EnumRobotHuaShuType member, so
            // such input falls back to the not-enough-data kind instead of reaching a branch.
            if (!Enum.IsDefined(typeof(EnumRobotHuaShuType), targetHuaShuKind))
            {
                { dataResult.ChangeHuanJieKind = EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenNoEnoughData; }
            }
            else
            {
                // A defined type that none of the branches below tests changes nothing, so the
                // defaults taken from the test item stay in place.
                if (targetHuaShuKind == (int)EnumRobotHuaShuType.None)
                {
                    { dataResult.ChangeHuanJieKind = EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenNoEnoughData; }
                }
                else
                if (targetHuaShuKind == (int)EnumRobotHuaShuType.HuaShuTableType_TD)
                {
                    // TD uses CurrentGetInfoID, PH uses CurrentGetPhoneID and ZT uses
                    // CurrentPhoneObtainedID, and each branch also sets the matching table type.
                    var currentHuaShuDataID = modServerResultHandle.CurrentUseHuaShuInfo.CurrentGetInfoID;
                    {
                        dataResult.CurrentUseHuaShuDataID = currentHuaShuDataID;
                        } { dataResult.CurrentHuaShuTableType = EnumHuaShuTableType.HuaShuTableType_TD; }
                } else if (targetHuaShuKind == (int)EnumRobotHuaShuType.HuaShuTableType_PH)
                {
                    var currentHuaShuDataID = modServerResultHandle.CurrentUseHuaShuInfo.CurrentGetPhoneID;
                    {
                        dataResult.CurrentUseHuaShuDataID = currentHuaShuDataID;
                        } { dataResult.CurrentHuaShuTableType = EnumHuaShuTableType.HuaShuTableType_PH; }
                } else if (targetHuaShuKind == (int)EnumRobotHuaShuType.HuaShuTableType_ZT)
                {
                    var currentHuaShuDataID = modServerResultHandle.CurrentUseHuaShuInfo.CurrentPhoneObtainedID;
                    {
                        dataResult.CurrentUseHuaShuDataID = currentHuaShuDataID;
                        } { dataResult.CurrentHuaShuTableType = EnumHuaShuTableType.HuaShuTableType_ZT; }
                } else if (targetHuaShuKind == (int)EnumRobotHuaShuType.HuaShuTableType_QuDao)
                {
                    // The same int is stored cast to EnumHuaShuQuDao but compared against
                    // EnumRobotHuaShuQuDaoKind values below to pick the ID.
                    var currentQuDaoKind = modServerResultHandle.CurrentUseHuaShuInfo.CurrentQuDaoKind;
                    {
                        dataResult.TuoGuanRobot_CurrentQuDaoKind = (EnumHuaShuQuDao)currentQuDaoKind; } {
                        dataResult.CurrentHuaShuTableType = EnumHuaShuTableType.HuaShuTableType_QuDao;

                        var currentGetInfoID = modServerResultHandle.CurrentUseHuaShuInfo.CurrentGetInfoID;
                        var currentGetPhoneID = modServerResultHandle.CurrentUseHuaShuInfo.CurrentGetPhoneID;
                        var currentPhoneObtainedID = modServerResultHandle.CurrentUseHuaShuInfo.CurrentPhoneObtainedID;

                        // TD, TDPH and TDPHZT pick the info, get-phone and phone-obtained IDs
                        // respectively; any other channel kind assigns no ID here.
                        if (currentQuDaoKind == (int)EnumRobotHuaShuQuDaoKind.TD)
                            dataResult.CurrentUseHuaShuDataID = currentGetInfoID;
                        else if (currentQuDaoKind == (int)EnumRobotHuaShuQuDaoKind.TDPH)
                            dataResult.CurrentUseHuaShuDataID = currentGetPhoneID;
                        else if (currentQuDaoKind == (int)EnumRobotHuaShuQuDaoKind.TDPHZT)
                            dataResult.CurrentUseHuaShuDataID = currentPhoneObtainedID;
                    }
                }
            }

            #endregion

            {
                // The caller receives what Create_ByStep_ServerString builds from this JSON text,
                // not dataResult itself, so only values that Json.NET serializes reach the caller.
                var serverResultString = Newtonsoft.Json.JsonConvert.SerializeObject(dataResult);

                var robotServerResultData = TestRobotServerResultData.Create_ByStep_ServerString(serverResultString);
                return robotServerResultData;
            }
        }



    }



    /// <summary>
    /// 出口路由
    /// </summary>
    public partial class DaoRobot
    {
        /// <summary>
        /// 访客路由处理过程
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        public static ModRobotHuaShuItem VisitorRouter_EntryHandle(ModChatItem chatItem)
        {
            // A new TuoGuanRobot is created on every call, so nothing kept on an instance carries
            // over between chat items.
            TuoGuanRobot t = new TuoGuanRobot();
            var robotHuaShuItem = t.ToValid_TuoGuanRobot_EntryHuaShu(chatItem);
            return robotHuaShuItem;
        }

        /// <summary>
        /// 根据接口类型转换为动作类型.
        /// </summary>
        /// <returns></returns>
        public static ModRobotHuaShuItem Router_GetSuggestData(
            JObject innerJO,
            int fenZhiHuaShuType, string fenZhiHuaShuID,
            int fenZhiKind, bool fenZhiIsUseQudao,
            string jsonInnerKey)
        {
            //1、得到业务层的返回结果值
            var fenZhiGetInfoID = innerJO["getinfoid"].ToString();
            // The JObject indexer returns null for a missing key, so innerJO must contain
            // getinfoid, getphoneid and phoneobtainedid, or ToString throws
            // NullReferenceException.
            var fenZhiGetPhoneID = innerJO["getphoneid"].ToString();
            var fenZhiPhoneObtainedID = innerJO["phoneobtainedid"].ToString();


            //2、检查是否含有访客昵称【如有】则保存访客昵称
            if (innerJO.ContainsKey("visitor_nick"))
            {
                // Only the nickname is filled; the cid and both error fields are sent empty.
                var dataParams1 = Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    jbErr_NoQuestion = "",
                    jbErr_ModuleErr = "",

                    visitor_nick = innerJO["visitor_nick"].ToString(),
                    visitor_cid = ""
                });

                // This first TCP request saves the nickname, and its response is then reused as
                // the base of the suggestion object.
                var mdl = new
                {
                    action_from = "DaoRobot",
                    action_func = "Router_GetSuggestData",
                    service_type = "set_VisitorInfoStatus",
                    params_string = dataParams1
                };

                var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(mdl);

                var res = TcpServiceUtil.GetResult_FromTcpServer(jsonString);

                // These five keys are identical in both branches, so any change to the parameter
                // set must be made in both places.
                var jsonParam = new JObject
                {
                    ["change_huanjie_kind"] = fenZhiKind,
                    ["robot_huashu_type"] = fenZhiHuaShuType,
                    ["current_getinfoid"] = fenZhiGetInfoID,
                    ["current_getphoneid"] = fenZhiGetPhoneID,
                    ["current_phoneobtainedid"] = fenZhiPhoneObtainedID,
                };
                // Params and servertag are written after Check_JObject, so they overwrite any keys
                // of those names in the nickname response.
                var serverResult = CheckDataUtil.Check_JObject(res);

                serverResult["params"] = jsonParam.ToString(Formatting.None);//内部算法只能解析无换行符的json参数值，换行符也是一个转义字符
                serverResult["servertag"] = "EntryRouterServer";

                {
                    // The server result is embedded as a compact JSON string, and the anonymous
                    // type turns the four fenZhi variables into properties with the same names.
                    var dataParams = Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        serverResult = serverResult.ToString(Formatting.None),

                        jbErr_NoQuestion = "",
                        jbErr_ModuleErr = "",

                        fenZhiHuaShuType,
                        fenZhiHuaShuID,
                        fenZhiKind,
                        fenZhiIsUseQudao
                    });

                    var routerMdl = new
                    {
                        action_from = "DaoRobot",
                        action_func = "Router_GetSuggestData",
                        service_type = "MatchJuBenServer_ConvertResultToSwtCommand",
                        params_string = dataParams
                    };

                    var routerJsonString = Newtonsoft.Json.JsonConvert.SerializeObject(routerMdl);

                    // Both branches end in this same MatchJuBenServer_ConvertResultToSwtCommand
                    // request, and its result is returned directly.
                    return TcpServiceUtil.GetResult_FromTcpServer_ForRouter(routerJsonString);
                }
            }


            //3、处理完成，并生成网站字典查询对象
            else
            {
                var jsonParam = new JObject
                {
                    ["change_huanjie_kind"] = fenZhiKind,
                    ["robot_huashu_type"] = fenZhiHuaShuType,
                    ["current_getinfoid"] = fenZhiGetInfoID,
                    ["current_getphoneid"] = fenZhiGetPhoneID,
                    ["current_phoneobtainedid"] = fenZhiPhoneObtainedID,
                };

                // Without a nickname there is no prior response, so the object holds only
                // servertag and params, e.g.
                // {"servertag":"EntryRouterServer","params":"{\"change_huanjie_kind\":1,...}"},
                // with params kept as a string.
                var suggestJPO = new JObject
                {
                    ["servertag"] = "EntryRouterServer",
                    ["params"] = jsonParam.ToString(Formatting.None)//内部算法只能解析无换行符的json参数值，换行符也是一个转义字符
                };

                {
                    var dataParams = Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        serverResult = suggestJPO.ToString(Formatting.None),

                        jbErr_NoQuestion = "",
                        jbErr_ModuleErr = "",

                        fenZhiHuaShuType,
                        fenZhiHuaShuID,
                        fenZhiKind,
                        fenZhiIsUseQudao
                    });

                    var mdl = new
                    {
                        action_from = "DaoRobot",
                        action_func = "Router_GetSuggestData",
                        service_type = "MatchJuBenServer_ConvertResultToSwtCommand",
                        params_string = dataParams
                    };

                    // Each level is serialized separately: params inside serverResult,
                    // serverResult inside params_string, and params_string inside this outer
                    // request, so the receiver must decode three nested JSON strings.
                    var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(mdl);

                    return TcpServiceUtil.GetResult_FromTcpServer_ForRouter(jsonString);
                }
            }
        }

    }
}
