/*
 * Sends a ping command to a server picked from AsApplication.SwtTaskList, in two forms. PingTask
 * returns the server's reply or an error text, while PingTaskMessage sends the ping and ignores
 * the reply. Both find a pool entry by its login URL and build a PingTask XML message stamped with
 * the current tick count. They then branch on the static SwtLoginResult.NextGenerationInterface
 * flag: the newer scheme sends PeldetraCommandArg header names, checksums and timestamps to the
 * URL with stPathApi appended, and the older scheme sends literal aaE-style headers to the bare
 * URL. Both methods log exceptions instead of throwing them.
 */
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Dynamic;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Http;
using System.Text;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoBdtgServer
    {
        /// <summary>
        /// Returns the raw server response, a JSON failure text when the response is null or empty,
        /// or PeldetraLang.le_server_not_continue when anything throws. No request is made when
        /// bak1 is 1, when bdtgUrl is null or empty, or when no pool entry matches, so error keeps
        /// its initial value.
        /// </summary>
        static string PingTask(string swtUrl,string bdtgUrl, string aae011, string aae013,
            string aae601, string aae602, string lastLoginTime, string aae541, string pingStr, int bak1=0)
        {
            string error = "";
            try
            {
                string url = swtUrl;

                ModSwtPoolSyncItem tmpSwtMgn = null;
                // A bak1 of 1 skips the pool lookup entirely, which leaves tmpSwtMgn null and
                // suppresses the request below.
                if (bak1 == 1)
                {
                    tmpSwtMgn = null;
                }
                else
                {
                    if (bdtgUrl != null && bdtgUrl != "")
                    {//优先采用bdtgUrl
                        // A match on bdtgUrl switches the target to bdtgUrl. Otherwise the entry
                        // whose URL equals swtUrl is used and the target stays swtUrl; for
                        // example, if bdtgUrl is absent from the list but swtUrl is present, the
                        // request goes to swtUrl.
                        tmpSwtMgn = AsApplication.SwtTaskList.FirstOrDefault(m => m.SwtLoginResult.url == bdtgUrl);
                        if (tmpSwtMgn != null)
                        {
                            url = bdtgUrl;
                        }
                        else
                        {
                            tmpSwtMgn = AsApplication.SwtTaskList.FirstOrDefault(m => m.SwtLoginResult.url == swtUrl);
                        }
                    }
                }

                StringBuilder stringBuilder = new StringBuilder();
                // PingServerID is the current tick count, and Content is produced from an empty
                // StringBuilder through BaseClass.AddSpangXmlTag.
                String xmlStr = string.Format("<Message><PingTask><KFMsgDomain>{0}</KFMsgDomain><PingServerID>{1}</PingServerID><Content>{2}</Content></PingTask></Message>", PeldetraManager.peldetraKFMsgDomain, DateTimeOffset.Now.Ticks, BaseClass.AddSpangXmlTag(stringBuilder.ToString()));

                if (tmpSwtMgn != null && tmpSwtMgn.SwtLoginResult != null)
                {
                    wwHttp httpHandler = new wwHttp();

                    // This static flag is shared by every call and selects both the header scheme
                    // and the endpoint path.
                    if (SwtLoginResult.NextGenerationInterface)
                    {
                        httpHandler.AddHeader(PeldetraCommandArg.psCommandNameDefine, PeldetraCommandArg.commandPingTask.ToString());
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE011, aae011);
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE013, aae013);
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE601, aae601);
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE602, aae602);
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE603, lastLoginTime);
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE541, aae541);
                        // The checksum headers are computed from the XML built above, before
                        // xmlStr is replaced with pingStr a few lines later.
                        httpHandler.AddHeader(PeldetraCommandArg.psCRC32Value, xmlStr.CRC32Value());
                        httpHandler.AddHeader(PeldetraCommandArg.psMd5Value, xmlStr.MD5Value());
                        // The client and server time headers both take DateTime.Now and differ
                        // only in formatting, SendLogFmt versus ReceLogFmt.
                        httpHandler.AddHeader(PeldetraCommandArg.psClientTime, PeldetraCommandArg.SendLogFmt.Format(DateTime.Now));

                        httpHandler.AddHeader(PeldetraCommandArg.psServerTime, PeldetraCommandArg.ReceLogFmt.Format(DateTime.Now));

                        xmlStr = pingStr;

                        // The newer scheme posts to the chosen URL with stPathApi appended,
                        // sending pingStr as the body.
                        string apiUrl = String.Concat(url, PeldetraCommandArg.stPathApi);
                        var resultJson = httpHandler.PostString(apiUrl, xmlStr);

                        // A null or empty response becomes a JSON failure object that names the
                        // apiUrl tried, so callers always receive text to parse.
                        if (resultJson == null || resultJson == "")
                        {
                            error = "{\"result\":\"failure\",\"subError\":\"" + "ping 无法连接到服务端" + "(" + apiUrl + ")，请检查参数配置是否正确，如果服务器URL正确，请与xst公司技术人员确认服务参数是否正确。" + "\"}";
                        }
                        else
                        {
                            error = resultJson;
                        }
                    }
                    else
                    {
                        // The older scheme uses literal header names and posts pingStr to the bare
                        // URL through PostStringXml, returning that result directly.
                        httpHandler.AddHeader("peldetra_commandName", PeldetraCommandArg.commandPingTask.ToString());
                        httpHandler.AddHeader("aaE011", aae011);
                        httpHandler.AddHeader("aaE013", aae013);
                        httpHandler.AddHeader("aaE601", aae601);
                        httpHandler.AddHeader("aaE602", aae602);
                        httpHandler.AddHeader("aaE603", lastLoginTime);
                        httpHandler.AddHeader("aaE541", aae541);
                        error = httpHandler.PostStringXml(url, pingStr);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged under the ping tag and reported as the localized
                // le_server_not_continue text instead of propagating.
                ErrorLog.AddErrorLog(ex, "ping");
                error = PeldetraLang.le_server_not_continue;
            }
            return error;
        }

        /// <summary>
        /// Sends a ping and returns nothing. A null or whitespace aae011 aborts before any lookup,
        /// and any exception is logged under pingMessage and swallowed.
        /// </summary>
        private static void PingTaskMessage(string pingStr, string aae011, string bdtgUrl, string aae013, string aae601, string aae602, string lastLoginTime, string aae541)
        {
            try
            {
                if (PeldetraString.IsNullOrWhiteSpace(aae011))
                {
                    return;
                }

                ModSwtPoolSyncItem tmpSwtMgn = null;

                if ((bdtgUrl != null) && (bdtgUrl != ""))
                {//优先采用bdtgUrl
                    tmpSwtMgn = AsApplication.SwtTaskList.FirstOrDefault(m => m.SwtLoginResult.url == bdtgUrl);
                }
                // The fallback by aae011 also applies when the bdtgUrl match has no login result.
                // Unlike in PingTask, an empty bdtgUrl can still reach a server here.
                if ((tmpSwtMgn == null) || (tmpSwtMgn.SwtLoginResult == null))
                {//采用其它
                    tmpSwtMgn = AsApplication.SwtTaskList.FirstOrDefault(m => m.SwtLoginResult.aae011 == aae011);
                }
                long tmpTime = DateTime.Now.Ticks;
                StringBuilder stringBuilder = new StringBuilder();
                // PingServerID is the current tick count plus 10 ticks, which is one microsecond
                // later.
                string xmlStr = string.Format("<Message><PingTask><KFMsgDomain>{0}</KFMsgDomain><PingServerID>{1}</PingServerID><Content>{2}</Content></PingTask></Message>", PeldetraManager.peldetraKFMsgDomain, tmpTime + 10, BaseClass.AddSpangXmlTag(stringBuilder.ToString()));

                if (tmpSwtMgn != null && tmpSwtMgn.SwtLoginResult != null)
                {
                    wwHttp httpHandler = new wwHttp();//此处需要赋值证书文件，否则无法传送出去

                    if (SwtLoginResult.NextGenerationInterface)
                    {
                        httpHandler.AddHeader(PeldetraCommandArg.psCommandNameDefine, PeldetraCommandArg.commandPingTask.ToString());
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE011, aae011);
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE013, aae013);
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE601, aae601);
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE602, aae602);
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE603, lastLoginTime);
                        httpHandler.AddHeader(PeldetraCommandArg.psAAE541, aae541);
                        httpHandler.AddHeader(PeldetraCommandArg.psCRC32Value, xmlStr.CRC32Value());
                        httpHandler.AddHeader(PeldetraCommandArg.psMd5Value, xmlStr.MD5Value());
                        httpHandler.AddHeader(PeldetraCommandArg.psClientTime, PeldetraCommandArg.SendLogFmt.Format(DateTime.Now));

                        httpHandler.AddHeader(PeldetraCommandArg.psServerTime, PeldetraCommandArg.ReceLogFmt.Format(DateTime.Now));
                        // PingTask does not call MinuteToTimeOut, so only this path adjusts the
                        // handler's timeout.
                        httpHandler.MinuteToTimeOut(3);
                        string resultJson = xmlStr;
                        // Here the generated XML is the body, and the target is the matched
                        // entry's own URL plus stPathApi.
                        string apiUrl = String.Concat(tmpSwtMgn.SwtLoginResult.url, PeldetraCommandArg.stPathApi);

                        // The reply in receJson is not inspected.
                        var receJson = httpHandler.PostString(apiUrl, resultJson);//此处需要传送证书文件
                    }
                    else
                    {
                        httpHandler.AddHeader("peldetra_commandName", PeldetraCommandArg.commandPingTask.ToString());
                        httpHandler.AddHeader("aaE011", aae011);
                        httpHandler.AddHeader("aaE013", aae013);
                        httpHandler.AddHeader("aaE601", aae601);
                        httpHandler.AddHeader("aaE602", aae602);
                        httpHandler.AddHeader("aaE603", lastLoginTime);
                        httpHandler.AddHeader("aaE541", aae541);
                        // The older scheme hands the generated XML to PostStringToResolve on the
                        // entry's bare URL, and its result is not kept.
                        httpHandler.PostStringToResolve(tmpSwtMgn.SwtLoginResult.url, xmlStr);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "pingMessage");
            }
        }
    }
}
