/*
 * Connects a browser-hosted settings page with local data and the server. Each public method reads
 * its payload from the second entry of a List<string>. Five methods return a JSON string whose
 * method field names a page callback and whose data field holds a second, serialized JSON object;
 * the department methods return null. Operator and department edits change the in-memory
 * SystemPara.operatorsDS_Ext tables directly. The distribution and search-engine methods post
 * forms to pages under SWT_SERVER_HOST. SysGetDistribution stores the loaded operator DataSet in
 * datavalue, and SysSetDistribution edits and uploads that same DataSet, so a successful load must
 * happen first.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.Windows.Forms;
using System.Data;
using System.IO;
using Net.HtmlUI;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System.Linq;
using Newtonsoft.Json;
using System.IO.Compression;
using System.Web;
using System.Windows;
using C1.C1Zip;
using System.Runtime;
//friend 好友
//department 部门
//Enterprise 企业

namespace SyvoNo
{
    partial class FrmJSAPI_Sys
    {
        /// <summary>
        /// 删除用户名及密码
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysDelUserNameAndPwd(List<string> args)
        {

            // Only args[1] is read, and it holds the operator name. With fewer than two entries
            // the index throws, the catch logs it, and the page gets success false.
            JObject jsonObj = new JObject();
            JObject tagvalue = new JObject();
            bool isUpt = false;
            try
            {
                #region 删除用户名及密码
                string sid = args[1].ToString();
                // FindByname returns null when no operator has this name. The method then leaves
                // the data unchanged and reports success false.
                DataRow dr = SystemPara.operatorsDS_Ext.Operators.FindByname(sid);
                if (dr != null)
                {
                    // CurrentRows skips rows already marked deleted. The loop runs before
                    // dr.Delete(), so the deleted operator's own friends list is cleaned as well.
                    foreach (DataRow dr1 in SystemPara.operatorsDS_Ext.Operators.Select("", "", DataViewRowState.CurrentRows))
                    {
                        if (!dr1["friends"].Equals(DBNull.Value))
                        {
                            if (dr1["friends"].ToString() != null)
                            {
                                // A friends list stores names wrapped in pipes, so replacing
                                // "|name|" with one pipe drops that entry and keeps the other
                                // delimiters. For example, removing bob from "|alice|bob|carl|"
                                // gives "|alice|carl|". A name stored without both surrounding
                                // pipes does not match and stays.
                                string friends = dr1["friends"].ToString().Replace("|" + dr["name"] + "|", "|");
                                // The column is written only when the text changed, so operators
                                // without this friend keep their row state untouched.
                                if (dr1["friends"].ToString() != friends)
                                {
                                    dr1["friends"] = friends;//除去好友
                                }
                            }
                        }
                    }
                    // Delete marks the row as deleted in the DataSet rather than saving anything
                    // elsewhere. Rows that were added and never accepted are removed at once.
                    dr.Delete();
                    isUpt = true;
                }
                #endregion
            }
            catch (Exception outex)
            {
                MyDeBug.debug("FrmJSAPI_Sys_SysDelUserNameAndPwd" + outex.Message);
            }
            tagvalue.Add("success", isUpt);
            jsonObj.Add("method", "SysDelUserNameAndPwdCallBack");
            jsonObj.Add("data", JsonConvert.SerializeObject(tagvalue));
            return JsonConvert.SerializeObject(jsonObj);
        }

        /// <summary>
        /// 添加部门
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysAdddepartment(List<string> args)
        {

            JObject jsonObj = new JObject();
            JObject tagvalue = new JObject();
            try
            {

                // args[1] must be a JSON object with name and lng. A missing key makes the
                // ToString call throw, and the catch logs it without adding a row.
                JObject obj = JObject.Parse(args[1].ToString());
                string name = obj["name"].ToString();
                string lng = obj["lng"].ToString();
                // Only name and lng are set here, so every other Serverkind column takes its
                // column default. The method returns null, so the page gets no callback.
                DataRow dr = SystemPara.operatorsDS_Ext.Serverkind.NewRow();
                dr["name"] = name;
                dr["lng"] = lng;
                SystemPara.operatorsDS_Ext.Serverkind.Rows.Add(dr);
            }
            catch (Exception outex)
            {
                MyDeBug.debug("FrmJSAPI_Sys_SysAdddepartment" + outex.Message);
            }
            return null;
        }
        /// <summary>
        /// 修改部门
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysUpddepartment(List<string> args)
        {
            JObject jsonObj = new JObject();
            JObject tagvalue = new JObject();
            try
            {
                JObject obj = JObject.Parse(args[1].ToString());
                string id = obj["id"].ToString();
                string name = obj["name"].ToString();
                string lng = obj["lng"].ToString();
                // Rows.Find needs a primary key on Serverkind and returns null when no row
                // matches. The assignment below then throws, the catch logs it, and nothing
                // changes.
                DataRow dr = SystemPara.operatorsDS_Ext.Serverkind.Rows.Find(id);
                dr["name"] = name;
                dr["lng"] = lng;
            }
            catch (Exception outex)
            {
                MyDeBug.debug("FrmJSAPI_Sys_SysUpddepartment" + outex.Message);
            }
            return null;
        }

        /// <summary>
        /// 修改部门最大接待数
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysUpdmaxocount(List<string> args)
        {
            JObject jsonObj = new JObject();
            JObject tagvalue = new JObject();
            try
            {
                JObject obj = JObject.Parse(args[1].ToString());
                string id = obj["id"].ToString();
                string maxocount = obj["maxocount"].ToString();
                DataRow dr = SystemPara.operatorsDS_Ext.Serverkind.Rows.Find(id);
                // The value is stored as the raw string from the payload, and the DataColumn's own
                // type conversion applies.
                dr["maxocount"] = maxocount;
            }
            catch (Exception outex)
            {
                MyDeBug.debug("FrmJSAPI_SysUpdmaxocount" + outex.Message);
            }
            return null;
        }

        /// <summary>
        /// 删除部门
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysDeldepartment(List<string> args)
        {
            JObject jsonObj = new JObject();
            JObject tagvalue = new JObject();
            try
            {
                JObject obj = JObject.Parse(args[1].ToString());
                string id = obj["id"].ToString();
                DataRow dr = SystemPara.operatorsDS_Ext.Serverkind.Rows.Find(id);
                // The department row is marked deleted before the operators are cleaned. Both
                // steps share one try, so if Find fails, no operator is touched.
                dr.Delete();
                foreach (DataRow drOperators in SystemPara.operatorsDS_Ext.Operators.Select("", "", DataViewRowState.CurrentRows))
                {
                    if (!drOperators["Serverkind"].Equals(DBNull.Value))
                    {
                        if (drOperators["Serverkind"].ToString() != null)
                        {
                            // Operators list their departments as pipe-wrapped ids, the same way
                            // friends are stored. For example, deleting id 3 turns "|1|3|5|" into
                            // "|1|5|".
                            string url = drOperators["Serverkind"].ToString().Replace("|" + id + "|", "|");
                            if (drOperators["Serverkind"].ToString() != url)
                            {
                                drOperators["Serverkind"] = url; ;
                            }
                        }
                    }
                }
            }
            catch (Exception outex)
            {
                MyDeBug.debug("SystemConfig_SysDeldepartment" + outex.Message);
            }
            return null;
        }

        /// <summary>
        /// 获取分发设置
        /// </summary>
        /// <param name="args"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysGetDistribution(List<string> args)
        {
            JObject jsonObj = new JObject();
            JObject tagvalue = new JObject();
            // These four keys go to the server as empty posted values. After a load they are
            // overwritten with the matching response headers, so the same names serve as both
            // request fields and reply fields.
            Hashtable hashHTTP = new Hashtable();
            hashHTTP.Add("autodistribute_order_share", "");   //热情服务分发顺序
            hashHTTP.Add("autodistribute_kindlist_share", "");   //按语言分发
            hashHTTP.Add("autoacceptbylastoname_share", "");
            hashHTTP.Add("invite_to_all_share", "");
            bool act23;
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            string strError = string.Empty;
            int code = 0;
            int count = 0;
            string siteid = string.Empty;
            // The first three characters of SITEID are dropped, so "xyz1001" becomes "1001". This
            // line is outside the try, so a non-empty SITEID shorter than three characters throws
            // to the caller.
            if (LRPara.SITEID != "") siteid = LRPara.SITEID.Remove(0, 3);
            System.IO.StreamReader sr = null;
            OperatorsDS_Ext operatorsDSEXT = new OperatorsDS_Ext();
            Type t = typeof(operatorkind);
            JObject by = new JObject();
            try
            {
                #region 获取网站分发
                // The purview is checked for flag k2 and then for flags k18 and k32. k2 or k32
                // gives true, while k18 without k2 gives false.
                bool act233 = (CommonClass.GetPurview(LRPara.OPERATOR_PURVIEW, (long)(operatorkind)Enum.Parse(t, "k2")) != 0);
                operatorkind OPERATOR_PURVIEW = (operatorkind)LRPara.OPERATOR_PURVIEW;
                if (!act233 && (OPERATOR_PURVIEW & operatorkind.k18) != 0)
                {
                    act23 = false;
                }
                else
                {
                    if (act233 || (OPERATOR_PURVIEW & operatorkind.k32) != 0)
                    {
                        act23 = true;
                    }
                    else
                    {
                        act23 = false;
                    }
                }
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", LRPara.SN);
                foreach (DictionaryEntry de in hashHTTP)
                {
                    http.AddPostKey(de.Key.ToString(), de.Value == null ? "" : de.Value.ToString());
                }
                // The query string is the CdnQuery output followed directly by siteid and
                // act=load, so CdnQuery must end with a character that starts or continues a
                // query.
                sr = http.GetUrlStream(LRPara.SWT_SERVER_HOST + "oc/SetDistribute.aspx" + CommonClass.CdnQuery() + "siteid=" + siteid + "&act=load");
                // A transport error returns at once with code 4, skipping the result keys that
                // follow. The finally block still closes sr.
                if (http.Error)
                {
                    strError = http.ErrorMsg;
                    code = 4;
                    tagvalue.Add("code", code);
                    tagvalue.Add("strError", strError);
                    jsonObj.Add("method", "SelfGetFriendNameCallBack");
                    jsonObj.Add("data", JsonConvert.SerializeObject(tagvalue));
                    return JsonConvert.SerializeObject(jsonObj);
                }
                // The response header r carries the status. Only the exact text "load ok" leads to
                // parsing; any other value, including a missing header, gives code 3.
                string st = http.Headers["r"];
                switch (st)
                {
                    case "load ok":
                        #region no one
                        // Only headers whose names are already keys in hashHTTP are copied, and
                        // each value is URL-decoded. Keys the server does not send keep their
                        // empty string.
                        foreach (string key in http.Headers.AllKeys)
                        {

                            if (hashHTTP.ContainsKey(key))
                                hashHTTP[key] = HttpUtility.UrlDecode(http.Headers[key]);

                        }

                        // An empty decoded body gives code 2, with no table data added to
                        // tagvalue.
                        ms = http.jieya_Stream(sr, false);
                        if (ms.Length > 0)
                        {
                            operatorsDSEXT.ReadXml(ms);
                            ms.Close();
                            // AcceptChanges marks every loaded row as unchanged. Because of this,
                            // the DiffGram that SysSetDistribution writes later records only the
                            // edits made after this load, each with its original and current
                            // values.
                            operatorsDSEXT.AcceptChanges();
                            // This is the shared state that SysSetDistribution later casts back to
                            // OperatorsDS_Ext and uploads.
                            datavalue = operatorsDSEXT;

                            // The brackets quote the column name order inside the sort expression.
                            // Operators are sent to the page from the highest order value to the
                            // lowest.
                            DataRow[] operatorsrow = operatorsDSEXT.Operators.Select("", "[order] desc");
                            DataRow[] Serverkindrow = operatorsDSEXT.Serverkind.Select("", "");
                            JArray rows = new JArray();
                            JArray rows2 = new JArray();
                            foreach (DataRow serverkindrow in Serverkindrow)
                            {
                                JObject items = new JObject();
                                items.Add("id", serverkindrow["id"].ToString());
                                items.Add("name", serverkindrow["name"].ToString());
                                items.Add("note", serverkindrow["note"].ToString());
                                items.Add("lng", serverkindrow["lng"].ToString());
                                items.Add("maxocount", serverkindrow["maxocount"].ToString());
                                rows2.Add(items);
                            }
                            foreach (DataRow operatorrow in operatorsrow)
                            {
                                JObject items = new JObject();
                                items.Add("id", operatorrow["id"].ToString());
                                items.Add("name", operatorrow["name"].ToString());
                                items.Add("password", operatorrow["password"].ToString());
                                items.Add("maxline", operatorrow["maxline"].ToString());
                                items.Add("friends", operatorrow["friends"].ToString());
                                items.Add("Serverkind", operatorrow["Serverkind"].ToString());
                                items.Add("notetick", operatorrow["notetick"].ToString());
                                items.Add("smstick", operatorrow["smstick"].ToString());
                                items.Add("duanxinid", operatorrow["duanxinid"].ToString());
                                items.Add("telid", operatorrow["telid"].ToString());
                                items.Add("friendname", operatorrow["friendname"].ToString());
                                items.Add("noteduanxin", operatorrow["noteduanxin"].ToString());
                                items.Add("order", operatorrow["order"].ToString());

                                // Multi-line columns are flattened for the page by turning each
                                // CRLF into a pipe, so "a\r\nb" is sent as "a|b".
                                // SysSetDistribution turns pipes back into CRLF on save.
                                items.Add("areakey", operatorrow["areakey"].ToString().Replace("\r\n", "|"));
                                items.Add("urlkey", operatorrow["urlkey"].ToString().Replace("\r\n", "|"));
                                items.Add("areakey1", operatorrow["areakey1"].ToString().Replace("\r\n", "|"));
                                items.Add("urlkey1", operatorrow["urlkey1"].ToString().Replace("\r\n", "|"));
                                items.Add("iplist", operatorrow["iplist"].ToString().Replace("\r\n", "|"));
                                items.Add("uploadsize", operatorrow["uploadsize"].ToString());
                                items.Add("maclist", operatorrow["maclist"].ToString().Replace("\r\n", "|"));
                                items.Add("quanzhong", operatorrow["quanzhong"].ToString());
                                items.Add("order2", operatorrow["order2"].ToString());
                                items.Add("forbiddentime", operatorrow["forbiddentime"].ToString());
                                rows.Add(items);
                            }

                            JObject tb = new JObject();
                            tb.Add("autodistribute_order_share", hashHTTP["autodistribute_order_share"].ToString());   //热情服务分发顺序
                            tb.Add("autodistribute_kindlist_share", hashHTTP["autodistribute_kindlist_share"].ToString());//按语言分发
                            tb.Add("autoacceptbylastoname_share", hashHTTP["autoacceptbylastoname_share"].ToString());
                            tb.Add("invite_to_all_share", hashHTTP["invite_to_all_share"].ToString());
                            tagvalue.Add("tb", tb);
                            // act32 is true only when site flag k23 is missing and k32 is present.
                            // act27 also requires LRPara.LNG to be exactly "cn".
                            bool act23_1 = CommonClass.CheckSitePurview(SitePurview.k23);
                            bool act32 = !act23_1 && CommonClass.CheckSitePurview(SitePurview.k32);
                            bool act27 = CommonClass.CheckSitePurview(SitePurview.k27) && LRPara.LNG == "cn";
                            tagvalue.Add("act23", act23_1);
                            tagvalue.Add("act32", act32);
                            tagvalue.Add("act27", act27);
                            tagvalue.Add("data", rows);
                            tagvalue.Add("data1", rows2);
                            tagvalue.Add("invitcount", by);
                            tagvalue.Add("invitcode", count);

                            // ColorCategory is split on pipes, and each part becomes one entry of
                            // category1 in its original order.
                            string[] category = ((string)PublicDataString.ColorCategory).Split('|');
                            //名片头部色调
                            JArray category1 = new JArray();
                            for (int i = 0; i < category.Length; i++)
                            {
                                category1.Add(category[i]);
                            }
                            tagvalue.Add("category1", category1);

                            SettingsManage ss = new SettingsManage();
                            tagvalue.Add("check", ss.LRCAsyn_CustomerRecvDomain_GetData());
                            JArray keywordData = new JArray();
                            // Code 1 is set only after every key above has been added. An
                            // exception partway through leaves code at 0, and strError holds the
                            // exception message.
                            int x = 1; code = x;
                        }
                        else
                        {
                            int x = 2; code = x;
                        }
                        break;
                    default:
                        int x1 = 3; code = x1;
                        break;
                        #endregion
                }
                #endregion
            }
            catch (Exception outex)
            {
                strError = outex.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SelfGetFriendName:" + outex.ToString());
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            // code and strError are added here for every path except the early return, and none of
            // the branches above adds these keys. This means Add never meets a duplicate key.
            tagvalue.Add("code", code);
            tagvalue.Add("strError", strError);
            jsonObj.Add("method", "SelfGetFriendNameCallBack");
            jsonObj.Add("data", JsonConvert.SerializeObject(tagvalue));
            // An empty args list gets null even after the load has run, so datavalue can be
            // refreshed without sending a callback.
            if (args.Count > 0)
            {
                return JsonConvert.SerializeObject(jsonObj);
            }
            return null;
        }

        /// <summary>
        /// 保存分发设置
        /// </summary>
        /// <param name="args"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysSetDistribution(List<string> args)
        {
            bool success = false;
            List<string> errorlist = new List<string>();
            JObject jsonObj = new JObject();
            JObject tagvalue = new JObject();
            string strError = string.Empty;
            try
            {
                #region 保存网站分发
                // args[1] must hold data, data1 and tb. Each is read with ToString and parsed
                // again, so a missing key throws before anything is posted.
                JObject json = JObject.Parse(args[1].ToString());
                JArray da = JArray.Parse(((object)json["data"]).ToString());
                JArray da1 = JArray.Parse(((object)json["data1"]).ToString());
                JObject tb = JObject.Parse(((object)json["tb"]).ToString());
                Hashtable hashHTTP = new Hashtable();
                hashHTTP.Add("autodistribute_order_share", ((object)tb["autodistribute_order_share"]).ToString());
                hashHTTP.Add("autodistribute_kindlist_share", ((object)tb["autodistribute_kindlist_share"]).ToString());
                hashHTTP.Add("autoacceptbylastoname_share", ((object)tb["autoacceptbylastoname_share"]).ToString());
                hashHTTP.Add("invite_to_all_share", ((object)tb["invite_to_all_share"]).ToString());
                // Each entry in data updates the datavalue operator that has the same name.
                // Entries with unknown names are skipped, because rows are only updated here and
                // never added.
                foreach (JToken d in da)
                {
                    DataRow dr = ((OperatorsDS_Ext)datavalue).Operators.FindByname(((object)d["name"]).ToString());
                    if (dr != null)
                    {
                        dr["id"] = CheckData.Check_Int(((object)d["id"]).ToString());
                        dr["name"] = ((object)d["name"]).ToString();
                        dr["password"] = ((object)d["password"]).ToString();
                        dr["maxline"] = CheckData.Check_Int(((object)d["maxline"]).ToString());
                        dr["friends"] = ((object)d["friends"]).ToString();
                        dr["Serverkind"] = ((object)d["Serverkind"]).ToString();
                        // notetick, smstick and friendname are written only when the page sends
                        // non-empty text. An empty string keeps the value that was loaded.
                        if (((object)d["notetick"]).ToString() != "")
                            dr["notetick"] = CheckData.Check_DateTime(((object)d["notetick"]).ToString());
                        if (((object)d["smstick"]).ToString() != "")
                            dr["smstick"] = CheckData.Check_DateTime(((object)d["smstick"]).ToString());
                        dr["duanxinid"] = ((object)d["duanxinid"]).ToString();
                        dr["telid"] = ((object)d["telid"]).ToString();
                        if (((object)d["friendname"]).ToString() != "")
                            dr["friendname"] = ((object)d["friendname"]).ToString();
                        // noteduanxin changes only for the exact strings "False" and "True". Any
                        // other text, including "false", leaves the loaded value in place.
                        if (((object)d["noteduanxin"]).ToString() != "" && ((object)d["noteduanxin"]).ToString() == "False")
                            dr["noteduanxin"] = false;
                        if (((object)d["noteduanxin"]).ToString() != "" && ((object)d["noteduanxin"]).ToString() == "True")
                            dr["noteduanxin"] = true;
                        dr["order"] = CheckData.Check_Int(((object)d["order"]).ToString());
                        // This reverses the pipe flattening done on load. A value that itself
                        // contained a pipe comes back as separate lines.
                        dr["areakey"] = ((object)d["areakey"]).ToString().Replace("|", "\r\n");
                        dr["urlkey"] = ((object)d["urlkey"]).ToString().Replace("|", "\r\n");
                        dr["areakey1"] = ((object)d["areakey1"]).ToString().Replace("|", "\r\n");
                        dr["urlkey1"] = ((object)d["urlkey1"]).ToString().Replace("|", "\r\n");
                        dr["iplist"] = ((object)d["iplist"]).ToString().Replace("|", "\r\n");
                        dr["uploadsize"] = CheckData.Check_Int(((object)d["uploadsize"]).ToString());
                        dr["maclist"] = ((object)d["maclist"]).ToString().Replace("|", "\r\n");
                        dr["quanzhong"] = ((object)d["quanzhong"]).ToString();
                        dr["order2"] = ((object)d["order2"]).ToString();
                        dr["forbiddentime"] = ((object)d["forbiddentime"]).ToString();
                    }
                }
                MemoryStream msx = new MemoryStream();
                ((DataSet)datavalue).WriteXml(msx, XmlWriteMode.DiffGram);
                MemoryStream gs = new MemoryStream();
                //压缩到gs中
                ZipClass.CompressStream(msx, gs);

                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", LRPara.SN);
                // The compressed DiffGram is posted as a file field named operator, next to sn and
                // the four share settings.
                http.AddPostZipFile("operator", gs);
                foreach (DictionaryEntry de in hashHTTP)
                {
                    http.AddPostKey(de.Key.ToString(), de.Value == null ? "" : de.Value.ToString());
                }
                string siteID = string.Empty;
                if (LRPara.SITEID != "") siteID = LRPara.SITEID.Remove(0, 3);
                http.GetUrl(LRPara.SWT_SERVER_HOST + "oc/SetDistribute.aspx" + CommonClass.CdnQuery() + "siteid=" + siteID + "&act=save");
                String st = http.Headers["r"];
                // Success requires the response header r to equal "save ok" exactly. A transport
                // error leaves that header absent, so success stays false.
                if (st == "save ok")
                {
                    success = true;
                }
                #endregion
            }
            catch (Exception outex)
            {
                strError = outex.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysSetDistribution:" + outex.ToString());
            }
            tagvalue.Add("success", success);
            tagvalue.Add("strError", strError);
            jsonObj.Add("method", "SysSetDistributionCallBack");
            jsonObj.Add("data", JsonConvert.SerializeObject(tagvalue));
            return JsonConvert.SerializeObject(jsonObj);
        }

        /// <summary>
        /// 获取本地搜索引擎
        /// </summary>
        /// <param name="args"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysGetEngine(List<string> args)
        {

            JObject jsonObj = new JObject();
            JObject tagvalue = new JObject();

            JArray urldata = new JArray();

            // isSuccess is a string, so the page receives "true" or "false" as JSON strings rather
            // than booleans.
            string isSuccess = "false";
            string tip = "";
            string siteid = string.Empty;
            if (LRPara.SITEID != "") siteid = LRPara.SITEID.Remove(0, 3);
            System.IO.StreamReader sr = null;
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", LRPara.SN);
                // An empty consumekeywords_share is posted to request that setting. The reply
                // carries it in the body rather than in a header.
                http.AddPostKey("consumekeywords_share", "");
                sr = http.GetUrlStream(LRPara.SWT_SERVER_HOST + "oc/SiteSetting1.aspx" + CommonClass.CdnQuery() + "siteid=" + siteid + "&act=load");
                if (http.Error)
                {
                    // This message is overwritten below by the status header, so errormsg ends up
                    // holding either r or an exception message.
                    tip = http.ErrorMsg;
                }
                string st = http.Headers["r"];
                if (st == "load ok")
                {
                    MemoryStream ms = http.jieya_Stream(sr, false);
                    if (ms.Length > 0)
                    {
                        StreamReader srx = new StreamReader(ms);
                        string line;
                        char[] sp = new char[1] { ' ' };
                        string consumekeywords_share = "";
                        // Each body line is split on spaces into a name and a value. Only lines
                        // named consumekeywords_share are kept, and the last such line wins.
                        while ((line = srx.ReadLine()) != null)
                        {
                            string[] nameValue = line.Split(sp);
                            if (nameValue[0] == "consumekeywords_share")
                            {
                                consumekeywords_share = HttpUtility.UrlDecode(nameValue[1]);
                            }
                        }
                        // Entries are separated by pipes, and the five fields in each entry by
                        // spaces. This works because UrlEncode turns spaces into plus signs and
                        // pipes into escapes, so neither appears raw inside a field.
                        string[] url = consumekeywords_share.Split('|');
                        int j = 0;
                        for (int i = 0; i < url.Length; i++)
                        {
                            string[] urlgroup = url[i].Split(sp);
                            // Entries with four or fewer parts are skipped. The trailing space
                            // that SysSetEngine writes gives each saved entry six parts, the last
                            // one empty. ID counts only kept entries, so for example the first two
                            // kept entries get IDs "0" and "1".
                            if (urlgroup.Length > 4)
                            {
                                JObject urlobj = new JObject();
                                urlobj.Add("ID", j.ToString());
                                urlobj.Add("UrlName", HttpUtility.UrlDecode(urlgroup[0]));
                                urlobj.Add("Url", HttpUtility.UrlDecode(urlgroup[1]));
                                urlobj.Add("SearchKey", HttpUtility.UrlDecode(urlgroup[2]));
                                // float.Parse uses the current culture and throws on text it
                                // cannot read. The catch then ends the loop, keeps the entries
                                // already added, and leaves success as "false".
                                urlobj.Add("ConsumePrice", float.Parse(HttpUtility.UrlDecode(urlgroup[3])));
                                urlobj.Add("Icons", HttpUtility.UrlDecode(urlgroup[4]));
                                urldata.Add(urlobj);
                                j++;
                            }
                        }
                        isSuccess = "true";
                    }
                }
                // errormsg is set to the status text even on success, so the page receives "load
                // ok" there.
                tip = st;
            }
            catch (Exception outex)
            {
                tip = outex.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysGetOperator:" + outex.ToString());
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            tagvalue.Add("success", isSuccess);
            tagvalue.Add("errormsg", tip);
            tagvalue.Add("keyword", urldata);
            jsonObj.Add("method", "SysGetEngineCallBack");
            jsonObj.Add("data", JsonConvert.SerializeObject(tagvalue));
            return JsonConvert.SerializeObject(jsonObj);
        }

        /// <summary>
        /// 保存本地搜索引擎
        /// </summary>
        /// <param name="args"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysSetEngine(List<string> args)
        {

            JObject jsonObj = new JObject();
            JObject tagvalue = new JObject();

            string isSuccess = "false";
            string strError = "";
            string siteid = string.Empty;
            if (LRPara.SITEID != "") siteid = LRPara.SITEID.Remove(0, 3);
            System.IO.StreamReader sr = null;
            string consumekeywords_share = "";
            try
            {
                // args[1] must be a JSON array of objects with UrlName, Url, SearchKey,
                // ConsumePrice and Icons.
                JArray consumekeywordslist = JArray.Parse(args[1]);
                for (int i = 0; i < consumekeywordslist.Count; i++)
                {
                    char sp = ' ';
                    JObject keyword = JObject.Parse(consumekeywordslist[i].ToString());
                    // Each entry becomes five URL-encoded fields joined by spaces and ending in "
                    // |". For example, two entries give "A B C 1.5 D |E F G 2 H |".
                    consumekeywords_share += HttpUtility.UrlEncode(keyword["UrlName"].ToString()) + sp + HttpUtility.UrlEncode(keyword["Url"].ToString()) + sp + HttpUtility.UrlEncode(keyword["SearchKey"].ToString()) + sp + HttpUtility.UrlEncode(keyword["ConsumePrice"].ToString()) + sp + HttpUtility.UrlEncode(keyword["Icons"].ToString()) + " |";
                }
                if (consumekeywords_share != "")
                {
                    // Only the final pipe is removed, so the last entry keeps its trailing space
                    // and has the same shape as the others when SysGetEngine splits it.
                    consumekeywords_share = consumekeywords_share.Substring(0, consumekeywords_share.Length - 1);
                }
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", LRPara.SN);
                http.AddPostKey("consumekeywords_share", consumekeywords_share);
                http.GetUrl(LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx" + CommonClass.CdnQuery() + "siteid=" + siteid + "&act=save");
                if (http.Error)
                {
                    strError = http.ErrorMsg;
                }
                string st = http.Headers["r"];
                // Only a status header of exactly "ok" counts as success. errormsg then carries
                // that header value, or an exception message.
                if (st == "ok")
                {
                    isSuccess = "true";
                }
                strError = st;
            }
            catch (Exception outex)
            {
                strError = outex.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysSetEngine:" + outex.ToString());
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            tagvalue.Add("success", isSuccess);
            tagvalue.Add("errormsg", strError);
            jsonObj.Add("method", "SysSetEngineCallBack");
            jsonObj.Add("data", JsonConvert.SerializeObject(tagvalue));
            return JsonConvert.SerializeObject(jsonObj);
        }




    }
}
