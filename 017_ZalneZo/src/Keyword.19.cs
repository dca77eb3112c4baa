/*
 * Handles keyword requests from a Chromium-hosted HTML page by posting JSON to a remote service
 * and answering the page with JavaScript run in the browser's main frame. SaveFileKeyword and
 * SaveKeyword each add the site id from PublicData to the request body, post it with a 30000 ms
 * timeout and read the reply's "index" flag. SaveFile only lets the user pick a CSV path and
 * returns the choice through ref parameters.
 */
using System;
using System.Windows.Forms;
using ZalneZo.Common;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    partial class Keyword : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// The reply to the page is built after the catch, so the page always gets its callback,
        /// even when parsing or posting fails.
        /// </summary>
        private void SaveFileKeyword(string para)
        { 
            bool bFlag   = false;
            string message="";
            JArray jArrKeyword=new JArray() ;
           
            try
            {
                JObject jo=(JObject)  para.ToJObject (false);
                if (jo==null )
                {
                    message = "关键词获取出错";
                    // The catch below swallows this, so the page receives index false with the
                    // message set just above.
                    throw new Exception ("message");
                }

                jo["siteid"] = PublicData.Instance.InitData.Siteid;
                string PostStr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/member.ashx", jo.ToString(Newtonsoft.Json.Formatting.None), 30000); //post带中文

                JObject joResult = PostStr.ToJObject(false);
                if (joResult != null)
                {
                    bFlag = joResult["index"].ToBool();
                    // When index is false, the server's message is passed on, with "ok" swapped
                    // for a fixed success text.
                    if (!bFlag)
                    {
                        message = joResult["message"].ToObjectString();
                        if (message == "ok")
                        {
                            message = "请求获取词句成功！";
                        }
                    }
                    else
                    {
                        // The "data" value is turned into text and then parsed as a JSON array for
                        // the page.
                        jArrKeyword = joResult["data"].ToObjectString().ToJArray(true);
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("关键词添加-下载关键词-保存词句", ex);
            }


            JObject joBack = new JObject();
            joBack["index"] = bFlag;
            joBack["data"] = jArrKeyword;
            // An empty message becomes "hand", so the page never gets an empty message.
            joBack["message"] = message.IsEmpty() ? "hand" : message;
          

            // The callback name comes from the JSObject base, and the reply JSON is its only
            // argument, as in cb({"index":false,"data":[],"message":"hand"}).
            JSObject jsObject = this;
            pForm.Chromium.Browser.GetFrame("")
                .ExecuteJavaScript($"{jsObject._callback}(" + joBack.ToString(Newtonsoft.Json.Formatting.None) + ");");
        }

        /// <summary>
        /// foldPath changes only when the dialog returns OK; otherwise isCancel is set and foldPath
        /// keeps its old value.
        /// </summary>
        private void SaveFile(ref string foldPath, ref bool isCancel)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "关键词文件|*.csv";
            dlg.FileName = PublicData.Instance.APPName + "_关键词";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foldPath = dlg.FileName;
            }
            else isCancel = true;
        }

        /// <summary>
        /// saveKeywordCallback runs only when the server replies with index false; an empty reply,
        /// an exception or index true sends nothing to the page.
        /// </summary>
        private void SaveKeyword(JObject joPara)
        {
            JObject joBack = new JObject();
            string message = "";
            bool bFlag = false;

            JObject JsonData = new JObject();
            // These reads run outside the try, so joPara must contain key1, key2 and key3 or the
            // error reaches the caller.
            string key1 = joPara["key1"].ToString();
            string key2 = joPara["key2"].ToString();
            string key3 = joPara["key3"].ToString();
            JsonData.Add("siteid", PublicData.Instance.InitData.Siteid);
            JsonData.Add("key1", key1);
            JsonData.Add("key2", key2);
            JsonData.Add("key3", key3);
            string postData = JsonData.ToString(Formatting.None);

            try
            {
                string PostStr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/keyword.ashx", postData, 30000);
                if (PostStr.Length == 0)
                {
                    MyDebug.debug("关键词保存-返回为空");
                    message = "服务器无返回";
                    // Returning here skips the callback, so the page hears nothing.
                    return;
                }

                JObject joResult = (JObject)JsonConvert.DeserializeObject(PostStr);
                // Convert.ToBoolean accepts only "True" or "False" in any case; other text throws
                // and lands in the catch.
                if (!Convert.ToBoolean(joResult["index"].ToString()))
                {
                    MyDebug.debug("关键词保存-返回：" + joResult["message"].ToString());
                    if (joResult["message"].ToString() == "ok")
                    {
                        message = "请求获取词句成功！";
                    }
                    else
                    {
                        message = "关键词保存失败";
                    }

                    joBack.Add("index", bFlag);
                    joBack.Add("message", message);
                    pForm.Chromium.Browser.GetFrame("")
                        .ExecuteJavaScript("saveKeywordCallback(" + joBack?.ToString() + ");");
                }
            }
            catch (Exception ex)
            {
                bFlag = false;
                MyDebug.debug("关键词保存出错：" + ex.ToString());
            }
        }

    }
}
