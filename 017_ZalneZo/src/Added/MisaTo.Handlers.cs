using System;
using System.Threading;
using Chromium.Remote.Event;

namespace ZalneZo
{
    // Handlers that MisaTo.2 binds and that are in no piece, written from their workers and their siblings: SetData_JL
    // (its worker AsyncSetData_JL stands in MisaTo.22) takes the page's argument as SetJLHuaShuSwitch does.
    partial class MisaTo
    {
        private void SetData_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicData.Instance.APPName.Contains("juliangPowerOff"))
            {
                return;
            }
            String strDatas = "";
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                strDatas = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(AsyncSetData_JL, strDatas);
        }
    }
}

namespace ZalneZo
{
    // The MD5 that GetAuthData (MisaTo.9) hashes the account's id with (CommHelper.MD5Encrypt, not in the first commit):
    // lower-case hex of the UTF-8 bytes.
    partial class MisaTo
    {
        private static string MD5Hex(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var sb = new System.Text.StringBuilder();
                foreach (byte b in md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text ?? ""))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}

namespace ZalneZo
{
    // JL private/public categories and their scripts: MisaTo.2 binds SetPrivatePublicCategoriesSpeechJLData and
    // DelPrivatePublicCategoriesSpeechJLData, and MisaTo.21's SetPrivatePublicCategoriesJLData queues
    // AsyncSetPrivatePublicCategoriesJLData; none stands in any piece. Written in the shape of MisaTo.21's JL siblings:
    // the same argument checks, a form post of method/platID/info to the JL server (key "saat"), errors shown in the
    // page's dialog; the method names are the handlers' names with the LR_ prefix that MisaTo.21 uses.
    partial class MisaTo
    {
        private void SetPrivatePublicCategoriesSpeechJLData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            QueueJL(e, AsyncSetPrivatePublicCategoriesSpeechJLData);
        }

        private void DelPrivatePublicCategoriesSpeechJLData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            QueueJL(e, AsyncDelPrivatePublicCategoriesSpeechJLData);
        }

        private void QueueJL(CfrV8HandlerExecuteEventArgs e, WaitCallback worker)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
            string data = e.Arguments[0].ToString();
            if (!PublicData.Instance.APPName.Contains("吉林") && string.IsNullOrWhiteSpace(data)) return;
            ThreadPool.QueueUserWorkItem(worker, data);
        }

        private void AsyncSetPrivatePublicCategoriesJLData(object param)
        {
            PostJL("LR_SetPrivatePublicCategories", param, OperationType.XIUGAI);
        }

        private void AsyncSetPrivatePublicCategoriesSpeechJLData(object param)
        {
            PostJL("LR_SetPrivatePublicCategoriesSpeech", param, OperationType.XIUGAI);
        }

        private void AsyncDelPrivatePublicCategoriesSpeechJLData(object param)
        {
            PostJL("LR_DelPrivatePublicCategoriesSpeech", param, OperationType.SHANCHU);
        }

        // Posts the page's argument as "info"; the reply's "result" is logged. A failed request or a reply that is no
        // JSON object shows the error dialog.
        private void PostJL(string method, object param, OperationType type)
        {
            try
            {
                var w = new HistoryRecord.Common.Http.wwHttp();
                w.AddPostKey("method", method);
                w.AddPostKey("platID", "JL");
                w.AddPostKey("info", param.ToString());
                string reply = w.GetUrl(SystemPara.GetApiUrl("", "saat"));
                if (w.Error) throw new Exception(w.ErrorMsg);
                MyDebug.debug(method + ":" + Convert.ToString(Newtonsoft.Json.Linq.JObject.Parse(reply)["result"]));
                AddOperationLog(type, OperationContent.FENZHIHUASHU, param.ToString());
            }
            catch (Exception ex)
            {
                ((frmMain)pForm).ExecuteJavascript("alertDialog(" + Newtonsoft.Json.JsonConvert.SerializeObject("Error(logo:1)." + ex.Message + "!") + ", \"提示!\")");
            }
        }
    }
}

