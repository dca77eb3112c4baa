using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Chromium.Remote.Event;
using ObviNo.Codes.Common;
using ObviNo.Codes.Model;
using ObviNo.Codes.Pool;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;

using static DorreBex.Code.BelnoRix;
using BelnoRix = DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Bal
{
    /// <summary>
    /// 历史消息业务层：构造方法与 .4 至 .7 调用、而在本工具中没有的成员（按调用处写，走微信服务端，
    /// 与其它页面对象一样经 ServiceHelper.LrclientAPI）
    /// </summary>
    internal partial class HistoryBLL : JSObject
    {
        private frmMain pForm;

        /// <summary>
        /// 构造方法：页面函数以方法名注册；带字符串参数的方法在后台线程执行
        /// </summary>
        internal HistoryBLL(frmMain parentForm)
        {
            pForm = parentForm;
            AddFunction("dwcSyncHistory").Execute += (s, e) => RunWithPara(e, dwcSyncHistory);
            AddFunction("SetChatType").Execute += new CfrV8HandlerExecuteEventHandler(SetChatType);
            AddFunction("ExportHistory").Execute += new CfrV8HandlerExecuteEventHandler(ExportHistory);
            AddFunction("SetParaResult").Execute += (s, e) => RunWithPara(e, SetParaResult);
            AddFunction("GetMsgHtml").Execute += (s, e) => RunWithPara(e, GetMsgHtml);
            AddFunction("SaveUserNickName").Execute += (s, e) => RunWithPara(e, SaveUserNickName);
            AddFunction("GetUserNickNameInfo").Execute += (s, e) => RunWithPara(e, GetUserNickNameInfo);
        }

        private static void RunWithPara(CfrV8HandlerExecuteEventArgs e, Action<string> act)
        {
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }
            string para = e.Arguments[0].StringValue;
            Task.Factory.StartNew(() => act(para));
        }

        /// <summary>
        /// 启动服务端历史消息同步；返回空串表示成功，否则为错误信息（没有绑定的公众号时不同步）
        /// </summary>
        private string StartSyncDataServer()
        {
            List<PoolWeChatItem> list = AsApplication.WeChatList.GetList();
            if (list.Count == 0)
            {
                return "没有已绑定的公众号";
            }
            JObject para = new JObject();
            para.Add("appids", string.Join(",", list.Select(x => x.AppId)));
            SetParaResultModel rs = ServiceHelper.LrclientAPI("SyncHistoryMsg", para);
            return rs.code == 0 ? "" : rs.errmsg;
        }

        /// <summary>
        /// 开始粉丝数据同步（服务端按公众号 appid 同步）
        /// </summary>
        private void StartSynsFansData(string appid)
        {
            JObject para = new JObject();
            para.Add("appid", appid);
            SetParaResultModel rs = ServiceHelper.LrclientAPI("SyncFansData", para);
            if (rs.code != 0)
            {
                ErrorLog.AddLog("粉丝数据同步:" + appid + "," + rs.errmsg);
            }
        }

        /// <summary>
        /// 查询历史数据列表（一页：page 从 1 起，limit 为每页条数），count 为总记录数
        /// </summary>
        private JArray GetHistory(string para, out int count)
        {
            JArray result = new JArray();
            count = 0;
            try
            {
                SetParaResultModel rs = ServiceHelper.LrclientAPI("GetHistoryList", para.ToJObject(true));
                if (rs.code != 0)
                {
                    ErrorLog.AddLog("历史查询:" + rs.errmsg);
                    return result;
                }
                JObject data = BelnoRix.ToJObject(rs.data.ToObjectString(), true);
                count = BelnoRix.ToInt(data["count"]);
                result = BelnoRix.ToJArray(data["list"].ToObjectString(), true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "历史查询");
            }
            return result;
        }
    }
}
