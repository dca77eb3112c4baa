/*
 * Wraps HTTP calls that save page-title settings and fetch or change account data, each returning
 * a JObject that the caller inspects. SavePageTitle turns a '#'-separated list of 'key|value'
 * pairs into text lines, attaches them as the post file "pagetitle" to a request to the page-title
 * endpoint and reports a numeric code. GetLkb posts the site id to the QA service and decodes the
 * returned info into a settings object. GetUser, AddUser and DeleteUser share one pattern: post a
 * JSON body naming an act to the internal server and treat a resultcode of 0 as success. AddUser
 * and DeleteUser encode their info field, while GetUser decodes the reply. Exceptions are caught
 * inside each method, and errors are written to the console.
 */
using HistoryRecord.Common.Http;
using ObdaNor;
using System;
using System.Runtime.CompilerServices;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using System.IO;


namespace SyvoNo
{
    public partial class SettingsManage
    {
        /// <summary>
        /// Result codes are: 0 when the server answers with header r equal to "save ok"; 3 on an
        /// HTTP error; 4 for any other or missing header, because string.Compare orders null before
        /// "save ok"; 5 when anything throws, and in that case no msg is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject SavePageTitle(string settings)
        {
            JObject retJson = new JObject();
            MemoryStream mm = new MemoryStream();
            StreamWriter wMM = new StreamWriter(mm);//为流创建一个 StreamWriter
            try
            {
                wwHttp h = new wwHttp();
                h.PostMode = 2;
                h.KeepAlive = true;
                h.AddPostKey("sn", LRPara.SN);
                string siteid = string.Empty;
                // SITEID without its three-letter prefix goes in the URL, as GetPageTitle reads it; a
                // SITEID shorter than three characters throws and yields code 5, while an empty SITEID
                // sends an empty siteid.
                if (LRPara.SITEID != "")
                    siteid = LRPara.SITEID.Remove(0, 3);

                // Each '#'-separated piece becomes one line "key value", so "a|b#c|d" gives "a b"
                // and "c d". Empty pieces from "a|b#" or "##" are skipped, and parts after the
                // second '|' are dropped. A piece with no '|' throws and yields code 5.
                foreach (string sp in settings.Split('#'))
                {
                    if (string.IsNullOrEmpty(sp))
                        continue;
                    char space = ' ';
                    wMM.WriteLine(sp.Split('|')[0] + space + sp.Split('|')[1]);
                }
                // Flush so the writer's buffered text is in mm before WriteTo copies it; without
                // it the posted file could be empty or cut short.
                wMM.Flush();

                // The post file gets its own stream holding a copy of everything written to mm.
                MemoryStream spMM = new MemoryStream();
                mm.WriteTo(spMM);

                h.AddPostZipFile("pagetitle", spMM);//把打包的文件放入h中
                h.GetUrl(LRPara.SWT_SERVER_HOST + "oc/PageTitle.aspx" + CommonClass.CdnQuery() + "siteid=" + siteid + @"&act=save");
                if (h.Error)
                {
                    Console.WriteLine("SettingsManage-SavePageTitle:ErrorMsg=" + h.ErrorMsg);
                    retJson["code"] = 3;
                    retJson["msg"] = "httperr";
                    return retJson;
                }
                string r = h.Headers["r"];
                if (string.Compare(r, "save ok") == 0)
                {
                    retJson["code"] = 0;
                    retJson["msg"] = "ok";
                }
                else
                {
                    retJson["code"] = 4;
                    retJson["msg"] = "nodata";
                    Console.WriteLine("SettingsManage-SavePageTitle:r=" + r);
                }
            }
            catch (Exception ex)
            {
                retJson["code"] = 5;
                Console.WriteLine("SettingsManage-SavePageTitle:" + ex.ToString());
            }
            finally
            {
                // Runs on every exit path, including the early httperr return.
                wMM.Close();
                mm.Close(); // 关闭MemoryStream对象
            }
            return retJson;
        }

        /// <summary>
        /// Returns code 0 with the decoded object under "settings". It returns 9 when the service
        /// reports no success, and a missing success field also converts to false. It returns 6
        /// when the post, the parsing, the decoding or the cast to JObject throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetLkb(string settings)
        {
            JObject retJson = new JObject();
            string r = "";
            try
            {
                // Unlike SavePageTitle, this uses the full SITEID with its prefix, both in the
                // posted body and as the key argument to DeString.
                string siteid = LRPara.SITEID;
                string url;
                JObject postJson;
                postJson = new JObject();
                postJson["siteid"] = siteid;
                url = SystemPara.LRQA_URL + "api/Client.ashx?action=isopen";
                r = HttpUtil.SendHttpPost(url, postJson.ToString(Formatting.None), false);
                JObject resJson = (JObject)JsonConvert.DeserializeObject(r);
                string userList;
                if (Convert.ToBoolean(resJson["success"]))
                {
                    userList = resJson["info"].ToString();
                    string data = LRPoint.DeString(userList, siteid, EnumLrPointKey.OldSwtKey);
                    JObject dataJson = (JObject)JsonConvert.DeserializeObject(data);
                    retJson["code"] = 0;
                    retJson["settings"] = dataJson;
                }
                else
                {
                    retJson["code"] = 9;
                    return retJson;
                }
                
            }
            catch (Exception ex)
            {
                retJson["code"] = 6;
                Console.WriteLine("SettingsManage-GetLKBAuthData:" + ex.ToString());
                // r starts empty, so this logs an empty value when the post itself threw;
                // otherwise it logs the raw reply that failed to parse or decode.
                Console.WriteLine("SettingsManage-ExceptionValue:" + r);
            }
            return retJson;
        }

