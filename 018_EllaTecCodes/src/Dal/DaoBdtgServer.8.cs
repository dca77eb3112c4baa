/*
 * Forwards triage visit data for an account to an external platform by HTTP POST.
 * TransferVisitorToCS unpacks a JObject, checks the required ids and hands the values to
 * SendVisitorToCS. LRTransferCommon works from loose parameters, and for the send-queue sync type
 * it first keeps only the requested kind codes that the session's chat kinds know. Both senders
 * need a session from AsApplication.SwtTaskList for the account and visit. Each builds a form body
 * and a signature text of fields joined by U+0015, encrypts that text with DES3Encrypt and posts
 * to an address built from peldetraKFMsgDomain, the tick count and the cipher text. Each makes at
 * most two attempts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 业务接口，如基础数据更新
    /// 外接平台
    /// @2019-05-29 拆分DaoCommon
    /// </summary>
    public partial class DaoBdtgServer
    {
        #region "接收分诊同步数据"
        /// <summary>
        /// 转发分诊数据
        /// 2021-10-26
        /// </summary>
        /// <param name="left_no">当前账号</param>
        /// <param name="source">资源名称（固定代码）dzjk</param>
        /// <param name="systemId">系统Id</param>
        /// <param name="patient_id"></param>
        /// <param name="visit_id"></param>
        /// <param name="kind_code">就诊类型：1门诊、2急诊</param>
        /// <param name="ids">就诊的科室id，按顺序排列，多个科室英文竖线分隔，如：8|9|16</param>
        /// <param name="names"></param>
        /// <param name="date_time"></param>
        /// <param name="sync_type">数据同步类型，1-仅限本次，影响swt的visitor表数据，即改变就诊表的数据；2-发送队列，影响pv表</param>
        /// <param name="task_code">四维图叫号字段，默认值1</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string LRTransferCommon(object left_no, object source, object systemId, object patient_id, object visit_id,
            object kind_code, object ids, int sync_type, object names, object date_time, string v = "", string union_id = "", string task_code = "1")
        {
            try
            {
                // Account and system id are mandatory, and an empty one stops the call before any
                // lookup or network work.
                if (BelnoRix.IsEmpty(BelnoRix.ToObjectString(left_no)) || BelnoRix.IsEmpty(BelnoRix.ToObjectString(systemId))) return _Error.AccountId_invalid;
                // The session for this account and visit supplies the chat kind list and the IsOn
                // logging flag used below. No session also yields AccountId_invalid.
                var swtModSync = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.GetSwtInfo(left_no, visit_id);
                if (swtModSync == null) return _Error.AccountId_invalid;
                string kindcodes = string.Empty;
                List<string> li = new List<string>();
                // For the send-queue type, only codes from kind_code that also exist in
                // ChatKindList go forward, in kind_code order. For example, "1|2|1" with only kind
                // "1" known gives li = ["1","1"], so duplicates are kept and unknown codes are
                // dropped.
                if (sync_type == (int)_Enum.BDTGT_SyncType.NeedCallOne) // type=2
                {
                    try
                    {
                        // With no chat kinds the requested codes cannot be matched, so the call
                        // fails with VisitKindCode_invalid instead of posting.
                        if (swtModSync == null || Sys.IsEmpty(swtModSync.ChatKindList)) return _Error.VisitKindCode_invalid;
                        var kindlist = swtModSync.ChatKindList.GetList();
                        if (!BelnoRix.IsEmpty(BelnoRix.ToObjectString(kind_code)) && kindlist != null && kindlist.Count > 0)
                        {
                            // kind_code is cast to string here. Any exception in this block is
                            // swallowed, li keeps the codes added so far, and the post still goes
                            // out.
                            var ida = ((string)kind_code).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (ida.Length > 0)
                            {
                                foreach (var kindId in ida)
                                {
                                    var it = kindlist.Where(p => p.Kind_code == kindId).FirstOrDefault();
                                    if (it != null && !Sys.IsEmpty(it.Kind_code))
                                        li.Add(it.Kind_code);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else if (sync_type == (int)_Enum.BDTGT_SyncType.ReverseCallOne)
                {
                    // For the other sync types the department id string is passed on whole and is
                    // not split or matched.
                    li.Add(BelnoRix.ToObjectString(ids));
                }
                else
                {
                    li.Add(BelnoRix.ToObjectString(ids));
                }
                // kindcodes is both a form field and part of the signature, so it is fixed before
                // the send loop starts.
                kindcodes = BelnoRix.ToObjectString(li);

                StringBuilder temp = new StringBuilder();
                // This parameter summary is used only in the log lines below. It is the one place
                // where source appears, because source is not posted.
                temp.AppendFormat("PARAMETER:||{0}||{1}||{2}||{3}||{4}||{5}||{6}||{7}||{8}||{9}||{10}||{11}||{12}",
                    left_no, systemId, patient_id, visit_id, kind_code, ids, sync_type, names, date_time, source, v, union_id, task_code);
                // Set after a failed first post, so the loop runs at most twice.
                bool _isTryAgain = false;
                string encodeUnicodeUrl = "http%3A%2F%2Fpms.hospital.example%2Fhis%2Ftestservices%2Fshunter_services";
                wwHttp httpHelxx;
                string sign;
                string resulthere;
                while (true)
                {
                    // A new wwHttp is built on every pass, so a retry starts with a fresh set of
                    // form keys.
                    httpHelxx = new wwHttp();
                    httpHelxx.IsReturnResult = true;
                    httpHelxx.Method = HttpMethodCode.POST;
                    httpHelxx.AddPostKey("version", "50");
                    httpHelxx.AddPostKey("user_id", Convert.ToString(left_no));
                    httpHelxx.AddPostKey("visit_id", Convert.ToString(visit_id));
                    httpHelxx.AddPostKey("systemid", Convert.ToString(systemId));
                    httpHelxx.AddPostKey("patient_id", Convert.ToString(patient_id));
                    httpHelxx.AddPostKey("kind_code", Convert.ToString(kind_code));
                    httpHelxx.AddPostKey("kindcodes", kindcodes);
                    httpHelxx.AddPostKey("synctype", sync_type);
                    httpHelxx.AddPostKey("names", Convert.ToString(names));
                    httpHelxx.AddPostKey("requesttime", Convert.ToString(date_time));
                    // The timestamp is read on every pass, so a retry sends a newer value than the
                    // first attempt.
                    httpHelxx.AddPostKey("timestamp", BelnoRix.ToObjectString(DateTime.Now));
                    httpHelxx.AddPostKey("v", v);
                    httpHelxx.AddPostKey("union_id", union_id);
                    httpHelxx.AddPostKey("shuntercallback", encodeUnicodeUrl);
                    httpHelxx.AddPostKey("task_code", task_code);
                    // The signature text begins with this tick count plus 10. The fields follow in
                    // a fixed order, each one followed by U+0015 including the last, and the URL
                    // below carries the plain tick count.
                    var _tick = DateTime.Now.Ticks;
                    char _sep = '\u0015';
                    StringBuilder _SignTemp = new StringBuilder();
                    _SignTemp.Append(_tick + 10).Append(_sep)
                        .Append(left_no).Append(_sep)
                        .Append(visit_id).Append(_sep)
                        .Append(systemId).Append(_sep)
                        .Append(patient_id).Append(_sep)
                        .Append(kind_code).Append(_sep)
                        .Append(sync_type).Append(_sep)
                        .Append(names).Append(_sep)
                        .Append(date_time).Append(_sep)
                        .Append(v).Append(_sep)
                        .Append(union_id).Append(_sep)
                        .Append(task_code).Append(_sep)
                        .Append(encodeUnicodeUrl).Append(_sep)
                        .Append(kindcodes).Append(_sep)
                        .Append(BelnoRix.ToObjectString(DateTime.Now)).Append(_sep);
                    // The target is peldetraKFMsgDomain, then the tick count, '$' and the
                    // DES3Encrypt output of the signature text.
                    sign = PeldetraManager.peldetraKFMsgDomain + _tick + "$" + _SignTemp.ToString().DES3Encrypt();
                    resulthere = httpHelxx.HttpPost(sign);
                    // Leave after a success, or after the second attempt whatever its outcome.
                    if (!httpHelxx.Error || _isTryAgain) break;
                    _isTryAgain = true;
                }
                // Error reflects only the last attempt, so a failed first try followed by a good
                // retry counts as success.
                if (httpHelxx.Error)
                {
                    // Logging depends on the session's IsOn flag and happens on both the failure
                    // path and the success path.
                    if (swtModSync != null && swtModSync.IsOn)
                    {
                        ErrorLog.AddLog($"TransferCommon:{sign}||{resulthere}||{httpHelxx.Error}||{httpHelxx.Url}||{temp.ToString()}");
                    }
                    return _Error.ConnectTimeOut;
                }
                else
                {
                    if (swtModSync != null && swtModSync.IsOn)
                    {
                        ErrorLog.AddLog($"TransferCommon:{sign}||{resulthere}||{httpHelxx.Error}||{httpHelxx.Url}||{temp.ToString()}");
                    }
                    // The success result is the NetRetSucc constant followed directly by the raw
                    // response text.
                    return $"{LibArray.RetConstStr("NetRetSucc")}{BelnoRix.ToObjectString(resulthere)}";
                }
            }
            catch (Exception er)
            {
                // Unexpected exceptions are logged and turned into InnerUnknowError, so callers
                // get an error code instead of an exception.
                ErrorLog.AddErrorLog(er, "Dal.DaoBdtgServer.TransferCommon");
                return _Error.InnerUnknowError;
            }
        }

        /// <summary>
        /// 转发访客数据到客服平台
        /// </summary>
        /// <param name="para"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TransferVisitorToCS(object para)
        {
            try
            {
                // para arrives as object and must be a JObject. Anything else returns silently.
                JObject json = para as JObject;
                if (json == null) return;
                // The JSON keys differ from the parameter names: patientId, kindCode, dept_names
                // and visittime feed patient_id, kind_code, names and visit_time.
                string user_id = BelnoRix.ToObjectString(json["user_id"]);
                string source = BelnoRix.ToObjectString(json["source"]);
                string systemId = BelnoRix.ToObjectString(json["systemId"]);
                string patient_id = BelnoRix.ToObjectString(json["patientId"]);
                string visit_id = BelnoRix.ToObjectString(json["visit_id"]);
                string kind_code = BelnoRix.ToObjectString(json["kindCode"]);
                string ids = BelnoRix.ToObjectString(json["ids"]);
                string names = BelnoRix.ToObjectString(json["dept_names"]);
                string visit_time = BelnoRix.ToObjectString(json["visittime"]);
                string v = "";
                // v is optional and stays empty when the key is absent.
                if (json.ContainsKey("v")) v = BelnoRix.ToObjectString(json["v"]);
                // user_id, systemId, patient_id and visit_id are all required. If any is empty the
                // call ends without sending.
                if (BelnoRix.IsEmpty(BelnoRix.ToObjectString(user_id)) || BelnoRix.IsEmpty(BelnoRix.ToObjectString(systemId)) || BelnoRix.IsEmpty(BelnoRix.ToObjectString(patient_id)) || BelnoRix.IsEmpty(BelnoRix.ToObjectString(visit_id))) return;
                // The bool result is discarded, so a failed send leaves no trace unless an
                // exception is logged.
                SendVisitorToCS(user_id, source, systemId, patient_id, visit_id, kind_code, ids, names, visit_time, v);
            }
            catch (Exception er)
            {
                ErrorLog.AddErrorLog(er, "Dal.DaoBdtgServer.TransferVisitorToCS");
            }
        }

        /// <summary>
        /// Returns true only when a post had no HTTP error and its response contains "success".
        /// Otherwise it makes one retry and then returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool SendVisitorToCS(object left_no, object source, object systemId, object patient_id, object visit_id,
            object kind_code, object ids, object names, object visit_time, object v)
        {
            try
            {
                // visit_id is not checked here, but the session lookup below uses it together with
                // left_no.
                if (BelnoRix.IsEmpty(BelnoRix.ToObjectString(left_no)) || BelnoRix.IsEmpty(BelnoRix.ToObjectString(systemId)) || BelnoRix.IsEmpty(BelnoRix.ToObjectString(patient_id))) return false;
                var swtModSync = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.GetSwtInfo(left_no, visit_id);
                if (swtModSync == null) return false;
                bool _isTryAgain = false;
                while (true)
                {
                    var httpHelxx = new wwHttp();
                    httpHelxx.IsReturnResult = true;
                    httpHelxx.Method = HttpMethodCode.POST;
                    httpHelxx.AddPostKey("version", "50");
                    httpHelxx.AddPostKey("user_id", Convert.ToString(left_no));
                    httpHelxx.AddPostKey("visit_id", Convert.ToString(visit_id));
                    httpHelxx.AddPostKey("systemid", Convert.ToString(systemId));
                    httpHelxx.AddPostKey("patient_id", Convert.ToString(patient_id));
                    httpHelxx.AddPostKey("v", Convert.ToString(v));
                    httpHelxx.AddPostKey("ids", BelnoRix.ToObjectString(ids));
                    httpHelxx.AddPostKey("kindcode", Convert.ToString(kind_code));
                    httpHelxx.AddPostKey("dept_names", Convert.ToString(names));
                    httpHelxx.AddPostKey("visittime", Convert.ToString(visit_time));
                    httpHelxx.AddPostKey("timestamp", BelnoRix.ToObjectString(DateTime.Now));
                    var _tick = DateTime.Now.Ticks;
                    char _sep = '\u0015';
                    StringBuilder _SignTemp = new StringBuilder();
                    // The second signature field is a new Guid rather than left_no, so two sends
                    // of identical data still produce different signature texts.
                    _SignTemp.Append(_tick + 10).Append(_sep)
                        .Append(Guid.NewGuid().ToString()).Append(_sep)
                        .Append(visit_id).Append(_sep)
                        .Append(systemId).Append(_sep)
                        .Append(patient_id).Append(_sep)
                        .Append(v).Append(_sep)
                        .Append(BelnoRix.ToObjectString(ids)).Append(_sep)
                        .Append(kind_code).Append(_sep)
                        .Append(names).Append(_sep)
                        .Append(visit_time).Append(_sep)
                        .Append(BelnoRix.ToObjectString(DateTime.Now)).Append(_sep);
                    string sign = PeldetraManager.peldetraKFMsgDomain + _tick + "$" + _SignTemp.ToString().DES3Encrypt();
                    string resulthere = httpHelxx.HttpPost(sign);
                    // A reply without "success" counts as a failure even when HTTP reported no
                    // error. For example, a first reply of "fail" triggers one more post, and a
                    // second such reply returns false.
                    if (!httpHelxx.Error && resulthere.Contains("success")) return true;
                    if (_isTryAgain) return false;
                    _isTryAgain = true;
                }
            }
            catch (Exception er)
            {
                // Exceptions, including any thrown during the session lookup, are logged and
                // reported as false rather than thrown to TransferVisitorToCS.
                ErrorLog.AddErrorLog(er, "Dal.DaoBdtgServer.SendVisitorToCS");
                return false;
            }
        }
        #endregion "接收分诊同步数据"
    }
}
