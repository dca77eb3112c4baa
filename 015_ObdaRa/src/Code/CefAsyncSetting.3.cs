/*
 * Serves two requests from an embedded browser page: a paged, filtered list of customers who have
 * chat history, and the full message history of one customer. Each method builds a JSON object
 * holding data plus "ok" and "msg", and always hands it to the page's callback function through
 * MainForm.InvokeFun, even when the work failed. GetHistoryList builds SQL in two stages: a filter
 * query over tbkfcustomer yields matching customer ids, and those ids narrow a second query that
 * goes to a paging helper. Every text value placed into SQL passes through SqlText first.
 */
using LrException = EllaTec.Codes.Common.LrException;
using EllaTec.Codes;
using ObdaRa.Code;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;

namespace ObdaRa.Code
{
    public partial class CefAsyncSetting : Net.HtmlUI.JSObject
    {
        #region 聊天记录
        /// <summary>
        /// 获取已聊客户列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetHistoryList(JObject jOData)
        {
            JObject jo = new JObject();
            String msg = "";
            bool ok = false;
            try
            {
                // A negative skip is treated as starting from the first record.
                int skip = jOData["skip"].ToInt();
                if (skip < 0)
                {
                    skip = 0;
                }

                // Only negative page sizes fall back to 10.
                int pageCount = jOData["pageCount"].ToInt();
                if (pageCount < 0)
                {
                    pageCount = 10;
                }

                String customerids = @"select customerid,group_concat(domain,',') as domain,groupname,wechat,alipay,realname,idcard,phone,age,area,facebook,instagram,linkedin,twitter,telegram,qqnum,email,city,ip,ipdz,calltime from tbkfcustomer where IsValid = 1 and IsReceive = 1";

                //回话关键词
                string chatword = jOData["chatword"].ToString();
                if (chatword.IsNotEmpty())
                {
                    // Matches customers whose chats contain a message with the keyword, or whose
                    // wechat or alipay value contains it, so one keyword searches three places.
                    customerids += string.Format(@" and (customerid in (select customerid from tbchat where chatid in (select chatid from tbchatmessage where Message like '%{0}%')) OR tbkfcustomer.wechat like '%{1}%' OR tbkfcustomer.alipay like '%{2}%')", SqlText(chatword), SqlText(chatword), SqlText(chatword));
                }

                //组名
                string groupname = jOData["groupname"].ToString();
                if (groupname.IsNotEmpty())
                {
                    // An explicit group name is matched exactly.
                    customerids += " and groupname = '" + SqlText(groupname) + "'";
                }
                else
                {

                    string groupnamestr = "";
                    // With no group name, results are limited to the groups held in the cached
                    // user-group list, each item's "Value" quoted and comma-joined.
                    JArray UserGroups = (JArray)MemoryCacheHelper.GetCacheItem(CacheKeys.UserGroups);

                    for (int i = 0; i < UserGroups.Count; i++)
                    {
                        groupnamestr += "'" + SqlText(UserGroups[i]["Value"].ToString()) + "',";
                    }


                    if (groupnamestr != "")
                    {
                        // Drops the trailing comma, e.g. "'a','b'," becomes "'a','b'".
                        groupnamestr = groupnamestr.Substring(0, groupnamestr.Length - 1);
                        customerids += " and groupname in (" + groupnamestr + ")";
                    }
                    else
                    {
                        // An empty cached group list aborts the whole request with this message
                        // instead of returning unfiltered rows.
                        throw new LrException("查询失败");
                    }

                }

                if (jOData["ishard"].ToBool())
                {
                    // A hard refresh first runs SyncData; any non-empty text it returns is treated
                    // as an error and ends the request.
                    msg = SyncData();
                    if (msg.IsNotEmpty())
                    {
                        throw new LrException(msg);
                    }
                }

                // Of the search.user fields, wechat and email must match exactly; the others below
                // match as substrings.
                string wechat = jOData["search"]["user"]["wechat"].ToString();
                if (wechat.IsNotEmpty())
                {
                    customerids += " and wechat = '" + SqlText(wechat) + "'";
                }

                string alipay = jOData["search"]["user"]["alipay"].ToString();
                if (alipay.IsNotEmpty())
                {
                    customerids += " and alipay like '%" + SqlText(alipay) + "%'";
                }
                string username = jOData["search"]["user"]["realname"].ToString();
                if (username.IsNotEmpty())
                {
                    customerids += " and realname like '%" + SqlText(username) + "%'";
                }
                string idcard = jOData["search"]["user"]["idcard"].ToString();
                if (idcard.IsNotEmpty())
                {
                    customerids += " and idcard like '%" + SqlText(idcard) + "%'";
                }
                string phone = jOData["search"]["user"]["phone"].ToString();
                if (phone.IsNotEmpty())
                {
                    customerids += " and phone like '%" + SqlText(phone) + "%'";
                }
                string area = jOData["search"]["user"]["area"].ToString();
                if (area.IsNotEmpty())
                {
                    customerids += " and area like '%" + SqlText(area) + "%'";
                }
                string email = jOData["search"]["user"]["email"].ToString();
                if (email.IsNotEmpty())
                {
                    customerids += " and email = '" + SqlText(email) + "'";
                }
                string age = jOData["search"]["user"]["age"].ToString();
                if (age.IsNotEmpty())
                {
                    // Age is filtered only when the upper bound "age" is set; both bounds are
                    // inclusive and are compared as quoted text.
                    customerids += " and age between '" + SqlText(jOData["search"]["user"]["agestart"].ToString()) + "' and '" + SqlText(age) + "'";
                }

                String query = @"select customerid,group_concat(domain,',') as domain,groupname,wechat,alipay,realname,idcard,phone,age,area,facebook,instagram,linkedin,twitter,telegram,qqnum,email,city,ip,ipdz,calltime from tbkfcustomer where IsValid = 1 and IsReceive = 1";
                List<string> ids = new List<string>();
                if (customerids != query)
                {
                    // Runs the first stage and keeps the ids of matching customers for the second
                    // stage.
                    DataTable dt = SQLiteHelper.GetDataTable(SQLiteHelper.getConn(), customerids);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        ids = dt.AsEnumerable().Select(n => n.Field<string>("customerid")).ToList();
                    }
                    else
                    {
                        // When the filters match nothing, this condition keeps only rows with an
                        // empty customer id, so the page does not fall back to an unfiltered list.
                        query += " and customerid=''";
                    }
                }

                string qqnum = jOData["search"]["user"]["qqnum"].ToString();
                if (qqnum.IsNotEmpty())
                {
                    // qqnum and city apply to the paged query directly, not to the first-stage id
                    // lookup.
                    query += " and qqnum = '" + SqlText(qqnum) + "'";
                }

                string city = jOData["search"]["user"]["city"].ToString();
                if (city.IsNotEmpty())
                {
                    query += " and city = '" + SqlText(city) + "'";
                }

                string ip = jOData["ip"].ToString();
                if (ip.IsNotEmpty())
                {
                    // The ip value has the form "street@@groupid", e.g. "x@@y" filters ip 'x' and
                    // shenprovince 'y'; a value without a second part makes arrip[1] throw, which
                    // the outer catch turns into the generic failure message.
                    string[] arrip = ip.Split(new[] { "@@" }, StringSplitOptions.RemoveEmptyEntries);
                    string street = arrip[0];
                    string groupid = arrip[1];
                    query += " and ip ='" + SqlText(street) + "' and shenprovince='" + SqlText(groupid) + "'";
                }

                if (ids.Count > 0)
                {
                    // Joins the ids inside one quoted list, e.g. ids p and q give "customerid in
                    // ('p','q')".
                    query += " and customerid in ('" + ids.Select(n => SqlText(n)).ToList().ToListString("','") + "')";
                }

                // Errors while adding the message and cancel filters are only logged under
                // "message"; the query then runs without whatever was not added.
                try
                {
                    string messageval = jOData["search"]["user"]["message"].ToString();
                    if (messageval.IsNotEmpty())
                    {
                        query = query + " and Message = '" + SqlText(messageval) + "'";
                    }

                    string cancelbool = jOData["search"]["user"]["cancelbool"].ToString();
                    if (cancelbool.IsNotEmpty())
                    {
                        // cancelbool "0" keeps rows whose IsInvalid is neither 1 nor 2, "1" and
                        // "2" keep that exact state, "3" keeps both; any other value adds no
                        // condition.
                        if (cancelbool == "0")
                        {
                            query += " and IsInvalid not in ('1','2')";
                        }
                        else if (cancelbool == "1")
                        {
                            query += " and IsInvalid = '1'";
                        }
                        else if (cancelbool == "2")
                        {
                            query += " and IsInvalid = '2'";
                        }
                        else if (cancelbool == "3")
                        {
                            query += " and IsInvalid in ('1','2')";
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "message");
                }

                //获取分页数据
                int recordCount;
                // Returns the requested page ordered by newest calltime first and sets recordCount
                // to the total number of matching rows.
                DataTable dt1 = DP_tbchat.Instance().GetDBPageList(skip, pageCount, query, "calltime desc", out recordCount);
                if (dt1 == null)
                {
                    // A null result becomes an empty table so the id extraction and the "list"
                    // output still work.
                    dt1 = new DataTable();
                }

                List<String> ids2 = dt1.AsEnumerable().Select(n => n.Field<String>("customerid")).Distinct().ToList();

                if (ids2.Count > 0)
                {
                    // Looks up the unread entries for the distinct customers on this page;
                    // "unreadList" is absent from the response when the page is empty or this
                    // query returns null.
                    DataTable dt2 = SQLiteHelper.GetDataTable(SQLiteHelper.getConn(), "select secretids from activesearch where customerid in ('" + ids2.Select(n => SqlText(n)).ToList().ToListString("','") + "')");
                    if (dt2 != null)
                    {
                        jo.Add("unreadList", dt2.ToJsonStrWithDeraultWay());
                    }
                }
                //赋值
                jo.Add("list", dt1.ToJsonStrWithDeraultWay());
                // "pageCount" in the response carries the total record count, not the requested
                // page size.
                jo.Add("pageCount", recordCount.ToObjectString());
                ok = true;
            }
            catch (LrException ex)
            {
                // Messages from LrException are written for the user and go to the page as they
                // are.
                msg = ex.Message;
            }
            catch (Exception ex)
            {
                // Any other error is logged and replaced with a generic failure text.
                msg = LR_ErrorMessage.accessFailMsg;
                ErrorLog.AddErrorLog(ex, "GetHistoryList");
            }
            jo.Add("ok", ok.ToObjectString());
            jo.Add("msg", msg);
            // The callback runs on both success and failure; the page reads "ok" to tell them
            // apart.
            MainForm.InvokeFun("callback(" + jo.ToString(Formatting.None) + ")", "");
        }

