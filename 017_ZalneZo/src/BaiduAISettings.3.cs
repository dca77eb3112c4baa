/*
 * Sends robot package-type rules from the embedded browser page to a remote service, one flow per
 * platform (DouYin, JLYQ, KWai), and logs the outcome to the console. Each V8 handler reads the
 * first JavaScript argument and hands it to a thread-pool worker, so the page call returns at
 * once. Each worker builds a JSON body with the version, the rule text, the assembly name and the
 * process id, posts it, and then parses the reply. The three workers share the same steps and
 * differ only in endpoint and log label; they keep no state between calls.
 */
using System.Windows.Forms;
using System;
using System.Data.SQLite;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Web;

using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using System.Xml;

using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;

namespace ZalneZo
{
    //百度AI页面的交互
    partial class BaiduAISettings : JSObject
    {
        //设置抖音机器人需要处理的包类型
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynSetDouYinRobotPackageTypeData(object param)
        {
            // The rule local ends up as the rule text from the reply, or as a sentinel when the
            // reply is unusable, but it is only written to the log and never handed back to the
            // page.
            JObject jObject = new JObject();
            string rule = "";
            try
            {
                // Application.ProductVersion is the same value used in every log prefix below, so
                // the log lines and the request carry the same version.
                jObject.Add("version_code", Convert.ToString(Application.ProductVersion));

                // param comes from a handler as a string; a missing or blank JavaScript argument
                // arrives as the empty string, so the request still goes out with an empty rule.
                jObject.Add("rule", Convert.ToString(param));
                jObject.Add("software_name", Assembly.GetExecutingAssembly().GetName().Name);
                // The process id is sent as a string rather than a number, matching the other
                // fields.
                jObject.Add("process_id", Process.GetCurrentProcess().Id.ToString());

                var rspStr = JsonConvert.SerializeObject(jObject, Newtonsoft.Json.Formatting.None);

                // The endpoint is the base URL in SystemPara.WTBotUrl joined with a platform path,
                // and 30000 is passed as the third argument here and in the other two workers.
                string httpResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "douyin/saveDouYinRobotPackageTypeData", rspStr, 30000);

                // An empty reply gets -13 and stops here. If the call returned null, reading
                // Length would throw, and the catch below would log it instead.
                if (httpResult.Length == 0)
                {
                    rule = "-13";
                    Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save DouYin robot package type: empty response");
                    return;
                }

                // JObject.Parse throws when the body is not a JSON object, for example an array or
                // plain text, and the catch block handles that case.
                JObject result = (JObject)JObject.Parse(httpResult);
                // Success means only that "code" is present and not blank. Its value is never
                // compared, so any non-empty code, even an error code, counts as success here.
                bool status = !string.IsNullOrWhiteSpace(Convert.ToString(result["code"]));
                if (!status)
                {
                    Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save DouYin robot package type failed, code: " + Convert.ToString(result["code"]));
                    return;
                }

                // A "result" whose text is exactly "null" becomes -14, so that outcome can be told
                // apart from -13, the empty reply.
                bool isNullResult = Convert.ToString(result["result"]) == "null";
                if (isNullResult)
                {
                    rule = "-14";
                }
                else
                {
                    rule = (Convert.ToString(result["result"]));
                }
                Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save DouYin robot package type result: " + rule);
            }
            catch (Exception ex)
            {
                // Every failure ends up in this catch: serialization, the HTTP call, parsing, or a
                // null reply. The method logs the full exception and returns, so nothing reaches
                // the thread pool unhandled.
                Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save DouYin robot package type exception: " + ex.ToString() + "\r\n");
            }
        }

