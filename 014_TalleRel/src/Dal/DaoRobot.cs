/*
 * Asks a remote auth service whether this site has the robot feature enabled, and returns the
 * result as a JSON string. GetRobotAuth sends the upper-cased site id along with an encrypted
 * payload naming feature key 10009. It then parses the reply and looks through its list for an
 * open, unexpired entry for that key. Exceptions are logged through MyDebug instead of being
 * thrown, so the caller still receives the three-field result when something fails.
 */
extern alias ObviNorExe;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.IO;
using System.Net;
using TalleRel.Common;

namespace TalleRel.Dal
{
    public class DaoRobot
    {
        /// <summary>
        /// Returns JSON with three fields: success (the server replied with success true), bisopen
        /// (a matching entry was found) and error (a user message, empty when none was set).
        /// </summary>
        public static string GetRobotAuth()
        {
            JObject r = new JObject();

            bool flag = false;
            string errorInfo = "";
            // isOpen records only that the server answered successfully; flag records whether the
            // feature is actually open.
            bool isOpen = false;

            try
            {
                string cid = SystemPara.Siteid.ToUpper();
                string url = "http://auth.example/api/open.ashx?action=getpc";
                JObject o = new JObject();
                o.Add("cid", cid);

                JObject param = new JObject();
                param.Add("akey", "10009");
                // Only the inner parameters are encrypted by LrPoint.EnString, with the site id as
                // one input, so cid also travels in plain form next to info.
                o.Add("info", LrPoint.EnString(param.ToString(Formatting.None), cid, "YOUR_ENCRYPTION_KEY", false));

                string result = "";
                HttpWebRequest req = null;
                HttpWebResponse rsp = null;
                try
                {
                    req = (HttpWebRequest)WebRequest.Create(SystemPara.ServerUrl(url));
                    req.Method = "POST";
                    req.ContentType = "application/json";

                    byte[] data = Encoding.UTF8.GetBytes(o.ToString(Formatting.None));
                    req.ContentLength = data.Length;
                    // The timeout is in milliseconds, so the request gives up after 10 seconds.
                    req.Timeout = 10000;
                    req.Proxy = null;
                    Stream ww = req.GetRequestStream();

                    //发送数据
                    ww.Write(data, 0, data.Length);
                    ww.Close();
                    rsp = (HttpWebResponse)req.GetResponse();
                    StreamReader reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
                    result = reader.ReadToEnd();
                    reader.Close();
                }
                catch { }
                finally
                {
                    if (req != null)
                        req.Abort();
                    if (rsp != null)
                        rsp.Close();
                }

                // The catch above discards every network, timeout or HTTP error and leaves result
                // empty. Those failures therefore end up in the timeout message below.
                if (result.Length > 0)
                {
                    JObject d = JObject.Parse(result);
                    // If success is false, all three locals keep their defaults, so the caller
                    // gets success false with an empty error.
                    if (bool.Parse(d["success"].ToString()))
                    {
                        string list = d["list"].ToString();
                        JArray jarr = JArray.Parse(list);
                        try
                        {
                            bool noAuth = jarr.Count == 0;
                            if (noAuth)
                            {
                                errorInfo = "未开通机器人权限，请联系客服人员";
                            }
                            else
                            {
                                // flag becomes true if any entry matches and is never reset.
                                // errorInfo keeps the message from the last entry that did not
                                // match. Before comparing maxtime with local time, its T separator
                                // is replaced by a space.
                                for (int i = 0; i < jarr.Count; i++)
                                {
                                    //判断是否到期
                                    if (jarr[i]["akey"].ToString() == "10009"
                                        && jarr[i]["isopen"].ToString() == "1"
                                        && DateTime.Now < DateTime.Parse(jarr[i]["maxtime"].ToString().Replace("T", " ")))
                                    {
                                        flag = true;
                                    }
                                    else
                                    {
                                        errorInfo = "未开通或已过期，请联系客服人员！";
                                    }
                                }
                            }
                        }
                        catch(Exception ex)
                        {
                            MyDebug.debug("GetRobotAuth Error:" + ex.ToString());
                        }
                        // This is set even when the entry checks above threw, because that catch
                        // only logs.
                        isOpen = true;
                    }
                }
                else
                {
                    errorInfo = "操作超时，请检查网络！";
                }
            }
            catch(Exception ex)
            {
                MyDebug.debug("GetRobotAuth Error1:" + ex.ToString());
            }

            r.Add("success", isOpen);
            r.Add("bisopen", flag);
            r.Add("error", errorInfo);

            return r.ToString();
        }
    }
}
