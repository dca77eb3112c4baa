/*
 * These methods send account settings to a remote server and handle a JSON security-data store,
 * always returning a JObject status and never throwing. The two WeChat-binding methods build an
 * inner payload from the account id, serial number and an argument. That payload passes through
 * LRPoint.EnString with the action name, and the result is wrapped in an outer object that carries
 * the action in plain form. The envelope is posted to LRPara.SWT_INTERNAL_SERVER, and a reply with
 * resultcode "0" means success. The two security-data methods delegate to PeldetraManager and map
 * its JSON reply onto numeric codes.
 */
using ObdaNor;
using System;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.Management;
using System.Security.Cryptography;
using Net.HtmlUI;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Microsoft.Win32;

using System.Net.Sockets;
namespace SyvoNo
{
    public partial class SettingsManage
    {
        #region DeleteWXBind

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject DeleteWXBind(string phone)//反绑定微信
        {
            string strMsg = "";
            bool bolOk = false;
            // jpInfo is the outgoing envelope and jpResult is the caller's reply. Both are created
            // before the try so the catch can still fill jpResult.
            JObject jpInfo = new JObject(), jpResult = new JObject();
            try
            {
                jpInfo.Add("act", "delete_wxverify");
                JObject jpData = new JObject();
                jpData.Add("adminphone", LRPara.ACCOUNTUSERID);
                jpData.Add("sn", LRPara.ACCOUNTSN);
                jpData.Add("phone", phone);

                // The action string is used twice: as the plain "act" and as an argument to
                // EnString alongside the NewSwtKey selector. The two must stay identical.
                jpInfo.Add("info", LRPoint.EnString(JsonConvert.SerializeObject(jpData, Formatting.None), "delete_wxverify", EnumLrPointKey.NewSwtKey));
                string strInfo = JsonConvert.SerializeObject(jpInfo, Formatting.None);
                string strUrl = LRPara.SWT_INTERNAL_SERVER;
                string strRst = HttpUtil.SendHttpPost(strUrl, strInfo, false);
                // An empty reply only sets the message; execution continues, and if the
                // reply cannot be parsed, the catch block returns this network message with
                // success false.
                if (string.IsNullOrEmpty(strRst))
                {
                    strMsg = "网络异常，无法连接登录服务器！";
                }
                JObject jpRst = (JObject)JsonConvert.DeserializeObject(strRst);
                // A reply without resultcode makes the indexer return null, so ToString throws and
                // the catch reports success false. A nonzero code is only logged, and msg stays
                // empty.
                if (jpRst["resultcode"].ToString() != "0")
                {
                    MyDeBug.debug("SettingsManage-DeleteWXBind:r=" + jpRst["resultcode"].ToString());
                }
                else
                {
                    bolOk = true;
                }
                // success is true only when resultcode is exactly "0".
                jpResult.Add("success", bolOk);
                jpResult.Add("msg", strMsg);
            }
            catch (Exception em)
            {
                jpResult.Add("success", bolOk);
                jpResult.Add("msg", strMsg);
                MyDeBug.debug("SettingsManage-DeleteWXBind:" + em.ToString());
            }
            return jpResult;
        }
        #endregion


