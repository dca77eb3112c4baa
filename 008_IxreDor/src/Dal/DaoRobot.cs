/*
 * Asks the authorisation server whether the current site holds a valid wxrobot grant and returns
 * the answer as a JSON string. It posts the upper-cased site ID together with an inner request
 * passed through LrPoint.EnString2. It then reads the reply and scans its data array for a valid,
 * unexpired wxrobot entry. Failures are swallowed or logged, so the caller always gets an object
 * with success, isRobot and a detail message.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;
using IxreDor.Common;

namespace IxreDor.Dal
{
    public class DaoRobot
    {
       
        public static string GetRobotAuth()
        {
            JObject jb = new JObject();
            JObject jmain = new JObject();
            bool isSucceed = false;
            string errorMsg = "";
            // These flags start as failure values and change only in the steps below, so an early
            // exception leaves success and isRobot false.
            bool isRobot = false;
           
            try {

                string siteid = PublicData.Instance.InitData.WebSiteID.ToUpper();
                string strUrl = LrConfig.LrAuthBaseServerUrl + "clientapi/jsonp_robot_auth";
                JObject postdata = new JObject();
                postdata.Add("siteid", siteid);
                JObject postin = new JObject();
                postin.Add("authtype", "wxrobot");

                postdata.Add("data", LrPoint.EnString2(postin.ToString(Newtonsoft.Json.Formatting.None), siteid, 1));

                string res = "";
                HttpWebRequest httpWebRequest = null;
                HttpWebResponse httpWebResponse = null;
                bool isProxy = false;

                try
                {

                    httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(strUrl);

                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "text/json";

                    byte[] buf3 = System.Text.Encoding.UTF8.GetBytes(postdata.ToString(Newtonsoft.Json.Formatting.None));

                    httpWebRequest.ContentLength = buf3.Length;
                    httpWebRequest.Timeout = 10000;//请求超时10s

                    // isProxy is never set to true, so the request always clears its proxy and
                    // connects directly.
                    if (!isProxy)
                    {
                        httpWebRequest.Proxy = null;
                    }
             
                    System.IO.Stream st = httpWebRequest.GetRequestStream();
              

                    st.Write(buf3, 0, buf3.Length);
                    st.Close();
                    httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                    StreamReader reader11 = new StreamReader(httpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                    res = reader11.ReadToEnd();
                    reader11.Close();


                }
                catch
                {
                }
                finally
                {
                    // This runs even when the request failed. Network or server errors are
                    // swallowed above and leave res empty.
                    if (httpWebRequest != null) httpWebRequest.Abort();
                    if (httpWebResponse != null) httpWebResponse.Close();
                }

                if (res.Length > 0)
                {
                    JObject jbb = JObject.Parse(res);
                    // A parse failure or a missing success key throws to the outer catch, which
                    // logs the error and leaves success false with no detail message.
                    if (bool.Parse(jbb["success"].ToString()))
                    {

                        string temp = jbb["data"].ToString();
                        // data is read as text and then parsed, so it may be a JSON array or a
                        // string that holds one.
                        JArray jar = JArray.Parse(temp);
                        try
                        {
                            if (jar.Count == 0)
                            {
                                errorMsg = "未查询到授权信息";
                            }
                            else
                            {

                                for (int i = 0; i < jar.Count; i++)
                                {
                                    // Every entry is checked. isRobot stays true once any entry
                                    // matches, but each non-matching entry overwrites errorMsg, so
                                    // a detail message can come back alongside isRobot true.
                                    // Replacing T with a space turns yyyy-MM-ddTHH:mm:ss into
                                    // yyyy-MM-dd HH:mm:ss, and the result is compared against
                                    // local time.
                                    if (jar[i]["authtype"].ToString() == "wxrobot" && jar[i]["isvalid"].ToString() == "1" && DateTime.Now < DateTime.Parse(jar[i]["expiretime"].ToString().Replace("T", " ")))
                                    {
                                        isRobot = true;
                                    }
                                    else
                                    {
                                        errorMsg = "没有授权信息";
                                    }
                                }

                            }

                        }
                        catch(Exception ex)
                        {
                            ErrorLog.AddDebug("解析资料出错:" + ex.ToString());
                        }
                        // success only means the server answered true; it is set even when the
                        // entries were empty, invalid or failed to parse.
                        isSucceed = true;
                    }
                }  
                else
                {
                    errorMsg = "读取信息出错或连接网络失败";
                }

            }
                catch (Exception ex)
                {

                    ErrorLog.AddDebug("发现不良信息读取出错:" + ex.ToString());
                }
            jmain.Add("success", isSucceed);

            jmain.Add("isRobot", isRobot);
            jmain.Add("詳情", errorMsg);
            // This uses indented formatting, unlike the compact request body.
            return jmain.ToString();
        }
    }
}
