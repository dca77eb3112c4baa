/*
 * Static helpers on the shared CommonTask class that relay a seat's login outcome to the watcher
 * through AsApplication.ellatecWatcherUtil, answer front-end JavaScript requests via
 * AsApplication.MainForm, and shape text and JSON for other parts of the program. The HTML cleaner
 * and the notice converter are pure transformations of their input. The notice logger hands the
 * database write to a background task. None of these methods keeps state of its own; all of them
 * go through the application-wide objects on AsApplication.
 */
using System;
using System.Management;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Dal;
using EllaTec.Codes.DingZhi.DRAVONIA;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        /// <summary>
        /// 坐席(供服务端使用)登录成功后执行，登录结果返回{ModSwtPoolLoginResult}
        /// </summary>
        /// <param name="swtPoolLoginResult"></param>
        public static void AfterSwtLogonForSer(ModSwtPoolLoginResult swtPoolLoginResult)
        {

            // Failure reports only an error status to the login form; success sends two messages,
            // first the full result to the client and then a status update.
            if (!swtPoolLoginResult.IsResultOK)
            {
                AsApplication.ellatecWatcherUtil.SendMsgToWatcher(EllatecWatcherUtil.EnumAction.UpdateInspectorStatus_for_xrLoginForm,
                    new JObject
                    {
                        {"error", swtPoolLoginResult.ResultErrorMsg},
                        {"state", "error"}
                    });
            }
            else
            {
                AsApplication.ellatecWatcherUtil.SendMsgToWatcher(EllatecWatcherUtil.EnumAction.SendMsgToXrClient,
                    new JObject
                    {
                        {"actionName", "loginResult"},
                        {"result", BelnoRix.ToJObject(swtPoolLoginResult.Result)}
                    });

                // On success the "error" key carries the operator name rather than an error text;
                // it is null when ToJObject yields null or the field is absent.
                AsApplication.ellatecWatcherUtil.SendMsgToWatcher(EllatecWatcherUtil.EnumAction.UpdateInspectorStatus_for_xrLoginForm,
                    new JObject
                    {
                        {"error", BelnoRix.ToJObject(swtPoolLoginResult.Result)?.Value<string>("operatorName")},
                        {"state", "success"}
                    });


            }

        }

        /// <summary>
        /// 好友咨询
        /// </summary>
        /// <param name="siteUrl"></param>
        /// <returns></returns>
        public static bool isSiteMatch(string siteUrl)
        {
            // Matching is delegated entirely to the DRAVONIA business rules.
            if (DRAVONIABusinessUtil.IsSiteMatch(siteUrl)) return true;

            return false;
        }

        public static void ExitEllatec()
        {
            AsApplication.Exit();
        }

        /// <summary>
        /// 格式化，用于写入HTML的数据
        /// </summary>
        /// <param name="data">要格式化的数据</param>
        /// <returns></returns>
        public static string FormartForHtmlStr(string data)
        {
            try
            {

                // Empty input is returned unchanged before any replacement runs.
                if (data.IsEmpty()) return data;

                data = data.Replace("&nbsp;", " ");
                data = data.Replace("\r", "");
                // A carriage return is put before each block tag so the line break survives tag
                // stripping. For example, "<p>x</p><p>y</p>" becomes "\rx\ry" after the regex, and
                // then "x\ry" after the final trim.
                data = data.Replace("<div>", "\r<div>")
                    .Replace("<p>", "\r<p>")
                    .Replace("<br>", "\r<br>");

                // The non-greedy pattern removes each tag separately instead of everything between
                // the first "<" and the last ">".
                var regExp = new Regex("<.*?>");
                data = regExp.Replace(data, "");

                // A second pass catches "&nbsp;" that only appears once tags are removed, e.g.
                // "&<b></b>nbsp;".
                data = data.Replace("&nbsp;", " ");
                // This collapses the doubled returns left when tags such as "<div><br>" stood next
                // to each other. It is a single pass, so a run of four returns becomes two, not
                // one.
                data = data.Replace("\r\r", "\r");

                data = data.Replace("\n\n", "\n");
                // This removes the literal escaped text backslash-r-backslash-n, not real control
                // characters.
                data = data.Replace("\\r\\n", "");

                data = data.Trim(new[] { '\r', '\n' });
                return data;
            }
            catch
            {
                // On an exception, data is returned in whatever state the replacements had
                // reached.
                return data;
            }
        }


        /// <summary>
        /// 对机器人要执行的命令进行拼合，命令理解为动作按钮名称（不同接对应名称可能不一样，不管如何添加前缀“机器人/”以进行区分）
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static string setCmdForBj(string cmd)
        {
            // Example: "Transfer" becomes "机器人/Transfer".
            return "机器人/" + cmd;
        }

        /// <summary>
        /// 回执前端js，设置响应指定的请求的返回结果
        /// </summary>
        /// <param name="requestData"></param>
        /// <param name="result"></param>
        public static void SetResultToRequest(JToken requestData, dynamic result)
        {
            try
            {
                var reqId = requestData.Value<string>("requestId");
                var method = requestData.Value<string>("method");

                // The script passes method in single quotes and the request id in double quotes,
                // so the front end can match the reply to its pending request; result is embedded
                // as serialized JSON.
                AsApplication.MainForm.ExecuteJavascript(
                    $@"triggerRequestBackEvent('{method}', ""{reqId}"", {JsonConvert.SerializeObject(result)})");


            }
            catch (Exception ex)
            {
                // Failures are only logged, so the front-end request gets no reply.
                ErrorLog.AddErrorLog(ex, "SetResultToRequest");

            }
        }

        /// <summary>
        /// 记录通知日志
        /// </summary>
        /// <param name="nid">通知id</param>
        /// <param name="noticeType">通知类型</param>
        /// <param name="time">通知时间</param>
        /// <param name="data">附加数据</param>
        public static void AddServiceCenterNoticeLog(string nid, EnumServiceCenterNoticeType noticeType, DateTime time, string data = "")
        {
            var mod = new ModServiceCenterNoticeLog
            {
                Nid = nid,
                NoticeType = noticeType,
                Time = time,
                Data = data
            };

            // The caller does not wait for the write; the method returns before the log is stored,
            // and the task's outcome is not checked here.
            System.Threading.Tasks.Task.Run(() => DaoServiceCenter.AddModServiceCenterNoticeLog(mod));
        }

        /// <summary>
        /// 将通知消息数据转为采集岗请求webapi使用的数据格式（[EnumServiceCenterNoticeType.Erp_SwtLogon_OK]）
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static JObject NoticeItemDataToAsWebApiData(ModServiceCenterNoticeInfoItem item)
        {
            // The receiving operator must have an entry in the sync list, since its fields are
            // read below without a null check.
            // a seat lookup by the receiving operator alone stands nowhere (AsApplication.SwtTaskList.Get takes site id and
            // user id; ReceiveOperator's form is not shown): var swtPoolSyncItem = AsApplication.SwtPoolSyncList.Get(item.ReceiveOperator);
            ModSwtPoolSyncItem swtPoolSyncItem = null;

            //排队资源（在该带该坐席上有的）
            var siteList = new JArray();
            // item.Data is expected as "g@c" pairs separated by "#". For example, "a@1#b@2#bad"
            // yields [{g:a,c:1},{g:b,c:2}].
            var sa = item.Data.Split('#');
            for (var i = 0; i < sa.Length; i++)
            {
                var temp = sa[i].Split('@');
                // Pieces that do not split into exactly two parts are skipped, such as "bad" or
                // "x@y@z".
                if (temp.Length != 2) continue;

                siteList.Add(new JObject
                {
                    {"g", temp[0]},
                    {"c", temp[1]}
                });
            }

            // The seat identity fields come from swtPoolSyncItem, and the queue resources come
            // from the parsed list.
            var data = new JObject
            {
                {"siteId", swtPoolSyncItem.SiteId },
                {"userId", swtPoolSyncItem.UserID },
                // ModSwtPoolSyncItem.OpSite stands nowhere: {"tag", swtPoolSyncItem.OpSite},
                {"groupId", swtPoolSyncItem.GroupId},
                { "siteList", siteList },
                {"pvisid", item.SourceOperator},
                {"qid", "0x001".ToUpper()}//0x1代表04服务端接口推送，将来若要该坐席上下线都会推送的话，可以多加0x2之类的上去。
            };

            return data;
        }




    }
}
