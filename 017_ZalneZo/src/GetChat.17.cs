/*
 * Fetches chat history for a given tel_id from the server. The request fields are written as lines
 * into a memory stream, compressed, and posted as a zip file field named "data". The blocking HTTP
 * work runs on a separate task, and the method returns the response text, or an empty string on
 * failure.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Chromium;
using Chromium.Event;
using Microsoft.Win32;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HistoryRecord.Model.Jsons.HistoryFrm;

namespace ZalneZo
{
    public partial class GetChat: JSObject
    {
        public async Task<string> GetHistoryChat_ASync(HttpGetHiddenTel_json_input getModel)
        {
            // StartNew moves the synchronous HTTP call off the caller's thread, and await unwraps
            // the string the lambda returns.
            return await Task<string>.Factory.StartNew(() =>
            {
                //正式处理访问服务器的动作
                try
                {
                    HistoryRecord.Common.Http.wwHttp http = new HistoryRecord.Common.Http.wwHttp();
                    http.PostMode = 2;
                    http.KeepAlive = true;

                    using (MemoryStream ms1 = new MemoryStream())//设置表单值集合
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(ms1))
                    {
                        // Substring(3, 8) needs a Siteid of at least 11 characters; a shorter one
                        // throws, is logged below, and yields an empty string.
                        writer.WriteLine(LRPoint.Encrypt(PublicData.Instance.InitData.Siteid.Substring(3, 8), PublicClass.EncryptKey));
                        writer.WriteLine(getModel.tel_id);
                        writer.WriteLine(PublicData.Instance.sn);
                        writer.WriteLine(getModel.endtick);
                        // Type "3000215" sends the user id in plain form and later targets
                        // /gethistorychat; any other type encrypts it and targets
                        // /gethistorychat_hbase.
                        if (getModel.type == "3000215")
                        {
                            writer.WriteLine(PublicData.Instance.InitData.Userid);
                        }
                        else
                        {
                            writer.WriteLine(LRPoint.Encrypt(PublicData.Instance.InitData.Userid, PublicClass.EncryptKey));
                        }
                        // Flush pushes the writer's buffered lines into ms1 before it is
                        // compressed; without it the payload could be empty or cut short.
                        writer.Flush();
                        MemoryStream ms2 = new MemoryStream();
                        ZipClass.CompressStream(ms1, ms2);
                        http.AddPostZipFile("data", ms2);
                    }

                    string method = ((getModel.type == "3000215") ? "/gethistorychat" : "/gethistorychat_hbase");
                    string result = http.GetUrl(PublicData.Instance.serverurl + method + PublicClass.CdnQurey());
                    // An HTTP error is only logged; the result is still checked below.
                    if (http.Error)
                    {
                        MyDebug.debug("Http不正确：" + http.ErrorMsg);
                    }

                    // A null or empty response ends the same way as an exception, with
                    // string.Empty.
                    if (!string.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                catch (Exception e)
                {
                    MyDebug.debug("GetHistoryChat_ASync err", e);
                }
                return string.Empty;
            });
        }
    }
}
