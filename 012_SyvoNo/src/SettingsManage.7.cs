/*
 * Writes keyword statistics to an Excel file, or calls remote services over HTTP and turns their
 * replies into a small JObject or a bool. ExportKeyword parses a JSON array of rows and writes
 * them through NPOIHelper, while Getflowing posts a JSON body to the keyword log service and
 * repackages its paged reply. The other four methods build a wwHttp form post that carries the
 * site, user and sn values from LRPara, add a tick-count _t query parameter, and decide the
 * outcome from the reply's IsError flag. The JObject results report a numeric code: 0 for success,
 * 3 for a transport error, 4 for a non-object reply, 5 for a server-side error, and 6 for an
 * exception; ExportKeyword also uses 1 when there are no rows.
 */
using HistoryRecord.Common.Http;
using NPOIHelper = ObviNor.Common.NPOIHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace SyvoNo
{
    public partial class SettingsManage
    {
        /// <summary>
        /// 导出关键词表格
        /// </summary>
        /// <param name="strDate"></param>
        public JObject ExportKeyword(string strDate, string FileName)
        {
            // The result carries only a "code" value.
            JObject json = new JObject();

            // This parse runs before the try block, so input that is not a JSON array throws to
            // the caller instead of becoming code 6.
            JArray rows = JArray.Parse(strDate);

            NPOIHelper npoiHelper = new NPOIHelper();
            try
            {
                #region 写入Excel
                //xlsx文件名                
                npoiHelper.SaveFile = FileName;

                // With an empty array, no file is written and the method returns code 1.
                if (rows.Count > 0)
                {
                    int total = 0;
                    // Holds the indices of rows whose key is empty, so those rows can be written
                    // after all keyed rows.
                    JArray NullRow = new JArray();
                    int npoiRowIndex = 1;//从第1行开始写入，0行已有头
                    for (int i = 0; i < rows.Count; i++)
                    {
                        // The total includes every row, even blank-key ones. A count that is not
                        // numeric throws and ends in the outer catch with code 6. Example: counts
                        // 3, 5 and 2 give a header of "次数(10)".
                        total += Convert.ToInt32(rows[i]["count"].ToString());

                        if (rows[i]["key"].ToString() == "")
                        {
                            NullRow.Add(i);
                        }
                        else
                        {
                            // Column 0 holds a 1-based sequence number. It equals the sheet row
                            // index because row 0 is the header.
                            npoiHelper.WriteToCell("sheet1", npoiRowIndex, 0, npoiRowIndex.ToString());
                            npoiHelper.WriteToCell("sheet1", npoiRowIndex, 1, rows[i]["date"].ToString());
                            npoiHelper.WriteToCell("sheet1", npoiRowIndex, 2, rows[i]["key"].ToString());
                            npoiHelper.WriteToCell("sheet1", npoiRowIndex, 3, rows[i]["count"].ToString());
                            npoiRowIndex++;
                        }
                    }

                    // The header is written after the loop because the count column's title
                    // includes the total, which is known only once every row has been read.
                    npoiHelper.WriteToCell("sheet1", 0, 0, "序号");
                    npoiHelper.WriteToCell("sheet1", 0, 1, "报表日期");
                    npoiHelper.WriteToCell("sheet1", 0, 2, "关键词");
                    npoiHelper.WriteToCell("sheet1", 0, 3, "次数(" + total.ToString() + ")");

                    // Blank-key rows are appended after the keyed rows, with numbering continuing
                    // from there and "空" in the keyword column. Example: rows A(3), ""(5), B(2)
                    // become sheet rows 1 A, 2 B, 3 空.
                    for (int i = 0; i < NullRow.Count; i++)
                    {
                        npoiHelper.WriteToCell("sheet1", npoiRowIndex, 0, npoiRowIndex.ToString());
                        // The stored index is a JToken, so it is turned back into an int through
                        // its string form.
                        npoiHelper.WriteToCell("sheet1", npoiRowIndex, 1, rows[Convert.ToInt32(NullRow[i].ToString())]["date"].ToString());
                        npoiHelper.WriteToCell("sheet1", npoiRowIndex, 2, "空");
                        npoiHelper.WriteToCell("sheet1", npoiRowIndex, 3, rows[Convert.ToInt32(NullRow[i].ToString())]["count"].ToString());
                        npoiRowIndex++;
                    }

                    #region 更新结果
                    // A failed save also yields code 6, but it is logged here without the method
                    // prefix used by the outer catch.
                    try
                    {
                        npoiHelper.SaveAsFile();
                        json["code"] = 0;
                    }
                    catch (Exception ex)
                    {
                        json["code"] = 6;
                        MyDeBug.debug(ex.ToString());
                    }
                    #endregion

                }
                else
                {
                    json["code"] = 1;
                }
                #endregion
            }
            catch (Exception ex)
            {
                json["code"] = 6;
                MyDeBug.debug("SettingsManage-ExportKeyword:" + ex.ToString());
            }

            return json;
        }

        /// <summary>
        /// 获取访问统计明细
        /// </summary>
        /// <param name="strDate"></param>
        /// <returns></returns>
        public JObject Getflowing(string strDate)
        {
            JObject json = new JObject();

            try
            {
                // strDate must be a JSON object holding starttime, endtime, pageIndex and
                // pageSize. A missing field or a non-object value throws and ends in the catch
                // with success false.
                JObject dic = (JObject)JsonConvert.DeserializeObject(strDate);

                string siteid = (string)LRPara.SITEID;

                JObject data = new JObject();
                data["siteid"] = siteid;
                data["starttime"] = dic["starttime"].ToString();
                data["endtime"] = dic["endtime"].ToString();
                // The paging values are passed on as tokens, unchanged, under lowercase key names.
                data["pageindex"] = dic["pageIndex"];
                data["pagesize"] = dic["pageSize"];

                string url = SystemPara.Point_URL + "Services/KeyLog.ashx?action=get";
                // The request body is the compact, single-line JSON form of data.
                string strJson = HttpUtil.SendHttpPost(url, data.ToString(Newtonsoft.Json.Formatting.None), false);

                JObject json1 = (JObject)JsonConvert.DeserializeObject(strJson);


                // A reply without a usable boolean success value throws and is handled by the
                // catch below.
                if ((bool)json1["success"])
                {
                    JObject info = new JObject();

                    // list and error are turned into strings, so the caller receives the list as
                    // JSON text to parse again. total and totalPage are copied as tokens.
                    info["list"] = json1["list"].ToString();
                    info["error"] = json1["error"].ToString();
                    info["success"] = json1["success"];
                    info["total"] = json1["total"];
                    info["totalPage"] = json1["totalPage"];
                    json["settings"] = info;

                    json["success"] = true;
                }
                else
                {
                    // On a service-reported failure, no "settings" key is added and the service's
                    // error text is logged.
                    json["success"] = false;
                    MyDeBug.debug("SettingsManage-CreateQrcode:" + json1["error"].ToString());
                }
            }
            catch (Exception ex)
            {
                json["success"] = false;
                MyDeBug.debug("SettingsManage-GetNickname:" + ex.ToString());
            }
            return json;
        }

        /// <summary>
        /// 发送验证码方法
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        public JObject BindAdminSendCode(string mobile)
        {
            // Receives "code", plus "msg" when the service reports an error.
            JObject json = new JObject();
            try
            {
                wwHttp ph = new wwHttp();
                ph.PostMode = 2;
                ph.KeepAlive = true;
                ph.AddPostKey("act", "clientsend");
                ph.AddPostKey("siteid", LRPara.SITEID);
                ph.AddPostKey("oname", LRPara.USERID);
                ph.AddPostKey("sn", LRPara.SN);
                ph.AddPostKey("mobile", mobile);

                // The tick count makes each request URL different.
                string url = SystemPara.SmsAuth_URL + "API/Send.ashx?_t=" + DateTime.Now.Ticks.ToString();
                string str = ph.GetUrl(url);

                // A transport failure is detected before any parsing, so str is never read in that
                // case and the result is code 3.
                if (ph.Error)
                {
                    MyDeBug.debug("SettingsManage-BindAdminSendCode:ErrorMsg=" + ph.ErrorMsg);
                    json["code"] = 3;
                    return json;
                }

                // "as" turns a non-object reply, such as a JSON array, into null, which is
                // reported prinolia 4 rather than thrown.
                JObject jsonObject = JsonConvert.DeserializeObject(str) as JObject;
                if (jsonObject == null)
                {
                    json["code"] = 4;
                    return json;
                }
                // The request succeeds only when IsError reads false. Otherwise the service's
                // Message is returned in msg with code 5, and the raw reply is logged.
                bool isError = CheckData.Check_Bool(jsonObject["IsError"]);
                if (!isError)
                {
                    json["code"] = 0;
                }
                else
                {
                    MyDeBug.debug("SettingsManage-BindAdminSendCode:json=" + str);
                    json["code"] = 5;
                    json["msg"] = CheckData.Check_String(jsonObject["Message"]);
                }
            }
            catch (Exception ex)
            {
                json["code"] = 6;
                MyDeBug.debug("SettingsManage-BindAdminSendCode:" + ex.ToString());
            }
            return json;
        }

        /// <summary>
        /// 验证验证码
        /// </summary>
        /// <param name="vcode"></param>
        /// <param name="admin"></param>
        /// <param name="mobile"></param>
        /// <returns></returns>
        public JObject BindAdminBind(string vcode, string admin, string mobile)
        {
            // Uses the same request and result-code scheme as BindAdminSendCode, but with act set
            // to clientbind and with the vcode and admin values added to the post.
            JObject json = new JObject();
            try
            {
                wwHttp ph = new wwHttp();
                ph.PostMode = 2;
                ph.KeepAlive = true;
                ph.AddPostKey("act", "clientbind");
                ph.AddPostKey("siteid", LRPara.SITEID);
                ph.AddPostKey("oname", LRPara.USERID);
                ph.AddPostKey("sn", LRPara.SN);
                ph.AddPostKey("mobile", mobile);
                ph.AddPostKey("vcode", vcode);
                ph.AddPostKey("admin", admin);


                string url = SystemPara.SmsAuth_URL + "API/Send.ashx?_t=" + DateTime.Now.Ticks.ToString();
                string str = ph.GetUrl(url);
                if (ph.Error)
                {
                    MyDeBug.debug("SettingsManage-BindAdminBind:ErrorMsg=" + ph.ErrorMsg);
                    json["code"] = 3;
                    return json;
                }

                // "as" turns a reply that is not a JSON object into null, which produces code 4
                // rather than an exception.
                JObject jsonObject = JsonConvert.DeserializeObject(str) as JObject;
                if (jsonObject == null)
                {
                    json["code"] = 4;
                    return json;
                }

                // The result is code 0 only when IsError reads false; otherwise it is code 5 with
                // the service's Message.
                bool isError = CheckData.Check_Bool(jsonObject["IsError"]);
                if (!isError)
                {
                    json["code"] = 0;
                }
                else
                {
                    MyDeBug.debug("SettingsManage-BindAdminBind:json=" + str);
                    json["code"] = 5;
                    json["msg"] = CheckData.Check_String(jsonObject["Message"]);
                }
            }
            catch (Exception ex)
            {
                json["code"] = 6;
                MyDeBug.debug("SettingsManage-BindAdminBind:" + ex.ToString());
            }
            return json;
        }

        /// <summary>
        /// 修改昵称
        /// </summary>
        /// <param name="onames"></param>
        /// <returns></returns>
        public bool UpdateBindNames(Dictionary<string, string> onames)
        {
            // Starts as false, so any exception caught below also returns false.
            bool bRet = false;
            try
            {
                wwHttp ph = new wwHttp();
                ph.PostMode = 2;
                ph.KeepAlive = true;
                ph.AddPostKey("act", "updatebindnames");
                ph.AddPostKey("siteid", LRPara.SITEID);
                ph.AddPostKey("oname", LRPara.USERID);
                ph.AddPostKey("sn", LRPara.SN);
                string strPost = string.Empty;
                // Each pair is written as key, a comma, then value, followed by a period. For
                // example, {"a":"x","b":"y"} gives "a,x.b,y.", and an empty dictionary sends an
                // empty string.
                foreach (var on in onames)
                {
                    strPost += on.Key + "," + on.Value + ".";
                }
                ph.AddPostKey("str", strPost);
                // Unlike the bind methods, this request goes to the OAuth_URL LRCheck endpoint.
                string url = SystemPara.OAuth_URL + "API/LRCheck.ashx?_t=" + DateTime.Now.Ticks.ToString();
                string json = ph.GetUrl(url);
                if (ph.Error)
                {
                    MyDeBug.debug("SettingsManage-UpdateBindNames:ErrorMsg=" + ph.ErrorMsg);
                    return false;
                }

                // A reply that is not a JSON object returns false without being logged.
                JObject jObject = JsonConvert.DeserializeObject(json) as JObject;
                if (jObject == null)
                {
                    return false;
                }
                // Success requires IsError to read false; otherwise the raw reply is logged and
                // the method returns false.
                bool Error = CheckData.Check_Bool(jObject["IsError"]);
                if (!Error)
                {
                    bRet = true;
                }
                else
                {
                    MyDeBug.debug("SettingsManage-UpdateBindNames:json=" + json);
                    bRet = false;
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, so bRet stays false.
                MyDeBug.debug("SettingsManage-UpdateBindNames:" + ex.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// 删除昵称
        /// </summary>
        /// <param name="onames"></param>
        /// <returns></returns>
        public bool DeleteBindNames(List<string> onames)
        {
            // Starts as false, so a caught exception returns false.
            bool bRet = false;
            try
            {
                wwHttp ph = new wwHttp();
                ph.PostMode = 2;
                ph.KeepAlive = true;
                ph.AddPostKey("act", "delbindnames");
                ph.AddPostKey("siteid", LRPara.SITEID);
                ph.AddPostKey("oname", LRPara.USERID);
                ph.AddPostKey("sn", LRPara.SN);
                string strPost = string.Empty;
                // Every name is followed by a comma, so ["a","b"] becomes "a,b," and an empty list
                // sends an empty string.
                foreach (var on in onames)
                {
                    strPost += on + ",";
                }
                ph.AddPostKey("str", strPost);
                // Posts to the same LRCheck endpoint as UpdateBindNames, with act set to
                // delbindnames.
                string url = SystemPara.OAuth_URL + "API/LRCheck.ashx?_t=" + DateTime.Now.Ticks.ToString();
                string json = ph.GetUrl(url);
                if (ph.Error)
                {
                    MyDeBug.debug("SettingsManage-DeleteBindNames:ErrorMsg=" + ph.ErrorMsg);
                    return false;
                }

                // A reply that is not a JSON object returns false without being logged.
                JObject jObject = JsonConvert.DeserializeObject(json) as JObject;
                if (jObject == null)
                {
                    return false;
                }
                // Success requires IsError to read false; otherwise the raw reply is logged.
                bool Error = CheckData.Check_Bool(jObject["IsError"]);
                if (!Error)
                {
                    bRet = true;
                }
                else
                {
                    MyDeBug.debug("SettingsManage-DeleteBindNames:json=" + json);
                    bRet = false;
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SettingsManage-DeleteBindNames:" + ex.ToString());
            }
            return bRet;
        }
    }
}
