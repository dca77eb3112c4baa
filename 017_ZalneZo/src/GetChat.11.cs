/*
 * Gives a page in the embedded browser methods that load a visitor's archive forms, a paged user
 * list and chat history from the archives server. Each public method hands off to a private async
 * void worker and returns before any response arrives, so results reach the page only through
 * JavaScript run in the HELPERTOOL frame. Each request method builds JSON, encrypts it with
 * PublicClass.EnString, posts it on a Task.Run to swtArchivesServerurl plus /method_json_upgrade_v
 * with timeout argument 60000, checks result_code and decrypts the matching result field with
 * PublicClass.DeString. Exceptions are logged through MyDebug and swallowed, and the finally
 * blocks still run the page's JavaScript.
 */
using ZalneZo.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace ZalneZo
{
    /// <summary>
    /// 前端获取聊天记录
    /// </summary>
    public partial class GetChat : JSObject
    {
        /// <summary>
        /// Loads one page of users for the visitor and hands the decrypted result to the page's
        /// getusers2 function. Because it is async void, the caller in getusers cannot await it or
        /// see its exceptions.
        /// </summary>
        private async void RequestUser(int page, string visitorid, string peldetra_source)
        {
            // Both the try and the catch end in break, so the body runs exactly once.
            while (true)
            {
                // The outer catch only sees exceptions that escape the inner try, mainly a throw
                // from ExecuteJavaScript in the finally below; it ends the method without logging.
                try
                {
                    // Stays empty unless the server answers with result_code "0", so getusers2
                    // receives '' on any failure.
                    string req = string.Empty;
                    string result_code = string.Empty;
                    try
                    {
                        JObject json2 = new JObject();
                        // The request body is built by string concatenation, so visitorid and
                        // peldetra_source go in unescaped. For page = 3 it asks for pageindex 3 with
                        // pagesize 20, which is records 41 to 60. zt is the numeric value of
                        // PublicData.Instance.page.
                        json2.Add("getUsersByTab2", PublicClass.EnString(("{\"userid\":\"" + PublicData.Instance.InitData.Userid + "\",\"siteid\":\"" + PublicData.Instance.InitData.Siteid + "\",\"pagesize\":20,\"pageindex\":" + page + ",\"visitorid\":\"" + visitorid + "\","+ ((string.IsNullOrEmpty(peldetra_source)) ? "false" : "true") + ",\"peldetra_source\":\""+ peldetra_source + "\""+ ",\"zt\":\"" + ((int)PublicData.Instance.page) + "\"}"), "x_6Hm1RXbqE40WsBNHmr", EnumLrPointKey.ArchivesServer));

                        // The encrypted inner object is serialised and encrypted a second time,
                        // then sent as a form-style name=value body under that same field name.
                        string postData = ("x_6Hm1RXbqE40WsBNHmr=" + PublicClass.EnString(json2.ToString(), "x_6Hm1RXbqE40WsBNHmr", EnumLrPointKey.ArchivesServer));

                        // Task.Run moves the blocking post off the calling thread; the await
                        // resumes here once the response string or an exception comes back.
                        Task<string> task = Task.Run(() => HttpUtil.SendHttpPost(PublicData.Instance.InitData.swtArchivesServerurl + "/method_json_upgrade_v", postData, 60000));
                        string result = await task;

                        if (!string.IsNullOrEmpty(result))
                        {
                            // A non-object JSON reply makes this cast throw; the catch logs it and
                            // req stays empty.
                            JObject o = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(result);
                            if (o != null && o.ContainsKey("result_code"))
                            {
                                if (o["result_code"].ToString() == "0")
                                {
                                    // Unlike the other two requests, this decrypt passes Userid,
                                    // not Siteid, as its second argument.
                                    req = PublicClass.DeString(o["getuserResult"].ToString(), PublicData.Instance.InitData.Userid, EnumLrPointKey.ArchivesServer);
                                }
                                else
                                {
                                    result_code = "发生错误";
                                }
                            }
                            else
                            {
                                result_code = "返回字段不包含result_code";
                            }
                        }
                        else
                        {
                            result_code = "返回值为空";
                        }
                    }
                    catch (Exception e) { MyDebug.debug("", e); }
                    finally
                    {
                        // JavaScriptStringEncode escapes quotes and control characters so req fits
                        // inside the single-quoted JS argument.
                        pForm.Chromium.Browser.GetFrame("HELPERTOOL").ExecuteJavaScript("getusers2('" + HttpUtility.JavaScriptStringEncode(req) + "');");
                    }

                    break;
                }
                catch (Exception e)
                {
                    break;
                }
            }
        }



        /// <summary>
        /// Entry point from the page. The same para JSON is deserialised into both form types, so
        /// each keeps only the properties it declares. The worker then fills them from the server
        /// before the page sees them.
        /// </summary>
        public void get(string visitorid, string peldetra_source, string para)
        {
            UpdateVisitorArchives_json_input updateVisitorArchives_Json_Input = (UpdateVisitorArchives_json_input)Newtonsoft.Json.JsonConvert.DeserializeObject(para, typeof(UpdateVisitorArchives_json_input));
            SetCustomerColor_json_input setCustomerColor_Json_Input = (SetCustomerColor_json_input)Newtonsoft.Json.JsonConvert.DeserializeObject(para, typeof(SetCustomerColor_json_input));

            // Not awaited: the async void overload runs on, and get returns once that call reaches
            // its first await.
            GetChatStatus(visitorid, peldetra_source, updateVisitorArchives_Json_Input, setCustomerColor_Json_Input);
        }

        /// <summary>
        /// 获取顾客状态
        /// </summary>
        /// <param name="visitorid">顾客编号</param>
        /// <param name="peldetra_source">顾客编号开关</param>
        /// <returns>状态信息</returns>
        private async Task<string> GetChatStatus(string visitorid, string peldetra_source)
        {
            // Returned as is; an empty string tells the caller that no status was obtained.
            string req = string.Empty;
            string result_code = string.Empty;
            try
            {
                // Unlike the other requests, this body is raw JSON with a "key" field and the
                // encrypted "getstatus" payload, not a name=value form body.
                JObject json = new JObject();
                json.Add("key", "x_6Hm1RXbqE40WsBNHmr");
                JObject json1 = new JObject();
                json1.Add("userid", PublicData.Instance.InitData.Userid);
                json1.Add("sn", PublicData.Instance.sn);
                json1.Add("siteid", PublicData.Instance.InitData.Siteid);
                // The field is spelt visterid here, while the other requests use visitorid.
                json1.Add("visterid", visitorid);
                // The server gets a mode name, not the value itself: "visterid" when peldetra_source is
                // empty, otherwise the literal "peldetra_source".
                if (string.IsNullOrEmpty(peldetra_source))
                {
                    json1.Add("peldetra_source", "visterid");
                }
                else
                {
                    json1.Add("peldetra_source", "peldetra_source");
                }
                // Formatting.None serialises without whitespace, so the encrypted text covers
                // compact JSON.
                json.Add("getstatus", PublicClass.EnString(json1.ToString(Formatting.None), "x_6Hm1RXbqE40WsBNHmr", EnumLrPointKey.ArchivesServer));

                Task<string> task = Task.Run(() => HttpUtil.SendHttpPost(PublicData.Instance.InitData.swtArchivesServerurl + "/method_json_upgrade_v", json.ToString(Formatting.None), 60000));
                string result = await task;

                if (!string.IsNullOrEmpty(result))
                {
                    // JObject.Parse throws on malformed or non-object JSON; the catch logs it and
                    // an empty string is returned.
                    JObject o = JObject.Parse(result);
                    if (o != null && o.ContainsKey("result_code"))
                    {
                        if (o["result_code"].ToString() == "0")
                        {
                            // The decrypted text is expected to be a JSON array of archive
                            // records; the overload below parses it with JArray.Parse.
                            req = PublicClass.DeString(o["getstatus"].ToString(), PublicData.Instance.InitData.Siteid, EnumLrPointKey.ArchivesServer);
                        }
                        else
                        {
                            result_code = "result_code";
                        }
                    }
                    else
                    {
                        result_code = "返回字段不包含result_code";
                    }
                }
                else
                {
                    result_code = "返回值为空";
                }
            }
            catch (Exception e) { MyDebug.debug("", e); }
            finally
            {
                // Runs on success and failure alike, so the page's loading indicator is cleared
                // before the caller sends the forms.
                pForm.Chromium.Browser.GetFrame("HELPERTOOL").ExecuteJavaScript("hideLoading();");
            }
            return req;
        }

        /// <summary>
        /// Fills the two forms from the status records and then always sends them, with a fixed
        /// colour list, to set_info_for_upgrade_archives.
        /// </summary>
        private async void GetChatStatus(string visitorid, string peldetra_source, UpdateVisitorArchives_json_input updateVisitorArchives_Json_Input, SetCustomerColor_json_input setCustomerColor_Json_Input)
        {
            try
            {
                string req = await GetChatStatus(visitorid, peldetra_source);
                if (!string.IsNullOrEmpty(req))
                {
                    // Parse failure, or an element that is not a JSON object, throws into the
                    // catch; the forms then go to the page as deserialised from para.
                    JArray array = JArray.Parse(req);
                    foreach(JObject j in array)
                    {
                        // Only records with both ArchiveID and ID are copied. When several match,
                        // each overwrites the same two objects, so the last one wins.
                        if (j.ContainsKey("ArchiveID") && j.ContainsKey("ID"))
                        {
                            updateVisitorArchives_Json_Input.userid = PublicData.Instance.InitData.Userid;
                            updateVisitorArchives_Json_Input.siteid = PublicData.Instance.InitData.Siteid;
                            // Indexing a missing key gives null and ToString throws; the loop then
                            // stops in the catch and the forms are sent half filled.
                            updateVisitorArchives_Json_Input.visitorid = j["ID"].ToString();
                            updateVisitorArchives_Json_Input.name = j["Nick"].ToString();
                            updateVisitorArchives_Json_Input.mobile = j["Phone"].ToString();
                            updateVisitorArchives_Json_Input.wxcode = j["Code"].ToString();
                            updateVisitorArchives_Json_Input.guishuoperator = j["Oper"].ToString();
                            updateVisitorArchives_Json_Input.remark = j["Note"].ToString();
                            updateVisitorArchives_Json_Input.qq = j["QQ"].ToString();
                            updateVisitorArchives_Json_Input.email = j["Email"].ToString();
                            updateVisitorArchives_Json_Input.tag = j["Tag"].ToString();
                            updateVisitorArchives_Json_Input.age = j["Age"].ToString();
                            updateVisitorArchives_Json_Input.sex = j["Sex"].ToString();


                            // The raw peldetra_source is stored here, while GetChatStatus sent
                            // only the mode name "visterid" or "peldetra_source".
                            updateVisitorArchives_Json_Input.peldetra_source = peldetra_source;
                            updateVisitorArchives_Json_Input.quick = "1";
                            updateVisitorArchives_Json_Input.savetype = "update";
                            updateVisitorArchives_Json_Input.zt = ((int)PublicData.Instance.page).ToString();
                            updateVisitorArchives_Json_Input.tableName = "";

                            // The colour form gets ID as custid and the record's Color.
                            setCustomerColor_Json_Input.userid = PublicData.Instance.InitData.Userid;
                            setCustomerColor_Json_Input.siteid = PublicData.Instance.InitData.Siteid;
                            setCustomerColor_Json_Input.custid = j["ID"].ToString();
                            setCustomerColor_Json_Input.color = j["Color"].ToString();
                            setCustomerColor_Json_Input.tableName = "";
                        }
                    }
                }
            }
            catch (Exception e) { MyDebug.debug("", e); }
            finally
            {



                // Serialised JSON is pasted straight into the JS call as object literals, not as
                // quoted strings.
                var task = Newtonsoft.Json.JsonConvert.SerializeObject(updateVisitorArchives_Json_Input);
                var task1 = Newtonsoft.Json.JsonConvert.SerializeObject(setCustomerColor_Json_Input);
                // Nine fixed entries map colorIndex "0" to "8" to colour names; index "0" carries
                // the literal text "null".
                List<CustomerColorType> list = new List<CustomerColorType>();

                CustomerColorType customerColorType1 = new CustomerColorType()
                {
                    colorIndex = "0",  // 设置颜色为黑色
                    colorText = "null"
                };
                list.Add(customerColorType1);

                CustomerColorType customerColorType2 = new CustomerColorType()
                {
                    colorIndex = "1",  // 设置颜色为红色
                    colorText = "red"
                };
                list.Add(customerColorType2);

                CustomerColorType customerColorType3 = new CustomerColorType()
                {
                    colorIndex = "2", // 设置颜色为橙色
                    colorText = "orange"
                };
                list.Add(customerColorType3);

                CustomerColorType customerColorType4 = new CustomerColorType()
                {
                    colorIndex = "3", // 设置颜色为黄色
                    colorText = "yellow"
                };
                list.Add(customerColorType4);

                CustomerColorType customerColorType5 = new CustomerColorType()
                {
                    colorIndex = "4", // 设置颜色为绿色
                    colorText = "green"
                };
                list.Add(customerColorType5);

                CustomerColorType customerColorType6 = new CustomerColorType()
                {
                    colorIndex = "5", // 设置颜色为青色
                    colorText = "cyan"
                };
                list.Add(customerColorType6);

                CustomerColorType customerColorType7 = new CustomerColorType()
                {
                    colorIndex = "6", // 设置颜色为蓝色
                    colorText = "blue"
                };
                list.Add(customerColorType7);

                CustomerColorType customerColorType8 = new CustomerColorType()
                {
                    colorIndex = "7", // 设置颜色为紫色
                    colorText = "purple"
                };
                list.Add(customerColorType8);

                CustomerColorType customerColorType9 = new CustomerColorType()
                {
                    colorIndex = "8", // 设置颜色为白色
                    colorText = "white"
                };
                list.Add(customerColorType9);
                // The array is assembled by hand: the first element is found by task2 still being
                // "[", and every later one gets a leading comma.
                string task2 = "[";
                foreach (CustomerColorType item in list)
                {
                    if (task2 == "[")
                    {
                        task2 = task2 + "{\"colorIndex\":\"" + item.colorIndex + "\",\"colorText\":\"" + item.colorText + "\"}";
                    }
                    else
                    {
                        task2 = task2 + ",{\"colorIndex\":\"" + item.colorIndex + "\",\"colorText\":\"" + item.colorText + "\"}";
                    }
                }
                // Gives
                // [{"colorIndex":"0","colorText":"null"},{"colorIndex":"1","colorText":"red"},…]
                // with nine elements, inserted below as an array literal.
                task2 = task2 + "]";
                // Runs even when the status request failed, so the page always gets both forms,
                // the colour list and the encoded peldetra_source.
                pForm.Chromium.Browser.GetFrame("HELPERTOOL").ExecuteJavaScript("set_info_for_upgrade_archives("+task+","+task1+","+task2+",'"+ HttpUtility.JavaScriptStringEncode(peldetra_source) + "');");
            }
        }
        /// <summary>
        /// 获取聊天内容
        /// </summary>
        /// <param name="direction">下一页或者上一页</param>
        /// <param name="visitorid">顾客编号</param>
        /// <param name="firstRec">起始</param>
        /// <param name="pageSize">大小</param>
        /// <param name="searchPostDate">日期</param>
        public void getinfo(string direction, string visitorid, int firstRec, int pageSize, string searchPostDate)
        {
            // Passes no peldetra_source, so GetChatInfo's optional parameter stays null.
            GetChatInfo(direction, visitorid, firstRec, pageSize, searchPostDate);
        }

        /// <summary>
        /// 获取组织结构
        /// </summary>
        /// <param name="page">页数</param>
        /// <param name="visitorid">顾客编号</param>
        /// <param name="peldetra_source">顾客编号开关</param>
        /// <param name="currDate">组织结构参数信息</param>
        public void getusers(int page, string visitorid, string peldetra_source,string currDate)
        {
            // currDate is accepted but not passed on.
            this.RequestUser(page, visitorid, peldetra_source);
        }
        /// <summary>
        /// 获取聊天记录
        /// </summary>
        /// <param name="direction">下一页或者上一页</param>
        /// <param name="visitorid">顾客编号</param>
        /// <param name="firstRec">起始</param>
        /// <param name="pageSize">大小</param>
        /// <param name="searchPostDate">日期</param>
        private async void GetChatInfo(string direction, string visitorid, int firstRec, int pageSize, string searchPostDate, string peldetra_source = null)
        {
            // Sends one page of chat history for the visitor to the page's getchatbyarchiveID
            // function, or '' on any failure.
            string req = string.Empty;
            string result_code = string.Empty;
            try
            {
                JObject json = new JObject();
                json.Add("direction", direction);
                json.Add("visitorid", visitorid);
                json.Add("pageSize", pageSize);
                json.Add("firstRec", firstRec);
                // A null or empty date is sent as the placeholder 0000-00-00.
                if (string.IsNullOrEmpty(searchPostDate))
                {
                    json.Add("searchPostDate", "0000-00-00");
                }
                else
                {
                    // DateTime.Parse follows the current culture and the value is rewritten as
                    // yyyy-MM-dd; text it cannot parse throws FormatException, and the page gets
                    // ''.
                    json.Add("searchPostDate", DateTime.Parse(searchPostDate).ToString("yyyy-MM-dd"));
                }
                JObject json1 = new JObject();
                // The credentials string is encrypted on its own and stored as "chat" inside
                // json1, which is itself encrypted again below.
                json1.Add("chat", PublicClass.EnString(("{\"userid\":\"" + PublicData.Instance.InitData.Userid + "\",\"siteid\":\"" + PublicData.Instance.InitData.Siteid + "\",\"sn\":\"" + PublicData.Instance.sn + "\"}"), "x_6Hm1RXbqE40WsBNHmr", EnumLrPointKey.ArchivesServer));
                JObject js1 = new JObject();
                js1.Add("userid", PublicData.Instance.InitData.Userid);
                js1.Add("siteid", PublicData.Instance.InitData.Siteid);
                js1.Add("visitorid", visitorid);
                // This reads the class member peldetra_source, not a parameter. The server gets the
                // literal "undefined" or "null" depending only on whether that member is empty.
                if (string.IsNullOrEmpty(peldetra_source))
                {
                    // The condition tests the optional parameter, which getinfo leaves null, so
                    // calls from getinfo always send "undefined".
                    js1.Add("peldetra_source", "undefined");
                }
                else
                {
                    js1.Add("peldetra_source", "null");
                }
                js1.Add("zt", ((int)PublicData.Instance.page).ToString());
                // js1 goes in as a JSON string, not a nested object, so the server must parse it a
                // second time.
                json1.Add("jt", js1.ToString());
                // json1, with the chat and jt fields, is encrypted into the outer object's
                // tableName field.
                json.Add("tableName", PublicClass.EnString(json1.ToString(), "x_6Hm1RXbqE40WsBNHmr", EnumLrPointKey.ArchivesServer));

                // The outer object is encrypted once more as the form body, so the credentials end
                // up under three layers of EnString.
                string postData = ("x_6Hm1RXbqE40WsBNHmr=" + PublicClass.EnString(json.ToString(), "x_6Hm1RXbqE40WsBNHmr", EnumLrPointKey.ArchivesServer));

                Task<string> task = Task.Run(() => HttpUtil.SendHttpPost(PublicData.Instance.InitData.swtArchivesServerurl + "/method_json_upgrade_v", postData, 60000));
                string result = await task;

                if (!string.IsNullOrEmpty(result))
                {
                    JObject o = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(result);
                    if (o != null && o.ContainsKey("result_code"))
                    {
                        if (o["result_code"].ToString() == "0")
                        {
                            // The reply field is getchatResult and is decrypted with Siteid passed
                            // as the second argument.
                            req = PublicClass.DeString(o["getchatResult"].ToString(), PublicData.Instance.InitData.Siteid, EnumLrPointKey.ArchivesServer);
                        }
                        else
                        {
                            result_code = "发生错误";
                        }
                    }
                    else
                    {
                        result_code = "返回字段不包含result_code";
                    }
                }
                else
                {
                    result_code = "返回值为空";
                }
            }
            catch (Exception e) { MyDebug.debug("", e); }
            finally
            {
                // Runs whether or not the request worked, so the page always gets a
                // getchatbyarchiveID call.
                pForm.Chromium.Browser.GetFrame("HELPERTOOL").ExecuteJavaScript("getchatbyarchiveID('" + HttpUtility.JavaScriptStringEncode(req) + "');");
            }
        }
    }
}
