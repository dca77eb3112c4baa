/*
 * Checks a broadcast command message received from a site and XuNiID pair and hands it to a
 * strategy chosen by its key. The sender is looked up in the pool first, then the message is
 * URL-decoded and parsed as a JSON object whose key, value, value type, flag and parameter fields
 * are read. The value must be a JSON array. Each element carrying an ownermhid triggers the
 * strategy for the lowercased key. The static factory and the static log switches are shared by
 * every call, and each public switch decides whether one class of outcome is written to ErrorLog.
 */
using System;
using System.Web;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Strategy.DealBroadcastCommandStrategy;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 广播指令
    /// </summary>
    public class DealBroadcastCommand
    {
        /// <summary>
        /// One factory instance is shared by all calls, so strategies are looked up through the
        /// same object every time.
        /// </summary>
        private static StrategyFactory _strategyFactory = new StrategyFactory();

        /// <summary>
        /// Gates the whole parsing path; when false the method returns false right after the sender
        /// lookup, without reading the message.
        /// </summary>
        private static bool enableBroadcastCommandFormat = true;

        /// <summary>
        /// 记录广播指令
        /// </summary>
        public static bool IsOpenDealBroadcastCommandMsgLog_Success = false;

        /// <summary>
        /// 数据错误
        /// </summary>
        public static bool IsOpenDealBroadcastCommandMsgLog_Error = false;

        /// <summary>
        /// 异常
        /// </summary>
        public static bool IsOpenDealBroadcastCommandMsgLog_Exception = false;

        /// <summary>
        /// 不支持
        /// </summary>
        public static bool IsOpenDealBroadcastCommandMsgLog_NotSupport = false;

        private static bool _isDealing = false;

        private static object _lockObj = new object();

        /// <summary>
        /// Defaults to false, so no per-element result text is built unless this is switched on.
        /// </summary>
        private static bool enableStrategyResultFormat = false;

        /// <summary>
        /// Only consulted when result formatting is on; both must be true for a result line to
        /// reach ErrorLog.
        /// </summary>
        private static bool enableStrategyResultLog = false;

        /// <summary>
        /// 处理接收到的广播指令数据並反馈给指令接收方
        /// </summary>
        public static bool DealReceiveBroadcastCommandMsg(string SiteID, string XuNiID, string msgContent)
        {
            // Stays false on every early return and in the outer catch; only reaching the end of
            // the parsing path sets it true.
            bool isOK = false;
            try
            {
                // An unknown sender, or a pool item of another type (an invalid cast), ends up in
                // the outer catch, so the method returns false and AddErrorLog always records it.
                ModSwtPoolSyncItem swtItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.GetByXuNiID(SiteID, XuNiID);
                if (swtItem == null)
                {
                    throw new Exception("未知指令来源：站点ID[" + SiteID + "] 虚拟机ID[" + XuNiID + "]");
                }

                if (enableBroadcastCommandFormat)
                {
                    // The decoded copy is parsed and passed to strategies, while the raw
                    // msgContent is kept for every log line.
                    string new_msgContent = msgContent;

                    if (!string.IsNullOrEmpty(new_msgContent))
                    {
                        // Decoding is skipped for null or empty input, so the emptiness check
                        // below sees the raw value in that case.
                        new_msgContent = CheckDataUtil.CommonUrlDecodeFunction(new_msgContent, 1);
                    }

                    if (string.IsNullOrEmpty(new_msgContent))
                    {
                        if (IsOpenDealBroadcastCommandMsgLog_Error)
                        {
                            ErrorLog.AddLog(string.Format("指令数据格式非法:[{0}]->{1}", msgContent, "指令数据: 为空"));
                        }
                        return isOK;
                    }

                    JObject jsonObj_msg = CheckDataUtil.Check_JObject(new_msgContent);

                    // An object with no properties, such as "{}", is rejected the same way as text
                    // that could not be parsed.
                    if (jsonObj_msg == null || jsonObj_msg.Count == 0)
                    {
                        if (IsOpenDealBroadcastCommandMsgLog_Error)
                        {
                            ErrorLog.AddLog(string.Format("指令数据格式非法:[{0}]->{1}", msgContent, "指令数据: 未定义指令数据主内容体"));
                        }
                        return isOK;
                    }

                    // Fields default to empty strings, so a missing property fails the key and
                    // value checks below rather than throwing.
                    string strKey = string.Empty;
                    string strValue = string.Empty;
                    string strValueType = string.Empty;
                    string strFlag = string.Empty;
                    JObject broadcastCommandParameter_msg = null;

                    if (jsonObj_msg.Property(ModelField.BroadcastCommandKey_Field) != null)
                    {
                        // Lowercasing makes the strategy lookup case-insensitive on the sender's
                        // side, e.g. "Refresh" is looked up as "refresh".
                        strKey = CheckDataUtil.Check_String(jsonObj_msg[ModelField.BroadcastCommandKey_Field]).ToLower();
                    }

                    if (jsonObj_msg.Property(ModelField.BroadcastCommandValue_Field) != null)
                    {
                        strValue = CheckDataUtil.Check_String(jsonObj_msg[ModelField.BroadcastCommandValue_Field]);
                    }
                    if (jsonObj_msg.Property(ModelField.BroadcastCommandValueType_Field) != null)
                    {
                        // Unlike key, value and flag, the value type is URL-decoded a second time
                        // after extraction.
                        strValueType = CheckDataUtil.CommonUrlDecodeFunction(CheckDataUtil.Check_String(jsonObj_msg[ModelField.BroadcastCommandValueType_Field]), 1);
                    }
                    if (jsonObj_msg.Property(ModelField.BroadcastCommandFlag_Field) != null)
                    {
                        strFlag = CheckDataUtil.Check_String(jsonObj_msg[ModelField.BroadcastCommandFlag_Field]);
                    }
                    if (jsonObj_msg.Property(ModelField.BroadcastCommandParameter_Field) != null)
                    {
                        // The parameter field is read as a string and parsed again into its own
                        // JSON object.
                        broadcastCommandParameter_msg = CheckDataUtil.Check_JObject(CheckDataUtil.Check_String(jsonObj_msg[ModelField.BroadcastCommandParameter_Field]));
                    }

                    if (string.IsNullOrEmpty(strKey))
                    {
                        if (IsOpenDealBroadcastCommandMsgLog_Error)
                        {
                            ErrorLog.AddLog(string.Format("指令数据格式非法:[{0}]->{1}", msgContent, "指令数据->KEY: 为空"));
                        }
                        return isOK;
                    }

                    if (string.IsNullOrEmpty(strValue))
                    {
                        if (IsOpenDealBroadcastCommandMsgLog_Error)
                        {
                            ErrorLog.AddLog(string.Format("指令数据格式非法:[{0}]->{1}", msgContent, "指令数据->VALUE: 为空"));
                        }
                        return isOK;
                    }

                    // The value holds a JSON array serialized as a string, e.g.
                    // "[{\"ownermhid\":\"x\"}]".
                    JArray value_msg = CheckDataUtil.Check_JArray(strValue);

                    if (value_msg == null || value_msg.Count == 0)
                    {
                        if (IsOpenDealBroadcastCommandMsgLog_Error)
                        {
                            ErrorLog.AddLog(string.Format("指令数据格式非法:[{0}]->{1}", msgContent, "指令数据->VALUE: 未定义内容或格式非法"));
                        }
                        return isOK;
                    }

                    if (value_msg != null && value_msg.Count > 0)
                    {
                        // The user ID is URL-encoded before lowercasing, so "A B" becomes "a+b".
                        string strDestMHID = HttpUtility.UrlEncode(CheckDataUtil.Check_String(swtItem.UserID)).ToLower();
                        string strDestJWD = CheckDataUtil.Check_String(swtItem.Lng).ToLower();

                        foreach (JObject item in value_msg)
                        {
                            if (item != null && item.Count > 0)
                            {
                                string ownerMHID = string.Empty;
                                string ownerMHIDLower = string.Empty;
                                string ownerJWD = string.Empty;
                                // The per-element try means one failing element is logged and the
                                // loop moves on, leaving the overall result true.
                                try
                                {
                                    bool ownerMHIDPair = item.Property("ownermhid") != null;
                                    if (ownerMHIDPair)
                                    {
                                        // ownermhid is URL-decoded before use; the lowercased copy
                                        // is derived from the decoded text.
                                        ownerMHID = CheckDataUtil.CommonUrlDecodeFunction(CheckDataUtil.Check_String(item["ownermhid"]), 1);
                                        ownerMHIDLower = ownerMHID.ToLower();
                                    }
                                    bool ownerJWDPair = item.Property("ownerjwd") != null;
                                    if (ownerJWDPair)
                                    {
                                        ownerJWD = CheckDataUtil.CommonUrlDecodeFunction(CheckDataUtil.Check_String(item["ownerjwd"]), 1);
                                    }

                                    // Elements with a missing ownermhid, or one that decodes to
                                    // empty, are skipped and logged only under the error switch.
                                    if (string.IsNullOrEmpty(ownerMHID))
                                    {
                                        if (IsOpenDealBroadcastCommandMsgLog_Error)
                                        {
                                            ErrorLog.AddLog(string.Format("{0} OriginalMsg:{1} ->ownerMHID:{2} ownerJWD:{3}"
                                                , "指令数据格式处理"
                                                , msgContent
                                                , ownerMHID
                                                , ownerJWD
                                                ));
                                        }
                                        continue;
                                    }

                                    string strResultData = string.Empty;
                                    string strResultMsg = string.Empty;
                                    bool isExecuted = false;
                                    // If the lookup throws or returns null, the per-element catch
                                    // handles it, because calling Execute on null raises an
                                    // exception.
                                    IDealBroadcastCommandStrategy strategy = _strategyFactory.GetStrategy(strKey);
                                    // Execute receives the whole value string and the decoded
                                    // message, not the current element. A three-element array with
                                    // ownermhid on each therefore makes three calls with identical
                                    // arguments.
                                    strategy.Execute(swtItem, strValue, strValueType, strFlag, new_msgContent);

                                    if (enableStrategyResultFormat)
                                    {
                                        string strResult = string.Format("KEY:{0} ownerMHID:{1} ownerJWD:{2} 处理结果:{3} 数据:{4} 信息:{5}", strKey, ownerMHID, ownerJWD, isExecuted, strResultData, strResultMsg);
                                        if (enableStrategyResultLog)
                                        {
                                            ErrorLog.AddLog(string.Format("广播指令处理结果:{0}", strResult));
                                        }
                                    }
                                }
                                catch (Exception error)
                                {
                                    if (IsOpenDealBroadcastCommandMsgLog_Exception)
                                    {
                                        ErrorLog.AddLog(string.Format("广播指令数据转换或处理出错 OriginalMsg:{0} ->{1}  ownerMHID:{2} ownerJWD:{3}", msgContent, error.Message, ownerMHID, ownerJWD));
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    return isOK;
                }

                // Reached even when every element was skipped or failed inside its own try, so
                // true means the message passed the structural checks.
                isOK = true;
                if (IsOpenDealBroadcastCommandMsgLog_Success)
                {
                    ErrorLog.AddLog(string.Format("指令数据处理返回值:[{0}]->{1}", msgContent, isOK));
                }
            }
            catch (Exception err)
            {
                if (IsOpenDealBroadcastCommandMsgLog_Exception)
                {
                    ErrorLog.AddLog(string.Format("广播指令数据检查处理出错:[{0}]->{1}", msgContent, err.Message));
                }
                // Unlike the switch-controlled line above, the full exception is always recorded
                // under the "指令处理" label.
                ErrorLog.AddErrorLog(err, "指令处理");
            }
            return isOK;
        }
    }
}