        #region UpdateAccountisforceWxBind

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject UpdateAccountisforceWxBind(int isforcewxbind)//企业设置强制微信绑定
        {
            string strMsg = "";
            bool bolOk = false;
            JObject jpInfo = new JObject(), jpResult = new JObject();
            try
            {
                jpInfo.Add("act", "updateaccountisforcewxbind");
                JObject jpData = new JObject();
                jpData.Add("phone", LRPara.ACCOUNTUSERID);
                jpData.Add("sn", LRPara.ACCOUNTSN);
                // The integer is sent unchanged; only the local flag below reduces it to a
                // boolean.
                jpData.Add("isforcewxbind", isforcewxbind);
                string strInfo = "";
                jpInfo.Add("info", LRPoint.EnString(JsonConvert.SerializeObject(jpData, Formatting.None), "updateaccountisforcewxbind", EnumLrPointKey.NewSwtKey));
                strInfo = JsonConvert.SerializeObject(jpInfo, Formatting.None);


                string strUrl = LRPara.SWT_INTERNAL_SERVER;
                string strRst = HttpUtil.SendHttpPost(strUrl, strInfo, false);
                if (string.IsNullOrEmpty(strRst))
                {
                    strMsg = "网络异常，无法连接登录服务器！";
                }
                // An empty or unparsable reply behaves as in DeleteWXBind: the catch returns
                // success false with the network message.
                JObject jpRst = (JObject)JsonConvert.DeserializeObject(strRst);
                if (jpRst["resultcode"].ToString() != "0")
                {
                    MyDeBug.debug("SettingsManage-UpdateAccountisforceWxBind:r=" + jpRst["resultcode"].ToString());
                }
                else
                {
                    // From here on the change has been accepted. The local flag is updated first,
                    // then other processes are told through a process message carrying action
                    // "set_company_isforcewxbind" and the raw integer.
                    bolOk = true;
                    JObject jpWebSocket = new JObject();
                    jpWebSocket.Add("action", "set_company_isforcewxbind");
                    jpWebSocket.Add("text", isforcewxbind);
                    // Any nonzero value means forced, so 1 or 2 give true and only 0 gives false.
                    if (isforcewxbind == 0)
                    {
                        LRPara.ISFORCEWXBIND = false;
                    }
                    else
                    {
                        LRPara.ISFORCEWXBIND = true;
                    }
                    ProcessMessage processMessage = new ProcessMessage();
                    processMessage.msgtype = "SyvoNo";
                    processMessage.msgtext = (string)JsonConvert.SerializeObject(jpWebSocket);
                    // The first three characters of SITEID are dropped and the rest is parsed as
                    // an integer, so "abc0042" becomes "0042", then 42, then "42". A SITEID that
                    // is shorter than three characters or has a non-numeric rest throws here.
                    // Because bolOk and ISFORCEWXBIND are already set, the catch then returns
                    // success true without sending.
                    processMessage.sendid = Convert.ToInt32(LRPara.SITEID.Remove(0, 3)).ToString();
                    global::SyvoNo.SendProcessMessage.Send(processMessage);
                }
                jpResult.Add("success", bolOk);
                jpResult.Add("msg", strMsg);
            }
            catch (Exception em)
            {
                jpResult.Add("success", bolOk);
                jpResult.Add("msg", strMsg);
                MyDeBug.debug("SettingsManage-UpdateAccountisforceWxBind:" + em.ToString());
            }
            return jpResult;
        } 
        #endregion