        #endregion

        #region  聊天界面
        /// <summary>
        /// 获取客户在该管理员的所有聊天记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetCustomerChatTab(JObject jOData)
        {
            JObject jo = new JObject();
            String msg = "";
            bool ok = false;
            try
            {
                string lyid = jOData["lyid"].ToObjectString();
                string customerid = jOData["customerid"].ToObjectString();

                List<string> chatids = new List<string>();

                // A given lyid limits the history to that one chat; otherwise every chat of the
                // customer is loaded.
                if (lyid.IsNotEmpty())
                {
                    chatids.Add(lyid);
                }
                else
                {
                    chatids = DP_tbchat.Instance().GetChatIdsByCustomerId(customerid);
                }

                DataTable dt = DP_tbchatmessage.Instance().GetChatMessageByChatIds(chatids);
                if (dt == null)
                {
                    // An empty table keeps the loop and JSON output working when the message
                    // lookup returns null.
                    dt = new DataTable();
                }

                // Only rows sent by the agent side (msgsource) get the account name put in front of the
                // sender name, e.g. account "A" and name "G" give "A-G".
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int sendtype = dt.Rows[i]["msgsource"].ToInt();
                    if (sendtype == (int)ESendType.客服方)
                    {
                        dt.Rows[i]["name"] = MemoryCacheHelper.GetCacheItem(CacheKeys.AccountName) + "-" + dt.Rows[i]["name"]?.ToString();
                    }
                }

                jo.Add("list", dt.ToJsonStrWithDeraultWay());
                // Customer details always come from customerid, even when a single chat was chosen
                // by lyid.
                jo.Add("custinfo", ChatExtend.GetCustInfoTab(customerid));
                ok = true;
            }
            catch (LrException ex)
            {
                msg = ex.Message;
            }
            catch (Exception ex)
            {
                msg = LR_ErrorMessage.accessFailMsg;
                // Unexpected errors are logged under this method's name and the page receives only
                // the generic failure text.
                ErrorLog.AddErrorLog(ex, "GetCustomerChatTab");
            }
            jo.Add("ok", ok.ToObjectString());
            jo.Add("msg", msg);
            MainForm.InvokeFun("callback(" + jo.ToString(Formatting.None) + ")", "");
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal, e.g. "O'Neil"
        /// becomes "O''Neil"; null comes back as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
