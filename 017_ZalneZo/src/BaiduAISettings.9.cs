/*
 * Asks a remote service whether a user id is authorised and returns the answer as a bool. It
 * builds a JSON body with the upper-cased site id as "act" and, as "item0", the user id JSON
 * passed through PublicClass.EnString. It POSTs that body to Robot.ashx under
 * SystemPara.LRAuth_URL. The result is true only when the reply has "bl" true and a non-empty
 * "item" array.
 */
using System;
using System.Text;

using Newtonsoft.Json.Linq;
using System.IO;

namespace ZalneZo
{
    partial class BaiduAISettings:Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Returns false on every failure path: network errors leave the reply empty, and parse or
        /// conversion errors are logged.
        /// </summary>
        public bool GetAuthData(string authID)
        {
            bool flag = false;
            try
            {
                string Ip = PublicData.Instance.InitData.Siteid.ToUpper();
                string wslr = SystemPara.LRAuth_URL;
                string url = System.String.Format("{0}/Robot.ashx", wslr);
                JObject InData = new JObject();
                InData.Add("act", Ip);
                JObject InItem = new JObject();
                // Convert.ToInt32 normalises the id, so "007" becomes "7"; a non-numeric id throws
                // and lands in the outer catch.
                InItem.Add("userid", Convert.ToInt32(authID).ToString());
                // The inner JSON is compact, e.g. {"userid":"7"}, and is keyed with the site id
                // and OldSwtKey before being embedded.
                InData.Add("item0", PublicClass.EnString(InItem.ToString(Newtonsoft.Json.Formatting.None), Ip, EnumLrPointKey.OldSwtKey));
                string dataStr = "";
                System.Net.HttpWebRequest httpWebRequest = null;
                System.Net.HttpWebResponse httpWebResponse = null;
                bool IsPost = false;
                try
                {
                    httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                    // ContentLength must be the UTF-8 byte count, not the character count, or the
                    // body would be cut or the write would fail.
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(InData.ToString(Newtonsoft.Json.Formatting.None));
                    httpWebRequest.ContentLength = (long)data.Length;
                    httpWebRequest.Timeout = 10000;
                    // IsPost is never set to true here, so the proxy is always cleared and the
                    // request goes direct.
                    if (IsPost==false)
                    {
                        httpWebRequest.Proxy = null;
                    }
                    //发送数据到服务端
                    System.IO.Stream requestStream = httpWebRequest.GetRequestStream();
                    requestStream.Write(data, 0, data.Length);
                    requestStream.Close();
                    //接受服务端返回的数据
                    httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                    //获取返回的数据
                    System.IO.StreamReader dataStream = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                    dataStr = dataStream.ReadToEnd();
                    dataStream.Close();
                }
                catch
                {
                }
                finally
                {
                    // Runs after success or failure so the connection and response are released
                    // either way.
                    if (httpWebRequest != null) httpWebRequest.Abort();
                    if (httpWebResponse != null) httpWebResponse.Close();
                }              
                if (dataStr.Length > 0)
                {
                    JObject jobj = (JObject)JObject.Parse(dataStr);
                    // A missing "bl" throws here and is caught below, giving false.
                    if (bool.Parse(jobj["bl"].ToString()) == true)
                    {
                        jobj= (JObject)JObject.Parse(dataStr);
                        if (jobj != null)
                        {
                            if (Convert.ToBoolean(jobj["bl"]))
                            {
                                // For example, {"bl":true,"item":[{}]} gives true, while
                                // {"bl":true,"item":[]} leaves false.
                                JArray jarry = (JArray)JArray.Parse(jobj["item"].ToString());
                                if (jarry.Count > 0)
                                {
                                    flag = true;
                                }
                            }
                        }

                        //返回的是Json格式的数据，解析Json格式的数据

                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("解密后段验证失败！", ex);
            }
            return flag;
        }
    }
}