        #region 安全包数据处理
        /// <summary>
        /// 获取安全包数据
        /// </summary>
        /// <returns>code、msg 及数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject MisaToSecurityData_Get()
        {
            // Codes returned: 0 with data, 1 for an empty store reply, 2 for an unreadable reply,
            // 3 for success missing or false, 4 for an exception outside parsing, and 5 for empty
            // data.
            JObject jsonResult = new JObject();
            try
            {
                string strJson = PeldetraManager.MisaToSecurityData_Get();
                if (string.IsNullOrEmpty(strJson))
                {
                    jsonResult.Add("code", 1);//空
                    jsonResult.Add("msg", "nodata");
                }
                else
                {
                    JObject dataResult = new JObject();
                    try
                    {
                        // A parse failure or a top-level value that is not an object is caught
                        // here and reported prinolia 2 instead of code 4.
                        dataResult = (JObject)JsonConvert.DeserializeObject(strJson);
                        // Convert.ToBoolean works on the token's value. A success that cannot be
                        // converted, such as a nested object, throws into the inner catch and
                        // gives code 2 rather than 3.
                        if (dataResult != null && dataResult["success"] != null && Convert.ToBoolean(dataResult["success"]))
                        {
                            // data counts as empty when it is missing, has empty text, or is the
                            // empty object. For example, {"success":true,"data":{}} gives code 5,
                            // while an empty array "[]" passes and is returned as code 0.
                            if (dataResult["data"] != null && !string.IsNullOrEmpty(dataResult["data"].ToString()) && dataResult["data"].ToString() != "{}")
                            {
                                jsonResult.Add("code", 0);
                                jsonResult.Add("msg", "ok");
                                // Only the data token goes back to the caller; the success flag of
                                // the store reply is not copied.
                                jsonResult.Add("data", dataResult["data"]);
                            }
                            else
                            {
                                jsonResult.Add("code", 5);//数据文本为空
                                jsonResult.Add("msg", "dataempty");
                            }
                        }
                        else
                        {
                            jsonResult.Add("code", 3);
                            jsonResult.Add("msg", "changedatanodata");
                        }
                    }
                    catch
                    {
                        jsonResult.Add("code", 2);//文本格式错误
                        jsonResult.Add("msg", "changedataerr"); 
                    }
                }
            }
            catch (Exception em)
            {
                // Reached when the PeldetraManager call itself throws, since parse and conversion
                // failures are handled by the inner catch.
                jsonResult.Add("code", 4);//异常
                jsonResult.Add("msg", "error");
                MyDeBug.debug("SettingsManage-MisaToSecurityData_Get:" + em.ToString());
            }
            return jsonResult;//返回设置结果
        }
        /// <summary>
        /// 保存安全包数据
        /// </summary>
        /// <param name="paramData">要保存的内容</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject MisaToSecurityData_Set(string paramData)
        {
            // Codes here differ from the getter: 5 means the argument was null or empty, 1 an
            // empty reply, 2 an unreadable reply, 3 a refused or unmarked save, and 4 an
            // exception.
            JObject jsonResult = new JObject();
            try
            {
                // For null or empty input PeldetraManager is not called at all.
                if (string.IsNullOrEmpty(paramData))
                {
                    jsonResult.Add("code", 5);//参数错误
                    jsonResult.Add("msg", "paramerr");

                }
                else
                {
                    // The data goes to the security service; its reply decides the code.
                    string strJson = PeldetraManager.MisaToSecurityData_Set(paramData);


                    if (string.IsNullOrEmpty(strJson))
                    {
                        jsonResult.Add("code", 1);//无数据
                        jsonResult.Add("msg", "nodataerr");
                    }
                    else
                    {
                        JObject dataResult = new JObject();
                        try
                        {
                            dataResult = (JObject)JsonConvert.DeserializeObject(strJson);
                            // Unlike the getter, a missing success and a false success both give
                            // code 3, and no data field is checked.
                            if (dataResult != null && dataResult["success"] != null )
                            {
                                if (Convert.ToBoolean(dataResult["success"]))
                                {
                                    jsonResult.Add("code", 0);
                                    jsonResult.Add("msg", "ok");
                                }
                                else
                                {
                                    jsonResult.Add("code", 3);
                                    jsonResult.Add("msg", "setdataerr");
                                }
                            }
                            else
                            {
                                jsonResult.Add("code", 3);
                                jsonResult.Add("msg", "setdataerr");
                            }
                        }
                        catch
                        {
                            // Covers an unparsable reply, a top-level value that is not an object,
                            // and a success value Convert.ToBoolean cannot read.
                            jsonResult.Add("code", 2);//文本格式错误
                            jsonResult.Add("msg", "changedataerr");
                        }
                    }
                }
            }
            catch (Exception em)
            {
                // Only a throw from PeldetraManager.MisaToSecurityData_Set reaches this catch.
                jsonResult.Add("code", 4);//异常
                jsonResult.Add("msg", "error");
                MyDeBug.debug("SettingsManage-MisaToSecurityData_Set:" + em.ToString());
            }
            return jsonResult;
        }
        #endregion

    }
}
