/*
 * Lets page script mark a visitor as malicious or lift that mark, through two functions, SetBlock
 * and DelSetBlock, exposed on a JSObject. Each handler checks for a string argument and queues the
 * real work on the thread pool, so the call returns to the page at once. The worker parses the
 * JSON and loads the visitor row from the history database by cid. It then calls
 * SwtSecurityProtectionBLL to add or remove the block, and on success writes the block flag back
 * and records an operation log. The outcome goes back to the page through a JavaScript callback,
 * whether the work succeeded or failed.
 */
using Chromium.Remote.Event;
using Dapper;
using HistoryRecord.Common;
using HistoryRecord.Model.SecurityProtection;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Services.ServicesInterfaces;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;

namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    /// <summary>
    /// Holds the form used to post results back to the page and the data layer used for lookups and
    /// updates; both are shared by the two worker methods.
    /// </summary>
    public class SetBlockBLL : JSObject
    {
       
        private string jsonData = string.Empty;
        private HistoryFrm parentForm;
        private readonly IDal iDal;
        /// <summary>
        /// The strings passed to AddFunction are the names page script calls; each is bound to the
        /// V8 handler of the same name.
        /// </summary>
        internal SetBlockBLL(HistoryFrm parentForm,IDal iDal)
        {
            this.iDal = iDal;
            this.parentForm = parentForm; 
            // 设为恶意访客。
            base.AddFunction("SetBlock").Execute += new CfrV8HandlerExecuteEventHandler(this.SetBlock);
            // 取消设为恶意访客
            base.AddFunction("DelSetBlock").Execute += new CfrV8HandlerExecuteEventHandler(this.DelSetBlock);
        }

        private void SetBlock(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // When no argument is given or its StringValue is null, the call is dropped and no
            // callback is posted, so the page gets no reply.
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
            {
                return;
            }
            string jsonStr = e.Arguments[0].StringValue.ToString();
            // The JSON text travels as the work item state; Set runs on a pool thread, so its
            // blocking .Result and .Wait calls do not hold up the V8 handler.
            ThreadPool.QueueUserWorkItem(Set, jsonStr);
        }
        private void DelSetBlock(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
            {
                return;
            }
            string jsonStr = e.Arguments[0].StringValue.ToString();
            // Resolves to the DelSetBlock overload that takes an object, since that is the one
            // matching the WaitCallback signature.
            ThreadPool.QueueUserWorkItem(DelSetBlock, jsonStr);
        }
        private void Set(object o)
        {
            JObject obj = new JObject();
            bool success = false;
            string errMsg = "";
            try
            {
                JObject jObj = JObject.Parse(o.ToString());

                // optType falls back to 1 (permanent) when absent; any other value takes the
                // period branch below.
                int optType = (int)(jObj["optType"] ?? 1);

                string beginTime = (jObj["beginTime"])?.ToString();
                string expirationTime = (jObj["expirationTime"])?.ToString();
                string cid = jObj["cid"]?.ToString();
                string sid = jObj["sid"]?.ToString();
                string blockReason = jObj["blockReason"]?.ToString();
                string sql = "SELECT * FROM V_visitors WHERE cid = @cid;";
                DynamicParameters parameters = new DynamicParameters();
                parameters.Add("cid", cid);
                V_visitors v_visitors = iDal.GetSingle<V_visitors>(Common.CommonEnum.SWTDBType.历史记录, sql, parameters).Result;

                if (v_visitors != null)
                {
                    // The constructor reports through result whether the visitor could be made
                    // into a block entry; when Item1 is false nothing is written and success stays
                    // false.
                    MaliciousVisitor maliciousVisitor = new MaliciousVisitor(v_visitors, out Tuple<bool, string> result);

                    if (result.Item1)
                    {
                        if (optType == 1)
                        {
                            // 永久
                            maliciousVisitor.BeginTime = DateTime.Now;
                            maliciousVisitor.ExpirationTime = DateTime.MaxValue;
                        }
                        else
                        {
                            //  时段
                            // 开始时间
                            if (DateTime.TryParse(beginTime, out DateTime begin))
                            {
                                // Example: optType 2 with an unparsable beginTime and no
                                // expirationTime gives BeginTime = now and ExpirationTime =
                                // DateTime.MaxValue, the same span as the permanent branch.
                                maliciousVisitor.BeginTime = begin;
                            }
                            else
                            {
                                maliciousVisitor.BeginTime = DateTime.Now;
                            }
                            // 截止时间
                            if (DateTime.TryParse(expirationTime, out DateTime expiration))
                            {
                                maliciousVisitor.ExpirationTime = expiration;
                            }
                            else
                            {
                                maliciousVisitor.ExpirationTime = DateTime.MaxValue;
                            }
                        }
                        maliciousVisitor.BlockReason = blockReason;
                        var ret = SwtSecurityProtectionBLL.Set(maliciousVisitor);
                        success = ret.Item1;
                        errMsg = ret.Item2;
                        if (success)
                        {
                            // The flag is written to the visitor row only after the security store
                            // accepted the block, so a failed Set leaves the row unchanged.
                            v_visitors.extendfield45 = 1; // 设为黑名单
                            var updated = iDal.UpdateVisitorBlock(v_visitors.id, v_visitors.extendfield45).Result;

                            string opterInfo = string.Format("设恶意访客：站点{0},访客{1},原因{2}。",v_visitors.sid,v_visitors.cid, maliciousVisitor.BlockReason);
                            OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add, OnLineOptLog.PubOperationContent.SetMaliciousVisitor, opterInfo, opterInfo).Wait(); ;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a JSON parse failure, ends here; the callback below
                // still runs, with success false and this message.
                errMsg = ex.Message;
                Logger.debug("SetBlockBLL中Set方法异常" + ex);
            }
            // If no visitor matches the cid, the page receives success false with an empty errMsg.
            obj.Add("success", success);
            obj.Add("errMsg", errMsg);
            // The reply is posted into the frame named activeFrame as a compact JSON literal
            // passed to SetBlockBackCall.
            this.parentForm.Chromium.Browser.GetFrame("activeFrame").ExecuteJavaScript("LRWS.UC.Simple.HistoryRecordForm.SetBlockBackCall(" + obj.ToString(Newtonsoft.Json.Formatting.None) + ");");
        }
        private void DelSetBlock(object o)
        {
            JObject obj = new JObject();

            bool success = false;
            string errMsg = "";
            try
            {
                JObject jObj = JObject.Parse(o.ToString());

                string cid = jObj["cid"]?.ToString();

                string sid = jObj["sid"]?.ToString();
                string siteName = jObj["siteName"]?.ToString();
                string sql = "SELECT * FROM V_visitors WHERE cid = @cid;";
                DynamicParameters parameters = new DynamicParameters();
                parameters.Add("cid", cid);
                V_visitors v_visitors = iDal.GetSingle<V_visitors>(Common.CommonEnum.SWTDBType.历史记录, sql, parameters).Result;

                if (v_visitors != null)
                {
                    // Unlike Set, the constructor's result is not checked here; the removal by cid
                    // goes ahead either way.
                    MaliciousVisitor maliciousVisitor = new MaliciousVisitor(v_visitors, out Tuple<bool, string> result);
                    Tuple<bool, string> ret = SwtSecurityProtectionBLL.DeleteByCID(maliciousVisitor);
                    success = ret.Item1;
                    errMsg = ret.Item2;
                    if (success)
                    {
                        // Clearing extendfield45 to 0 reverses the 1 written when the visitor was
                        // blocked.
                        v_visitors.extendfield45 = 0;
                        var updated = iDal.UpdateVisitorBlock(v_visitors.id, v_visitors.extendfield45).Result;
                        string opterInfo = string.Format("取消设恶意访客：站点{0},访客{1}。", siteName, sid);

                        OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add, OnLineOptLog.PubOperationContent.SetMaliciousVisitor, opterInfo, opterInfo).Wait(); 
                    }
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                Logger.debug("SetBlockBLL中DelSetBlock方法异常" + e);
            }
            obj.Add("success", success);
            obj.Add("errMsg", errMsg);
            // The unblock reply goes through Chromium.ExecuteJavascript rather than a named frame,
            // to DelSetBlockBackCall.
            this.parentForm.Chromium.ExecuteJavascript("LRWS.UC.Simple.HistoryRecordForm.DelSetBlockBackCall(" + obj.ToString(Newtonsoft.Json.Formatting.None) + ");");
        }
    }
}