namespace ZalneZo
{
    // AsyncGetKSPublic, the worker of MisaTo.5's GetKSPublic, stands in no piece. Written as the read that pairs with
    // MisaTo.14's AsyncSaveKSPublicpara: the same server (KS_URL) and query (from, ua, sn), fetched with a GET; the
    // reply goes to the page as the save's does (updataMessage), a failure as xiuGaiMessage.
    partial class MisaTo
    {
        private void AsyncGetKSPublic(object param)
        {
            Newtonsoft.Json.Linq.JObject obj2 = new Newtonsoft.Json.Linq.JObject();
            try
            {
                string url = (System.Configuration.ConfigurationManager.AppSettings["KS_URL"] ?? "http://api.example/") + string.Concat(new string[] { "GetKSPublicpara?from=", System.Windows.Forms.Application.StartupPath, "&ua=", PublicData.Instance.APPName, "&sn=", PublicData.Instance.sn });
                string str = HttpUtil.SendHttpGet(url);
                if (str.Length != 0)
                {
                    obj2 = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str);
                }
                ((frmMain)this.pForm).ExecuteJavascript("updataMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject((obj2 == null) ? null : obj2.ToString()) + ", \"xhs\")");
            }
            catch (Exception exception)
            {
                MyDebug.debug("AsyncGetKSPublic", exception);
                ((frmMain)this.pForm).ExecuteJavascript("xiuGaiMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("获取不到快手参数") + ", \"xhs\")");
            }
        }
    }
}

namespace ZalneZo
{
    // Four more handlers that MisaTo.2 binds and that stand in no piece (no worker of theirs either), written from their
    // siblings:
    // - DelCategoriesData_WXPublic / DelCategoriesSpeech_WXPublic: the deletes that pair with MisaTo.10's
    //   SetCategoriesData_WXPublic, in its shape (the same edition check, token/test/version/time posted to the
    //   official-account host "url1", the ids encoded as MisaTo.19, a failure logged and told to the page); the command
    //   names are the handlers' (command_delCategoriesData, command_delCategoriesSpeech).
    // - GetXHSPublic / GetXHSPublicNew: the reads that pair with MisaTo.11's SaveXHSPublicpara(New): the same server
    //   (XHS_URL), account fields and page answer, fetched with a GET; the paths are the handlers' names.
    partial class MisaTo
    {
        private void DelCategoriesData_WXPublic(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            QueueWXPublicDelete(e, "command_delCategoriesData");
        }

        private void DelCategoriesSpeech_WXPublic(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            QueueWXPublicDelete(e, "command_delCategoriesSpeech");
        }

        private void QueueWXPublicDelete(CfrV8HandlerExecuteEventArgs e, string command)
        {
            if (PublicData.Instance.APPName != "知会宝")
            {
                return;
            }
            string ids = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                ids = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(state => AsyncDelCategories_WXPublic(command, (string)state), ids);
        }

        private void AsyncDelCategories_WXPublic(string command, string ids)
        {
            try
            {
                var httpHandler = new HistoryRecord.Common.Http.wwHttp();
                httpHandler.AddPostKey("token", SystemPara.GetToken());
                httpHandler.AddPostKey("test", Robot.Encrypt(ids));
                httpHandler.AddPostKey("m_strApplicationVersionTime", PublicData.Instance.MainAppVersion);
                httpHandler.AddPostKey("time", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string json = httpHandler.GetUrl(SystemPara.BaiduOrSouGou("https://xiaoyou.baidu.com/m/api/Article/" + command, "url1"));
                if (httpHandler.Error) throw new Exception(httpHandler.ErrorMsg);
                MyDebug.debug(command + ":" + Robot.Decrypt(json));
                OperationLog.AddOperationLog(OperationType.SHANCHU, OperationContent.FENZHIHUASHU, ids);
            }
            catch (Exception err)
            {
                MyDebug.debug(command + " 错误：" + err.ToString());
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Format("sys.sys_SaveSuccessPlaySound('{0}','{1}')", "#REDUplE4BkCI19PgYMm", "algorithm_0"));
            }
        }

        private void GetXHSPublic(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(state => AsyncGetXHSPublic("GetXHSPublic"), "");
        }

        private void GetXHSPublicNew(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(state => AsyncGetXHSPublic("GetXHSPublicNew"), "");
        }

        private void AsyncGetXHSPublic(string path)
        {
            Newtonsoft.Json.Linq.JObject obj4 = new Newtonsoft.Json.Linq.JObject();
            try
            {
                string url = SystemPara.XHS_URL + string.Concat(new string[] { path, "?userid=", SystemPara.GetUserId(), "&token=", SystemPara.GetToken(), "&sn=", PublicData.Instance.sn });
                string reply = HttpUtil.SendHttpGet(url);
                if (reply.TrimStart().StartsWith("{"))
                {
                    obj4 = Newtonsoft.Json.Linq.JObject.Parse(reply);
                }
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(string.Concat(GetString(24644), obj4.ToString(), GetString(1700)));
            }
            catch (Exception exception)
            {
                MyDebug.debug(GetString(20920), exception);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(string.Concat(GetString(1660), GetString(18976), GetString(1700)));
            }
        }
    }
}
