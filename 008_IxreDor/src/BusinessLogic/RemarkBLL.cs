/*
 * Serves two page functions for the AssistModule frame. One downloads a file from a given URL into
 * an attach folder under the application base directory. The other fetches binding information for
 * the site and passes a site-id|qaid string to page script. Both run synchronously inside the
 * handler and report back by calling JavaScript functions in that frame. The values they send are
 * wrapped by JsonConvert.SerializeObject, so they arrive as quoted, escaped string literals.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model;
using IxreDor.Model.Jsons.GetParameter;
using IxreDor.Model.Jsons.SetBindInfo;
using IxreDor.Model.Jsons.SetParameter;
using IxreDor.Model.Jsons.SetReplyRule;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;

namespace IxreDor.BusinessLogic
{
    public class RemarkBLL : JSObject
    {
        frmMain pForm;
        internal RemarkBLL(frmMain parentForm)
        {
            pForm = parentForm;
            this.AddFunction("InitBindInfoFrm").Execute += new CfrV8HandlerExecuteEventHandler(InitBindInfoFrm);
            this.AddFunction("OnClickDownLoad").Execute += new CfrV8HandlerExecuteEventHandler(OnClickDownLoad);
        }
     
        /// <summary>
        /// 下载意见反馈
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickDownLoad(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Argument 0 is the source URL and argument 1 the local file name, and both must be
            // present.
            string url = (e.Arguments[0]).ToString();
            string FileName = (e.Arguments[1]).ToString();

            string strP="";


            string dic = @System.AppDomain.CurrentDomain.BaseDirectory + @"\attach\";
            // The folder is created on first use; CreateDirectory also builds any missing parent
            // folders.
            if (System.IO.Directory.Exists(dic))
            {
                System.Console.WriteLine("文件夹存在");
            }
            else
            {
                System.IO.Directory.CreateDirectory(dic);//否则 新建文件夹 
                System.Console.WriteLine(dic + "已创建");
            }


            long startPos = 0;
            //一、创建本地文件写入流 
            //使用Stream可将指定的文件下载到附件文件夹 
            string dicFull = System.IO.Path.GetFullPath(dic);
            // GetFullPath normalises the folder path. The trailing separator makes the StartsWith
            // check below reject a sibling folder whose name merely begins with attach.
            if (!dicFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                dicFull += System.IO.Path.DirectorySeparatorChar;
            }
            string filePath = null;
            try
            {
                // Combine and GetFullPath resolve the name against the folder. Names they cannot
                // handle, such as ones with invalid path characters, throw here and are treated as
                // rejected.
                filePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(dicFull, FileName));
            }
            catch (Exception)
            {
                filePath = null;
            }

            // The name is rejected when it resolves outside the folder or to the folder itself,
            // and the page gets an empty string. For example, "a.zip" becomes <folder>\a.zip and
            // passes, "..\a.zip" resolves one level up and fails, and an empty name gives the
            // folder path and fails on length.
            if (filePath == null || !filePath.StartsWith(dicFull, StringComparison.OrdinalIgnoreCase) || filePath.Length == dicFull.Length)
            {
                strP = "";
            }
            else if (System.IO.File.Exists(filePath))
            {
                // An existing file is neither overwritten nor downloaded again; the page is told
                // "download2".
                strP = "download2";
            }
            else
            {
                // FileMode.Create makes the file before the request is sent. A failed request
                // therefore still reports "download" and leaves the file, so a later call with the
                // same name gets "download2".
                System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
                startPos = 0;
                strP = "download";
                try
                {
                    System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                    //设置从服务器段下载哪部分文件，range 可以实现断点续传 
                    if (startPos > 0)
                        request.AddRange((int)startPos);
                    //二、把从服务器段下载的文件，写入本地文件 
                    System.IO.Stream ns = request.GetResponse().GetResponseStream();
                    // The response is copied in 512-byte blocks until Read returns 0 at the end of
                    // the stream.
                    byte[] nbytes = new byte[512];
                    int nReadSize = ns.Read(nbytes, 0, nbytes.Length);
                    while (nReadSize > 0)
                    {
                        fs.Write(nbytes, 0, nReadSize);
                        nReadSize = ns.Read(nbytes, 0, nbytes.Length);
                    }
                    fs.Close();
                    ns.Close();
                }
                catch (Exception)
                {
                    // Errors from the request or the copy are swallowed once the local file is
                    // closed.
                    fs.Close();
                }
            }



            // The outcome, "" or "download" or "download2", goes to the page's setZipfileSurl
            // function in the AssistModule frame.
            pForm.Chromium.Browser.GetFrame("AssistModule").ExecuteJavaScript("setZipfileSurl(" + JsonConvert.SerializeObject(strP) + ");");

        }

        #region 界面初始化
        /// <summary>
        /// 初始化微信绑定界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InitBindInfoFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {


            // This early return happens before the try, so the finally block does not run and the
            // page gets no callback.
            if (PublicClass.isSitePastDue || PublicClass.isAdmin == "off")
            {
                return;
            }

            try
            {
                string wxid = "off";
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    wxid = e.Arguments[0].ToString();
                }

                //需要取得绑定服务号参数和关注
                string strURL = PublicData.Instance.InitData.QuickApp_TuiSong_Server_URL + "Share/Bangding.aspx?siteid=" + PublicData.Instance.InitData.WebSiteID + "&edition=" + PublicClass.editionid + "&platform=2";

                // The query carries the site id, edition id and platform=2. An empty or whitespace
                // reply sends nothing to the page.
                string result = HttpUtil.SendHttpGet(strURL);
                if (!string.IsNullOrWhiteSpace(result))
                {

                    BindInfoRequestResultModel obj = JsonConvert.DeserializeObject<BindInfoRequestResultModel>(result);
                    // Only errcode 0 reaches the page; any other code is ignored without showing
                    // an error.
                    if (obj.errcode == 0)
                    {
                        // The page gets the site id and the first data entry's qaid joined by '|',
                        // so site 100 with qaid 7 gives "100|7". An empty data list throws and
                        // ends in the catch.
                        string strAppid = PublicData.Instance.InitData.WebSiteID + "|" + obj.data[0].qaid;
                        // 嵌套发送个对象过去，这样做的目的的是为了防止对象里面有String时，多一个双括号的问题
                        pForm.Chromium.Browser.GetFrame("AssistModule").ExecuteJavaScript("setZhujiDemoId(" + JsonConvert.SerializeObject(strAppid) + ");");
                    }
                  
                }
            }
            catch (Exception ex)
            {
                // Any exception, including HTTP or JSON errors, makes the page show a fixed error
                // text through SetErrorinfo before it is logged.
                pForm.Chromium.Browser.GetFrame("AssistModule").ExecuteJavaScript("SetErrorinfo(" + JsonConvert.SerializeObject("查询服务异常，请稍后重试!") + ");");
                ErrorLog.AddDebug("InitBindInfoFrm", ex);
            }
            finally
            {
                //强制释放dll对象
                pForm.Chromium.ExecuteJavascript("CefV8Context.GetLocalContext().GetGlobal().ReleaseCaptureDomNode();");
            }

        }


        #endregion
    }
}
