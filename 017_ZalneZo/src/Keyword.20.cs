/*
 * Forwards a sample-image selection from the embedded browser page to the WTBot service and
 * reports the outcome back to the page. The method reads the page's JSON parameters and optionally
 * logs a modification entry. It then posts the site id, data type and selected image, and turns
 * the reply into an error flag and a resource message. That result reaches the page through
 * funCallback in the frame named main, also when the request throws.
 */
using System;
using Chromium;
using Chromium.Remote.Event;
using Chromium.Event;
using Chromium.Remote;
using Net.HtmlUI;
using System.Data.SQLite;
using System.Net.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    partial class Keyword : JSObject
    {
        public void GetSelectImgtelapi(JObject joPara)
        {
            JObject joHttp;
            string type = "";
            string postHttp = "";
            bool b = false;
            string taskDesc = "";
            string retMsg = "";
            string selectImg = "";
            joHttp = new JObject();
            JObject bpHttp;
            bpHttp = new JObject();
            // Both rkdatatype and selectimg are read unconditionally, while taskdesc is optional
            // and only its presence triggers the operation log.
            type = joPara["rkdatatype"].ToString();
            selectImg = joPara["selectimg"].ToString();
            if (joPara.Property("taskdesc") != null)
            {
                taskDesc = joPara["taskdesc"].ToString();
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GONGGONGFENZHIHUASHU, taskDesc);
            }
            bpHttp.Add("siteid", PublicData.Instance.InitData.Siteid);
            bpHttp.Add("rkdatatype", type);
            bpHttp.Add("selectimg", selectImg);
            postHttp = bpHttp.ToString(Formatting.None);

            string retHttp;
            try
            {
                retHttp = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/JavaScript/GetSelectImg", postHttp, 30000);
                // An empty reply keeps error false but sets the web-page error message.
                if (retHttp.Length == 0)
                {
                    MyDebug.debug("/JavaScript/GetSelectImg returned nothing");
                    retMsg = (string)Properties.Resources.Msg_WebPageIsErr;
                }
                else
                {
                    JObject joRet = JObject.Parse(retHttp);
                    // isOk inverts the service's error field, so b becomes true exactly when the
                    // service reports an error, and retMsg then stays empty.
                    bool isOk = !bool.Parse(joRet["error"].ToString());
                    if (!isOk)
                    {
                        b = true;
                    }
                    else
                    {
                        MyDebug.debug("/JavaScript/GetSelectImg = " + joRet["retmsg"].ToString());
                        // retmsg is compared as text to the literal "null", which selects the
                        // failure message; any other value selects the success message.
                        bool bExists = joRet["retmsg"].ToString() == "null";
                        if (bExists)
                        {
                            retMsg = (string)Properties.Resources.Msg_GetSampleTextFail;
                        }
                        else
                        {
                            retMsg = (string)Properties.Resources.Msg_GetSampleTextSuccess;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from the post or from parsing, such as a reply without error,
                // resets error to false and leaves retMsg as it was before the throw.
                b = false;
                MyDebug.debug(Properties.Resources.Msg_SerToSampleLibraryNotExi + ex.ToString());
            }


            joHttp.Add("error", b);
            joHttp.Add("retmsg", retMsg);
            CfxFrame frame = pForm.Chromium.Browser.GetFrame("main");
            // The argument is the object's JSON text, e.g. funCallback({"error": false, "retmsg":
            // "..."}).
            frame.ExecuteJavaScript("funCallback(" + joHttp.ToString() + ")");
        }
    }
}
