using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ZenteTo.Common;

namespace ZenteTo
{
    // Dispatch targets of FrmJavaScriptFun.bgw_DoWork that exist nowhere in the first commit, written from their
    // callers and from the service addresses of PublicData that nothing else uses (WeiboBindInfoURL, WeiboConfigURL,
    // SendMessageURL, WeiboRecvMsgTypeURL), in the form of WeiboDetailInfoConfig: the page's request with this
    // client's LrID, gzip-compressed in the post key "data", the reply decompressed into "data".
    internal partial class FrmJavaScriptAPI
    {
        /// <summary>LRF_Modify_CuCompanyName: binds a Weibo account.</summary>
        internal JObject BindWeibo(List<string> args) { return PostToService("BindWeibo", PublicData.WeiboBindInfoURL, args); }

        /// <summary>SYF_UnbindWeibo: unbinds a Weibo account.</summary>
        internal JObject UnbindWeibo(List<string> args) { return PostToService("UnbindWeibo", PublicData.WeiboBindInfoURL, args); }

        /// <summary>SYF_WorkStat_ReplyStatistics__SY: which message kinds an account receives.</summary>
        internal JObject RecvMsgTypeConfig(List<string> args) { return PostToService("RecvMsgTypeConfig", PublicData.WeiboRecvMsgTypeURL, args); }

        /// <summary>LRF_CuCompanyListNew (and Export.MsgContent): the messages of one Weibo (kind, order, timestamp, page, pagesize).</summary>
        internal JObject GetMsgList(List<string> args) { return PostToService("GetMsgList", PublicData.SendMessageURL, args); }

        /// <summary>0891798b…: the next page of GetMsgList.</summary>
        internal JObject GetMsgListMore(List<string> args) { return PostToService("GetMsgListMore", PublicData.SendMessageURL, args); }

        /// <summary>SYF_PostWeiboMsg: sends a message or comment.</summary>
        internal JObject SendMsg(List<string> args) { return PostToService("SendMsg", PublicData.SendMessageURL, args); }

        /// <summary>SYF_DelMsg: deletes a comment.</summary>
        internal JObject SendDeleteComment(List<string> args) { return PostToService("SendDeleteComment", PublicData.SendMessageURL, args); }

        /// <summary>LRF_GetWeiboList: the bound accounts that the domain job loaded (PublicData.ConfigWeibo).</summary>
        internal JObject GetWeiboList()
        {
            JObject ret = new JObject();
            ret["result"] = "GetWeiboList";
            ret["data"] = new JArray(PublicData.ConfigWeibo).ToString(Newtonsoft.Json.Formatting.None);
            return ret;
        }

        /// <summary>updateKfState: hands the operator's online state on to the main client.</summary>
        internal void UpdateOfflineFlag(List<string> args)
        {
            AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "updateKfState", args.Count > 1 ? args[1] : "", "updateKfState");
        }

        private JObject PostToService(string method, string url, List<string> args)
        {
            JObject ret = new JObject();
            ret["result"] = method;
            try
            {
                if (!PublicData.Initcomplete)
                {
                    JObject jsonObj1 = new JObject();
                    jsonObj1["status"] = "error";
                    jsonObj1["msg"] = "尚未完成初始化";
                    ret["data"] = jsonObj1.ToString().Replace("\\", "");
                    return ret;
                }
                JObject jsonObj = JObject.Parse(args[1]);
                jsonObj["lrClient"] = (string)PublicData.LrID;
                http.PostMode = 0;
                http.KeepAlive = false;
                http.Timeout = 90;
                http.AddPostKey("data", GzipHelper.GZipCompressString(jsonObj.ToString()));
                string result = GzipHelper.GZipDecompressString(http.GetUrl(url));
                if (!string.IsNullOrEmpty(result))
                {
                    ret["data"] = result;
                }
                else
                {
                    JObject jsonObj1 = new JObject();
                    jsonObj1["status"] = "error";
                    jsonObj1["msg"] = "网络故障";
                    ret["data"] = jsonObj1.ToString().Replace("\\", "");
                }
            }
            catch (Exception ex)
            {
                JObject jsonObj = new JObject();
                jsonObj["status"] = "error";
                jsonObj["msg"] = "参数错误";
                ret["data"] = jsonObj.ToString().Replace("\\", "");
                Loger.ErrLog("接口[" + method + "]调用错误", ex.Message);
            }
            return ret;
        }
    }
}
