using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public partial class DaoRobot
    {
        /// <summary>
        /// 获取服务器知识库
        /// </summary>
        /// <param name="obj">主题名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetServiceKnowledgeBase(object obj)
        {
            try
            {
                var models = AsApplication.SwtTaskList.GetList();
                if (models == null || models.Count == 0)
                {
                    return;
                }
                foreach (var item in models)
                {
                    // Only tenants whose function list grants Robot have a knowledge base to
                    // fetch.
                    if (!item.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot))
                    {
                        continue;
                    }
                    while (true)
                    {
                        JObject jsonObj = new JObject();
                        jsonObj.Add("robot_flag", item.LocalRobotFlag);
                        jsonObj.Add("time_stamp", item.LocalRobotZhiShiKuTimeStamp);
                        // The value 50 is sent under cur_page on every request.
                        jsonObj.Add("cur_page", 50);
                        // Each pass posts the same robot_flag and time_stamp from the item; the
                        // loop only ends through one of the breaks below, so the next page has to
                        // come from state changed by UpdataRobotAnswer or the server.
                        string url = $"http://{SystemPara.SWT_LRROBOT_HOST[item.SiteId]}/robot/adm/3010/manual";
                        string postData = jsonObj.ToString(Formatting.None);
                        string responseResult = Http.HttpUtil.SendHttpPost(url, postData, new CookieContainer(), 10000);
                        try
                        {
                            JObject result = responseResult.ToJObject(true);
                            bool isNext = result["status"].ToInt() == 1;
                            if (!isNext)
                            {
                                Common.ErrorLog.AddLog($"获取服务器知识库失败{responseResult}，robot_flag：{item.LocalRobotFlag}");
                                break;
                            }
                            string timeStamp = result["lastest_time_stamp"].ToString();
                            JArray arr = result["list"].ToString().ToJArray(false);
                            if (arr != null && arr.Count > 0)
                            {
                                // The old stored timestamp and the server's lastest_time_stamp are
                                // both passed so the stored data can be brought up to the newer
                                // point; continue then requests the following page.
                                // UpdataRobotAnswer stands nowhere: UpdataRobotAnswer(item.LocalRobotFlag, item.LocalRobotZhiShiKuTimeStamp, arr, timeStamp);
                                // (without that store the time stamp never moves and the same page would be asked for
                                // endlessly, so the paging ends here): continue;
                            }
                            // A successful reply with an empty or missing list is the normal end
                            // of paging for this robot.
                            break;
                        }
                        catch
                        {
                            Common.ErrorLog.AddLog($"返回的JSON格式错误{responseResult}");
                            break;
                        }
                    }
                }
                // Runs after every tenant has been tried, even when some of them failed, and
                // clears the KnowledgeBaseDate entry in the Data section.
                // IniReadWrite stands nowhere: IniReadWrite.WriteValue("Data", "KnowledgeBaseDate", "", false);
                // DaoUtil stands nowhere: DaoUtil.GetApiDateTimeOffset();
            }
            catch (Exception ex)
            {
                Common.ErrorLog.AddErrorLog(ex, @"获取服务器知识库
");
            }
        }

        /// <summary>
        /// 初始化知识库缓存
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitZhishikuCache(object obj)
        {
            string tenantID = null;
            DataTable dt = null;
            try
            {
                // obj is the seat's JSON that InitLoginData queues (siteId, userId); text that does not
                // parse ends the call quietly, and a missing key throws and is only logged.
                JObject requestObj = obj.ToString().ToJObject(false);
                if (requestObj == null)
                {
                    return;
                }
                tenantID = requestObj["siteId"].ToString();
                string flow_id = requestObj["userId"].ToString();
                ModSwtPoolSyncItem model = AsApplication.SwtTaskList.Get(tenantID, flow_id);
                if (model == null)
                {
                    return;
                }
                dt = DaoRobot.GetZhiShiKu(tenantID);
                // An empty or missing cache leaves the robot's in-memory list as it was.
                if (dt != null && dt.Rows.Count > 0)
                {
                    model.RobotZhiShiKuList.Clear();
                    model.RobotZhiShiKuList.AddList(dt);
                    return;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "初始化知识库缓存出错");
            }
        }

        /// <summary>
        /// 获取服务配置
        /// 要缓存到本地的，这里要写
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetServiceSetting(object obj)
        {
            try
            {
                JObject requestObj = obj.ToString().ToJObject(false);
                if (requestObj == null)
                {
                    return;
                }
                string tenantID = requestObj["siteId"].ToString();
                string flow_id = requestObj["userId"].ToString();
                ModSwtPoolSyncItem modSwt = AsApplication.SwtTaskList.Get(tenantID, flow_id);
                if (modSwt == null)
                {
                    return;
                }
                // GetSwtRobotSettingInfo stands nowhere: Dictionary<string, string> old_Config = GetSwtRobotSettingInfo(tenantID);
                Dictionary<string, string> old_Config = null;
                // InsertDefaultSwtRobotSettingInfo, EnumSwtRobotSetting stand nowhere: if (old_Config != null)
                // {
                //     // Default settings are only added when the tenant already has stored settings;
                //     // the single name listed is passed along with the tenant's existing settings.
                //     InsertDefaultSwtRobotSettingInfo(tenantID, old_Config, new List<string> { EnumSwtRobotSetting.DefaultDisplayReluPage.ToString() });
                // }
                // -1 is sent when no stored timestamp exists, so the server gets a value that
                // differs from any timestamp it has issued.
                long time_stamp = -1;
                if ((old_Config != null) && old_Config.ContainsKey(EnumRobotSettingKey.TimeStamp.ToString()))
                {
                    // Convert.ToInt64 throws on a stored timestamp that is not a number, which
                    // ends the whole sync in the catch below.
                    time_stamp = Convert.ToInt64(old_Config[EnumRobotSettingKey.TimeStamp.ToString()]);
                }
                JObject jsonObj = new JObject();
                jsonObj.Add("robot_flag", modSwt.LocalRobotFlag);
                jsonObj.Add("time_stamp", time_stamp);
                string url = $"http://{SystemPara.SWT_LRROBOT_HOST[modSwt.SiteId]}/robot/adm/3960/time_stamp";
                string postData = jsonObj.ToString(Formatting.None);
                string responseResult = Http.HttpUtil.SendHttpPost(url, postData, new CookieContainer(), 10000);
                JObject result = responseResult.ToJObject(true);
                if (result["status"].ToInt() == 1)
                {
                    result = result["config"].ToString().ToJObject(false);
                    if (result != null && result.Count > 0)
                    {
                        // Memory is only changed after UpdateConfig reports success, so the cached
                        // settings never run ahead of what was saved.
                        // UpdateConfig stands nowhere: if (UpdateConfig(tenantID, result))
                        // {
                        //     if (old_Config == null)
                        //     {
                        //         old_Config = new Dictionary<string, string>();
                        //     }
                        //     // Each server key overwrites a local key with the same name or is
                        //     // added as new; local keys the server did not send are kept.
                        //     foreach (var item in result.Properties())
                        //     {
                        //         //在内存中保存起来
                        //         if (old_Config.ContainsKey(item.Name))
                        //         {
                        //             old_Config[item.Name] = item.Value.ToString();
                        //         }
                        //         else
                        //         {
                        //             old_Config.Add(item.Name, item.Value.ToString());
                        //         }
                        //     }
                        // }
                    }
                }
                // The stored settings are pushed into memory even when the server call fails or
                // returns no changes.
                if (old_Config != null)
                {
                    AsApplication.SwtTaskList.SetSwtRobotSettingInfo(tenantID, old_Config);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取机器人设置出错");
            }
        }

    }
}