        /// <summary>
        /// GetUser, AddUser and DeleteUser each return {success, msg}. success is true only for
        /// resultcode 0, and msg is non-empty only after an empty reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetUser()
        {
            string msg = "";
            bool success = false;
            JObject result = new JObject();
            try
            {
                JObject sendData = new JObject();
                sendData["act"] = "getuser";
                string data = sendData.ToString(Formatting.None);
                string r = LRPara.SWT_INTERNAL_SERVER;
                r = HttpUtil.SendHttpPost(r, data, false);
                // After an empty reply this message is returned and success stays false, whether
                // or not the parse that follows throws. Both the normal path and the catch block
                // write msg and success.
                if (r.Length == 0)
                {
                    msg = "网络异常，无法连接登录服务器！";
                }
                JObject rJson = (JObject)JsonConvert.DeserializeObject(r);
                // Comparing text matches both a numeric 0 and the string "0" in the reply, since
                // JValue.ToString gives "0" for each.
                bool rc = rJson["resultcode"].ToString() == 0.ToString();
                if (rc)
                {
                    // The decoding key "getuser" matches the act that was sent. userlist stores
                    // the decoded text as a string, not as parsed JSON.
                    string userList = LRPoint.DeString(rJson["info"].ToString(), "getuser", EnumLrPointKey.NewSwtKey);
                    success = true;
                    result["userlist"] = userList;
                }
                else
                {
                    Console.WriteLine("SettingsManage-GetUser:r=" + rJson["resultcode"].ToString());
                }
                result["success"] = success;
                result["msg"] = msg;
            }
            catch (Exception ex)
            {
                result["msg"] = msg;
                result["success"] = success;
                System.Console.WriteLine("SettingsManage-GetUser:" + ex.ToString());
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject AddUser(string phone, string pwd, string uname)
        {
            string msg = "";
            bool success = false;
            JObject result = new JObject();
            try
            {
                JObject sendData = new JObject();
                sendData["act"] = "adduser";
                JObject sendInfo = new JObject();
                sendInfo["phone"] = phone;
                sendInfo["pwd"] = pwd;
                sendInfo["uname"] = uname;
                sendInfo["adminphone"] = LRPara.ACCOUNTUSERID;
                sendInfo["sn"] = LRPara.ACCOUNTSN;
                // info is the compact JSON of the new user plus the admin account's id and sn. It
                // is encoded with the act name "adduser" and the new-key mode, and the reply is
                // not decoded.
                sendData["info"] = LRPoint.EnString(sendInfo.ToString(Formatting.None), "adduser", EnumLrPointKey.NewSwtKey);
                string data = sendData.ToString(Formatting.None);
                string r = LRPara.SWT_INTERNAL_SERVER;
                r = HttpUtil.SendHttpPost(r, data, false);
                if (r.Length == 0)
                {
                    msg = "网络异常，无法连接登录服务器！";
                }
                JObject rJson = (JObject)JsonConvert.DeserializeObject(r);
                bool rc = rJson["resultcode"].ToString() == 0.ToString();
                if (rc)
                {
                    success = true;
                }
                else
                {
                    Console.WriteLine("SettingsManage-AddUser:r=" + rJson["resultcode"].ToString());
                }
                result["success"] = success;
                result["msg"] = msg;
            }
            catch (Exception ex)
            {
                result["success"] = success;
                result["msg"] = msg;
                System.Console.WriteLine("SettingsManage-AddUser:" + ex.ToString());
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject DeleteUser(string phone)
        {
            string msg = "";
            bool success = false;
            JObject result = new JObject();
            try
            {
                JObject sendData = new JObject();
                sendData["act"] = "deleteuser";
                JObject sendInfo = new JObject();
                sendInfo["phone"] = phone;
                sendInfo["adminphone"] = LRPara.ACCOUNTUSERID;
                sendInfo["sn"] = LRPara.ACCOUNTSN;
                // Built the same way as in AddUser, but with the key "deleteuser" and only the
                // phone of the user to remove.
                sendData["info"] = LRPoint.EnString(sendInfo.ToString(Formatting.None), "deleteuser", EnumLrPointKey.NewSwtKey);
                string data = sendData.ToString(Formatting.None);
                string r = LRPara.SWT_INTERNAL_SERVER;
                r = HttpUtil.SendHttpPost(r, data, false);
                if (r.Length == 0)
                {
                    msg = "网络异常，无法连接登录服务器！";
                }
                JObject rJson = (JObject)JsonConvert.DeserializeObject(r);
                bool rc = rJson["resultcode"].ToString() == 0.ToString();
                if (rc)
                {
                    success = true;
                }
                else
                {
                    Console.WriteLine("SettingsManage-DeleteUser:r=" + rJson["resultcode"].ToString());
                }
                result["success"] = success;
                result["msg"] = msg;
            }
            catch (Exception ex)
            {
                result["success"] = success;
                result["msg"] = msg;
                System.Console.WriteLine("SettingsManage-DeleteUser:" + ex.ToString());
            }
            return result;
        }
    }
}