        //设置金领云企机器人需要处理的包类型
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetJLYQRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // The argument is used only if there is at least one, it is not null, and its text is
            // not blank. Otherwise param stays empty.
            if (e.Arguments.Length >= 1 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
            }
            // Handing the work to the thread pool keeps the blocking HTTP post off the thread that
            // runs the V8 callback. The page gets no return value or callback with the result.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSetJLYQRobotPackageTypeData), param);
        }

        //设置金领云企机器人需要处理的包类型
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynSetJLYQRobotPackageTypeData(object param)
        {
            JObject jObject = new JObject();
            string rule = "";
            try
            {
                jObject.Add("version_code", Convert.ToString(Application.ProductVersion));

                jObject.Add("rule", Convert.ToString(param));
                jObject.Add("software_name", Assembly.GetExecutingAssembly().GetName().Name);
                jObject.Add("process_id", Process.GetCurrentProcess().Id.ToString());

                var rspStr = JsonConvert.SerializeObject(jObject, Newtonsoft.Json.Formatting.None);

                // Unlike the other two workers, this one posts to a fixed absolute address instead
                // of building it from SystemPara.WTBotUrl.
                string httpResult = HttpUtil.SendHttpPost("https://www.robot-service.example/web/api/jlyq/saveJLYQRobotPackageTypeData", rspStr, 30000);

                if (httpResult.Length == 0)
                {
                    // -13 and -14 are the same sentinels as in the other workers, so log readers
                    // can treat all platforms alike.
                    rule = "-13";
                    Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save JLYQ robot package type: empty response");
                    return;
                }

                JObject result = (JObject)JObject.Parse(httpResult);
                bool status = !string.IsNullOrWhiteSpace(Convert.ToString(result["code"]));
                if (!status)
                {
                    Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save JLYQ robot package type failed, code: " + Convert.ToString(result["code"]));
                    return;
                }

                bool isNullResult = Convert.ToString(result["result"]) == "null";
                if (isNullResult)
                {
                    rule = "-14";
                }
                else
                {
                    rule = (Convert.ToString(result["result"]));
                }
                Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save JLYQ robot package type result: " + rule);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save JLYQ robot package type exception: " + ex.ToString() + "\r\n");
            }
        }

        //设置快手机器人需要处理的数据包类型
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetKWaiRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // The checks are the same as in the JLYQ handler: an absent, null or blank first
            // argument leaves param as the empty string.
            if (e.Arguments.Length >= 1 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
            }

            // Queued on the thread pool like the JLYQ handler. The order in which workers from
            // repeated calls reach the service is not controlled.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSetKWaiRobotPackageTypeData), param);
        }

        //设置快手机器人需要处理的数据包类型
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynSetKWaiRobotPackageTypeData(object param)
        {
            JObject jObject = new JObject();
            string rule = "";
            try
            {
                jObject.Add("version_code", Convert.ToString(Application.ProductVersion));

                jObject.Add("rule", Convert.ToString(param));
                jObject.Add("software_name", Assembly.GetExecutingAssembly().GetName().Name);
                jObject.Add("process_id", Process.GetCurrentProcess().Id.ToString());

                var rspStr = JsonConvert.SerializeObject(jObject, Newtonsoft.Json.Formatting.None);

                // The KWai path sits under "kswp/" below the same base URL the DouYin worker uses.
                string httpResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "kswp/saveRobotPackageTypeData", rspStr, 30000);

                if (httpResult.Length == 0)
                {
                    rule = "-13";
                    Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save KWai robot package type: empty response");
                    return;
                }

                JObject result = (JObject)JObject.Parse(httpResult);
                bool status = !string.IsNullOrWhiteSpace(Convert.ToString(result["code"]));
                if (!status)
                {
                    Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save KWai robot package type failed, code: " + Convert.ToString(result["code"]));
                    return;
                }

                // As in the other workers, a "result" of "null" maps to -14, and any other text is
                // logged as it stands.
                bool isNullResult = Convert.ToString(result["result"]) == "null";
                if (isNullResult)
                {
                    rule = "-14";
                }
                else
                {
                    rule = (Convert.ToString(result["result"]));
                }
                Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save KWai robot package type result: " + rule);
            }
            catch (Exception ex)
            {
                // The log line ends with an extra CRLF so the multi-line exception text stays
                // apart from the next entry.
                Console.WriteLine("[" + Convert.ToString(Application.ProductVersion) + "] " + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + " save KWai robot package type exception: " + ex.ToString() + "\r\n");
            }
        }
    }
}
