/*
 * Handles calls from page script: each public method reads its payload from args[1] (GetAllConfig
 * instead forwards args whole, plus the user id, to FrmJSAPI_Sys), and then does one of three
 * things. It returns a JSON string {method, data} naming the page callback to run, sends a
 * ProcessMessage to another process, or only updates static state. Configuration values come from
 * the static LRPara fields, and GetAllConfig also writes LRPara.Purview_new19 and GetLng writes
 * SystemPara.PageLng. In every returned envelope, data is itself a serialized JSON string, so the
 * page must parse it a second time. Most handlers catch their own exceptions and log them through
 * MyDeBug.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

using C1.C1Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvoNo
{
    class FrmJavaScriptAPI_Pub
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAllConfig(List<string> args)
        {
            // The site data is kept only when the reply parses and its success flag is true; in
            // that case the text comes from the reply's error field. Empty, unparsable or
            // unsuccessful replies leave siteDZData as "".
            string text = PeldetraManager.Para_GetSiteDZData("{\"acttype\":\"checkauthdata\", \"datatype\":\"UseCustomizeRobotMsgCheck\"}");
            string siteDZData = "";
            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    JObject jObject = JObject.Parse(text);
                    if (jObject != null
                        && jObject.Property("success") != null)
                    {
                        if (CheckData.Check_Bool(jObject["success"]))
                        {
                            siteDZData = jObject["error"].ToString();
                        }
                    }
                }
                catch
                {
                }
            }
            JObject result = new JObject();

            JObject back = new JObject();
            back.Add("success", "true");
            back.Add("errormsg", "");

            FrmJSAPI_Sys sys = new FrmJSAPI_Sys();
            string code = "";

            long IsHH = 0L;
            try
            {
                // IsHH is the bitwise AND of the site purview and the Customer_HH mask, so it is
                // nonzero only when they share a set bit, for example 6 & 4 = 4. If either
                // conversion throws, IsHH stays 0 and SysGetOperstor is skipped because it sits in
                // the same try block.
                long lngSitePV = Convert.ToInt64(LRPara.SITEPV);
                long lngSitePV_Customer_HH = Convert.ToInt64(SitePurview.Customer_HH);
                IsHH = lngSitePV & lngSitePV_Customer_HH;

                sys.SysGetOperstor(args);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SyvoNo-GetAllConfig:" + ex.ToString());
            }
            try
            {
                // The permission call takes the current user id at index 1, following the same
                // args layout as the page calls.
                List<string> args2 = new List<string>();
                args2.Add("");
                args2.Add(LRPara.USERID);
                code = sys.SysGetPermission(args2);
                // When SysGetPermission returns non-null, the loop exits on its first pass. When
                // it returns null, the loop runs passes 0 through 10 and sleeps one second each
                // time, about eleven seconds in total.
                for (int i = 0; i <= 10; i++)
                {
                    if (code != null)
                    {
                        break;
                    }

                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                back.Add("quanxian", "0");
                MyDeBug.debug("SyvoNo-GetAllConfig-quanxian:" + ex.ToString());
            }

            string ver = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            back.Add("ishh", IsHH);
            back.Add("lng", LRPara.LNG);
            back.Add("lrid", LRPara.SITEID);
            back.Add("serkind", LRPara.SWT_SERVER_HOST);
            back.Add("webshowhost", LRPara.SWT_WEBSHOWHOST);
            back.Add("isadmin", LRPara.ISADMIN);
            back.Add("ver", ver);
            back.Add("ismoresite", LRPara.ISMORESITE);
            back.Add("sitedatadz", siteDZData);
            back.Add("pagetype", LRPara.PAGETYPE);

            back.Add("userid", LRPara.USERID);

            back.Add("mainappversion", LRPara.MainAppVersion);
            MyDeBug.debug("MainAppVersion-GetLng:" + LRPara.MainAppVersion);

            // UserPurview_new is a string of '0'/'1' flags read by position. When it is too short
            // to hold a flag, the code falls back to testing a bit in the numeric UserPurview.
            char[] temp = LRPara.UserPurview_new.ToCharArray();
            bool isqx = false;
            // A string of 37 characters has no index 37, so it uses the numeric mask. A
            // 40-character string with '1' at index 37 gives isqx true, and any other character
            // there gives false.
            if (temp.Length < 38)
            {
                if ((LRPara.UserPurview & 2147483648L) > 0)
                {
                    isqx = true;
                }
            }
            else
            {
                var temp2 = temp[37];
                if (temp2 == '1')
                {
                    isqx = true;
                }
                else
                {
                    isqx = false;
                }
            }

            // Purview_new19 is set the same way from index 38 or the numeric mask. It is written
            // back into shared LRPara state, so other readers see the updated value as well as
            // this reply.
            if (temp.Length < 39)
            {
                if ((LRPara.UserPurview & 262144L) > 0)
                {
                    LRPara.Purview_new19 = 1;
                }
                else
                {
                    LRPara.Purview_new19 = 0;
                }
            }
            else
            {
                var temp2 = temp[38];
                if (temp2 == '1')
                {
                    LRPara.Purview_new19 = 1;
                }
                else
                {
                    LRPara.Purview_new19 = 0;
                }
            }

            back.Add("userpurview", isqx);
            back.Add("quanxian", LRPara.Purview_new19);

            // The page receives {"method":"GetAllConfigCallBack","data":"{...}"}, where data holds
            // the whole back object as an escaped string.
            result.Add("method", "GetAllConfigCallBack");
            result.Add("data", JsonConvert.SerializeObject(back));
            return JsonConvert.SerializeObject(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetLng(List<string> args)
        {
            try
            {
                // args[0] is ignored. If there is no args[1], the exception is logged and PageLng
                // keeps its previous value.
                SystemPara.PageLng = args[1].ToString();
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SyvoNo-GetLng:" + ex.ToString());
            }
        }

        /// <summary>
        /// Requests a new sn from another process without waiting for it. The answer is expected to
        /// come back asynchronously through the named callback GetNewSnCallBack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetNewSn()
        {
            try
            {
                JObject jitem = new JObject();
                jitem.Add("action", "getsn".ToString());
                JObject jdata = new JObject();
                jdata.Add("siteid", LRPara.SITEID);
                jdata.Add("userid", LRPara.USERID);
                // The site and user ids travel as a compact JSON string inside text, so the whole
                // message is JSON nested within JSON.
                jitem.Add("text", jdata.ToString(Formatting.None));

                ProcessMessage pm = new ProcessMessage();
                // The sender is identified by this process's main window handle written as a
                // decimal string.
                pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(jitem);
                pm.callbackfunction = "GetNewSnCallBack";

                SendProcessMessage.Send(pm);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SyvoNo-GetNewSn:" + ex.ToString());
            }
        }

        /// <summary>
        /// Returns the bitwise AND of the two masks as isqx, so a nonzero value means at least one
        /// bit is shared. For example, sqr 6 and cqr 4 give isqx 4, while sqr 2 and cqr 4 give 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetPurview(long sqr, long cqr)
        {
            JObject result = new JObject();
            JObject result2 = new JObject();
            try
            {
                long iszj = sqr & cqr;

                result2.Add("isqx", iszj);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("GetPurview:" + ex.ToString());
            }

            result.Add("method", "GetPurviewCallBack".ToString());
            result.Add("data", JsonConvert.SerializeObject(result2).ToString());
            string strResult = JsonConvert.SerializeObject(result);

            return strResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaySound(List<string> args)
        {
            try
            {
                string path = string.Empty;
                // args[1] must be JSON with a string "scuess" and a URL-encoded "path". A missing
                // key throws, and the exception is logged without playing anything.
                JObject jobj = JObject.Parse(args[1]);
                // Only the exact text "true" makes the decoded path relative to LRPara.LRPATH,
                // joined with a backslash. For example, "a%20b.wav" becomes LRPATH\a b.wav. Any
                // other value uses the decoded path as given.
                if (jobj["scuess"].ToString() == "true")
                    path = LRPara.LRPATH + "\\" + System.Web.HttpUtility.UrlDecode(jobj["path"].ToString());
                else
                    path = System.Web.HttpUtility.UrlDecode(jobj["path"].ToString());

                AudioPlayerUtil.Play(path);

            }
            catch (Exception ex)
            {
                MyDeBug.debug("SyvoNo-PlaySound:" + ex.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string PlaySoundpath(List<string> args)
        {
            JObject _Json = new JObject();
            JObject _Json2 = new JObject();
            string path = string.Empty;
            bool scuess = true;
            try
            {
                string js = string.Empty;
                // The URL-decoded data field is handed to PalyVisitorAudio, and the path it
                // returns is sent back to the page.
                JObject jobj = JObject.Parse(args[1].ToString());
                js = System.Web.HttpUtility.UrlDecode(jobj["data"].ToString());
                path = AudioPlayerUtil.PalyVisitorAudio(js);
            }
            catch (Exception ex)
            {
                // Any failure, including bad JSON, reports success false with an empty data path.
                // It logs under the same "PlaySound" tag used by PlaySound.
                scuess = false;
                MyDeBug.debug("SyvoNo-PlaySound:" + ex.ToString());
            }

            _Json2.Add("success", scuess);
            _Json2.Add("data", path);

            _Json.Add("method", "PlaySoundpathCallBack");
            _Json.Add("data", JsonConvert.SerializeObject(_Json2));
            return JsonConvert.SerializeObject(_Json);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void AddPubOperationLog(List<string> args)
        {
            try
            {
                // args[1] must supply type, mark1 and mark2. If any is missing, the exception is
                // logged before anything is recorded.
                JObject info = JObject.Parse(args[1].ToString());
                string type = info["type"].ToString();

                // Every recognised type is recorded as the same XIUGAI operation; only the content
                // enum differs between types.
                PubOperationType operateTypeEnum = PubOperationType.XIUGAI;
                PubOperationContent operateContentEnum = PubOperationContent.FENPEIGUIZE;
                string remark1 = info["mark1"].ToString();
                string remark2 = info["mark2"].ToString();

                JObject jsParam = new JObject();
                jsParam.Add("siteid", LRPara.SITEID);
                jsParam.Add("userid", LRPara.USERID);
                JObject data = new JObject();
                string nid = "";
                string content = "";

                // Each known type writes one operation log entry. Only fenpeiguize, lixianfangan,
                // fangeyi and minganci set nid, so only those four go on to send a template
                // message. Other types may set content, but it is then left unused.
                switch (type)
                {
                    case "kefuquanxian":
                        operateContentEnum = PubOperationContent.KEFUQUANXIAN;

                        PubOperationLog.AddPubOperationLog(operateTypeEnum, operateContentEnum, remark1, remark2);
                        break;
                    case "fenpeiguize":
                        operateContentEnum = PubOperationContent.FENPEIGUIZE;
                        PubOperationLog.AddPubOperationLog(operateTypeEnum, operateContentEnum, remark1, remark2);
                        nid = "7ae6e5ccd08b48288ab9e372ef02bbd4";
                        content = "分配规则参数修改成功";
                        break;
                    case "guestcategory":
                        operateContentEnum = PubOperationContent.GUESTCATEGORY;

                        PubOperationLog.AddPubOperationLog(operateTypeEnum, operateContentEnum, remark1, remark2);
                        content = "客人类别修改成功";
                        break;
                    case "zhuanjieguize":
                        operateContentEnum = PubOperationContent.DUIHUAZHUANJIEGUIZE;

                        PubOperationLog.AddPubOperationLog(operateTypeEnum, operateContentEnum, remark1, remark2);
                        content = "对话转接规则修改成功";
                        break;
                    case "lixianfangan":
                        operateContentEnum = PubOperationContent.LIXIANFANGAN;

                        PubOperationLog.AddPubOperationLog(operateTypeEnum, operateContentEnum, remark1, remark2);
                        content = "离线方案参数修改成功";
                        nid = "a6b666da779648808da71dbce5161b9f";
                        break;
                    case "fangeyi":
                        operateContentEnum = PubOperationContent.FANGEYI;

                        PubOperationLog.AddPubOperationLog(operateTypeEnum, operateContentEnum, remark1, remark2);
                        content = "防恶意参数修改成功";
                        nid = "9f2649be2f58481fbe47fe2570a0b9af";
                        break;
                    case "yumingbangding":
                        operateContentEnum = PubOperationContent.YUMINGBANGDING;

                        PubOperationLog.AddPubOperationLog(operateTypeEnum, operateContentEnum, remark1, remark2);
                        break;
                    case "minganci":
                        operateContentEnum = PubOperationContent.MINGANCI;

                        PubOperationLog.AddPubOperationLog(operateTypeEnum, operateContentEnum, remark1, remark2);
                        nid = "340aacdc5d7f4e0d8f14e36870806158";
                        content = "敏感词参数修改成功";
                        break;
                    case "quickreply":
                        operateContentEnum = PubOperationContent.QUICKREPLY;

                        PubOperationLog.AddPubOperationLog(operateTypeEnum, operateContentEnum, remark1, remark2);
                        content = "快捷回复设置修改成功";
                        break;
                    case "dialogucategory":
                        operateContentEnum = PubOperationContent.DIALOGUCATEGORY;

                        PubOperationLog.AddPubOperationLog(operateTypeEnum, operateContentEnum, remark1, remark2);
                        content = "对话类别修改成功";
                        break;
                    default:
                        // An unknown type throws before any log is written; the exception is
                        // caught and logged below.
                        throw new Exception("插入操作日志出现异常");
                }

                // The template message carries siteid, userid, nid and data {result: content,
                // remark: mark2} as a compact JSON string under action sendtemplatemsg. Unlike
                // GetNewSn, it names no callback function.
                if (!string.IsNullOrEmpty(nid))
                {
                    jsParam.Add("nid", nid);
                    data.Add("result", content);
                    data.Add("remark", remark2);
                    jsParam.Add("data", data);

                    JObject jitem = new JObject();
                    jitem["action"] = "sendtemplatemsg";
                    jitem["text"] = jsParam.ToString(Formatting.None);

                    ProcessMessage pm = new ProcessMessage();
                    pm.msgtype = "SyvoNo";
                    pm.msgtext = JsonConvert.SerializeObject(jitem);
                    pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();

                    SendProcessMessage.Send(pm);
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("AddPubOperationLog-:" + ex.ToString());
            }
        }
    }
}
