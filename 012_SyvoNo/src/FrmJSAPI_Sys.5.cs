/*
 * Serves calls from a script-driven UI. Each method returns a JSON envelope that holds a callback
 * name under "method" and, under "data", a second JSON document that has been serialized to a
 * string. Robot invite counts are loaded from and saved to a site-setting endpoint through wwHttp.
 * They are stored as one comma-separated string of "name yq dh" entries, which the load path
 * matches against the local operator list. The permission checks AND flag enums against bitmasks
 * in LRPara. The IP configuration method uses the request "type" to build a parameter array for
 * AddressDoval, or exports rows to a CSV file through dialogs run on the UI thread.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using SyvoNo.Properties;

namespace SyvoNo
{
    internal partial class FrmJSAPI_Sys
    {
        //获取设置机器人邀请数量
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysGetRobotInviteCount(List<string> args)
        {
            //输出
            JObject response = new JObject();
            // Built as an object but sent as a string inside "data", so callers must parse the
            // payload twice.
            JObject jd_data = new JObject();
            JObject dtinvit = new JObject();
            // Success flags are the strings "true"/"false", not JSON booleans.
            string bretf = "false";
            string msg = "";

            
            //获取设置
            string tiqm = string.Empty;
            // The first three characters of SITEID are dropped to form the siteid query value, so
            // a SITEID of "abc123" sends "123".
            if (LRPara.SITEID != "") tiqm = LRPara.SITEID.Remove(0, 3);
            // For a load, this setting key is posted with an empty value, and the server returns
            // the stored value in a response header of the same name.
            string tempskey = "opm_operatormanualreceiverobotcount_share";
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", LRPara.SN);
                http.AddPostKey(tempskey, "");
                // act=load reads the setting; the save method posts to the same page with
                // act=save.
                http.GetUrl(LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx" + CommonClass.CdnQuery() + "siteid=" + tiqm + "&act=load");
                // On a transport error, success stays "false" and the wwHttp error text becomes
                // errormsg.
                if (http.Error)
                {
                    msg = http.ErrorMsg;
                }
                else
                {
                    // The server's status is in header "r". Only "load ok" continues; any other
                    // value is passed back as errormsg.
                    string act = http.Headers["r"];
                    if (act == "load ok")
                    {
                        string te_val = "";
                        // The header name must match the key exactly. If the header is missing,
                        // te_val stays "" and every operator is reported with zeros.
                        foreach (string hkey in http.Headers.AllKeys)
                        {
                            if (tempskey.Equals(hkey))
                            {
                                //配置返回来的值是utf-8 URLEncode的值
                                te_val = HttpUtility.UrlDecode(http.Headers[hkey]);
                                break;
                            }
                        }

                        // With no operators logged in, nothing is built and the call reports
                        // failure with a fixed message.
                        if (!string.IsNullOrEmpty(LRPara.OPERATORS))
                        {
                            // For a value of "Ann 5 2,Bob 3", the table gets Ann→"5,2" and
                            // Bob→"3". Entries with only one token are skipped, and tokens after
                            // the third are ignored.
                            string[] qu_names = te_val.Split(',');
                            Hashtable hstable = new Hashtable();
                            foreach (string rname in qu_names)
                            {
                                string[] c_rname = rname.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                if (c_rname.Length > 1)
                                {
                                    if (c_rname.Length > 2)
                                    {
                                        // Names were URL-encoded when saved so that spaces inside
                                        // a name are not read as field separators. Hashtable.Add
                                        // throws on a repeated name, which fails the whole call
                                        // through the catch below.
                                        hstable.Add(HttpUtility.UrlDecode(c_rname[0]), c_rname[1] + "," + c_rname[2]);
                                    }
                                    else
                                    {
                                        hstable.Add(HttpUtility.UrlDecode(c_rname[0]), c_rname[1]);
                                    }
                                }
                            }
                            //获取客服信息
                            SettingsManage sm = new SettingsManage();
                            OperatorsDS_Ext odsext = null;
                            odsext = sm.GetOperators();
                            if (odsext != null && odsext.Operators != null)
                            {
                                // An empty filter selects every row of the operator table.
                                DataRow[] droper = odsext.Operators.Select("");
                                foreach (DataRow dw in droper)
                                {
                                    JObject jd_td = new JObject();
                                    string dname = dw["name"].ToString();
                                    jd_td.Add("name", dname);
                                    // Lookup is by exact decoded name. Operators that have no
                                    // stored entry get "0" for both counts.
                                    if (hstable.ContainsKey(dname))
                                    {
                                        string val_s = hstable[dname].ToString();
                                        string[] arr_val = val_s.Split(',');
                                        // "5,2" gives yq 5 and dh 2; "3" gives yq 3 and dh "0".
                                        if (arr_val.Length > 1)
                                        {
                                            jd_td.Add("yq", arr_val[0]);
                                            jd_td.Add("dh", arr_val[1]);
                                        }
                                        else
                                        {
                                            jd_td.Add("yq", arr_val[0]);
                                            jd_td.Add("dh", "0");
                                        }
                                    }
                                    else
                                    {
                                        jd_td.Add("yq", "0");
                                        jd_td.Add("dh", "0");
                                    }

                                    // Results are keyed by operator name, so JObject.Add throws if
                                    // two rows share a name.
                                    dtinvit.Add(dname, jd_td);
                                }
                            }
                            // Reached even when GetOperators returned null, giving success with an
                            // empty invitcount object.
                            bretf = "true";
                        }
                        else
                        {
                            msg = "没有获取到数据";
                        }
                    }
                    else
                    {
                        msg = act;
                    }
                }
            }
            catch (Exception e)
            {
                // The full exception text is both logged and returned to the caller as errormsg.
                msg = e.ToString();
                MyDeBug.debug("FrmJSAPI_Sys-SysGetRobotInviteCount:" + e.ToString());
            }
            jd_data.Add("success", bretf);
            jd_data.Add("errormsg", msg);
            jd_data.Add("invitcount", dtinvit);
            response.Add("method", "SysGetRobotInviteCountCallBack");
            response.Add("data", JsonConvert.SerializeObject(jd_data));
            return JsonConvert.SerializeObject(response);
        }

        //保存机器人邀请数量设置
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysSetRobotInviteCount(List<string> args)
        {
            //输出
            JObject response = new JObject();
            JObject jd_data = new JObject();
            string bretf = "false";
            string msg = "";
            string tiqm = string.Empty;
            try
            {
                //json转换
                JObject keyvalue = JObject.Parse(args[1]);
                // args[1] must be JSON with an "invitcount" object. Only each entry's name, yq and
                // dh values are used; the property keys are ignored.
                JObject jd_val = JObject.Parse(keyvalue["invitcount"].ToString());

                if (LRPara.SITEID != "") tiqm = LRPara.SITEID.Remove(0, 3);
                StringBuilder strb = new StringBuilder();
                // The space character separates fields, matching the space split done on load. A
                // name such as "Ann B" is URL-encoded, so its space cannot be mistaken for a
                // separator.
                char te = (char)32;
                foreach (KeyValuePair<string, JToken> item in jd_val)
                {
                    //组合保存格式 
                    strb.Append(HttpUtility.UrlEncode(item.Value["name"].ToString()) + te + item.Value["yq"].ToString() + te + item.Value["dh"].ToString());
                    strb.Append(",");
                }
                // The trailing comma is removed. An empty invitcount object produces an empty
                // string, which is saved as the whole setting.
                string te_str = strb.ToString().TrimEnd(',');


                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", LRPara.SN);
                // The posted value replaces the entire stored list, so entries left out of
                // invitcount are not kept.
                http.AddPostKey("opm_operatormanualreceiverobotcount_share", te_str);
                http.GetUrl(LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx" + CommonClass.CdnQuery() + "siteid=" + tiqm + "&act=save");
                if (http.Error)
                {
                    msg = http.ErrorMsg;
                }
                else
                {
                    string act = http.Headers["r"];
                    // A save counts as successful only when header "r" is exactly "ok"; anything
                    // else gives the generic retry message.
                    if (act == "ok")
                    {
                        bretf = "true";
                    }
                    else
                    {
                        msg = "操作失败，请重试。如果多次重试仍出现此提示，请联系服务商！";
                    }
                }
            }
            catch (Exception e)
            {
                msg = e.ToString();
                MyDeBug.debug("FrmJSAPI_Sys-SysSetRobotInviteCount:" + e.ToString());
            }
            jd_data.Add("success", bretf);
            jd_data.Add("errormsg", msg);
            response.Add("method", "SysSetRobotInviteCountCallBack");
            response.Add("data", JsonConvert.SerializeObject(jd_data));
            return JsonConvert.SerializeObject(response);
        }

        #region 获取某个权折返回true or false
        //获取某个权折返回true or false ,只比较一次权限
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysGetPermissionone(List<string> args, SitePurview strSitepv)
        {
            //输出
            JObject response = new JObject();
            JObject jd_data = new JObject();
            string msg = "";
            string bretf = "false";
            string bretPermission = "false";
            try
            {
                // A bit test: with SITEPV 6 and a flag of 4, 6 & 4 = 4 > 0, so permission is
                // "true".
                if ((LRPara.SITEPV & ((long)strSitepv)) > 0)
                {
                    //客户端权限
                    bretPermission = "true";
                }
                // success means only that no exception occurred; the check's outcome is carried
                // separately in "permission".
                bretf = "true";
            }
            catch (Exception e)
            {
                msg = e.ToString();
                MyDeBug.debug("FrmJSAPI_Sys-SysGetPermissionone:" + e.ToString());
            }

            // Only this variant returns the site id alongside the result.
            jd_data.Add("sid", (string)LRPara.SITEID);
            jd_data.Add("permission", bretPermission);
            jd_data.Add("success", bretf);
            jd_data.Add("errormsg", msg);

            response.Add("method", "SysGetPermissionOneCallBack");
            response.Add("data", JsonConvert.SerializeObject(jd_data));
            return JsonConvert.SerializeObject(response);
        }

        //获取某个权折返回true or false ,比较两次权限
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysGetPermissiontwo(List<string> args, SitePurview strSitepv1, operatorkind strSitepv2, operatorkind strSitepv3)
        {
            //输出
            JObject response = new JObject();
            JObject jd_data = new JObject();
            string msg = "";
            string bretf = "false";
            string bretPermission = "false";
            try
            {
                if ((LRPara.SITEPV & ((long)strSitepv1)) > 0)
                {
                    // The site flag must be set first. After that, the operator needs either of
                    // the two operator flags, so with OPERATOR_PURVIEW 1, strSitepv2 1 and
                    // strSitepv3 2 the second test passes.
                    if ((LRPara.OPERATOR_PURVIEW & ((long)strSitepv3)) > 0 || (LRPara.OPERATOR_PURVIEW & ((long)strSitepv2)) != 0 )
                    {
                        //客户端权限
                        bretPermission = "true";
                    }
                }
                // As above, success reflects only the absence of an exception.
                bretf = "true";
            }
            catch (Exception e)
            {
                msg = e.ToString();
                MyDeBug.debug("FrmJSAPI_Sys-SysGetPermissiontwo:" + e.ToString());
            }

            jd_data.Add("permission", bretPermission);
            jd_data.Add("success", bretf);
            jd_data.Add("errormsg", msg);

            response.Add("method", "SysGetPermissionTwoCallBack");
            response.Add("data", JsonConvert.SerializeObject(jd_data));
            return JsonConvert.SerializeObject(response);
        }
        #endregion

        #region 获取服务器配置IP数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysGetConfigAddress(List<string> args,frmMain fm)
        {
            //输出
            JObject response = new JObject();
            JObject jd_data = new JObject();
            string msg = "";
            string act = "";

            try
            {
                // An empty array means AddressDoval is not called, which is the case for export
                // and for unknown types.
                object[] paras = new object[] { };

                //json转换
                JObject keyvalue = JObject.Parse(args[1]);
                // type, language and tbSearch must exist for every type. A missing key throws in
                // ToString and is caught, and a missing type leaves act empty, so no "method" is
                // added to the response.
                act = keyvalue["type"].ToString();
                string language = keyvalue["language"].ToString();
                string tbSearch = keyvalue["tbSearch"].ToString();

                //添加
                if (act == "add")
                {
                    // The order of values in each array is positional and must match what
                    // AddressDoval expects for that act.
                    paras = new object[] { keyvalue["ip3"].ToString(), keyvalue["ip4"].ToString(), keyvalue["ipfrom1"].ToString(), keyvalue["ipfrom2"].ToString(), keyvalue["lng"].ToString() };
                }
                //修改
                if (act == "edit")
                {
                    paras = new object[] { keyvalue["id"].ToString(), keyvalue["ip3"].ToString(), keyvalue["ip4"].ToString(), keyvalue["ipfrom1"].ToString(), keyvalue["ipfrom2"].ToString(), keyvalue["state"].ToString(),keyvalue["lng"].ToString() };
                }
                //删除
                if (act == "del")
                {
                    paras = new object[] { keyvalue["id"].ToString(), keyvalue["state"].ToString() };
                }
                //导出
                if (act == "export") 
                {
                    string foldPath = "";
                    // The dialogs must run on the form's UI thread. Invoke waits for the delegate,
                    // so jd_data is filled before the response is built.
                    fm.Invoke(new Action(() =>
                    {
                        FolderBrowserDialog osdlg = new FolderBrowserDialog();
                        osdlg.ShowNewFolderButton = false;
                        osdlg.Description = Resources.Common1;
                        DialogResult dr = osdlg.ShowDialog();
                        if (dr == DialogResult.OK)
                        {
                            foldPath = osdlg.SelectedPath;
                            //获取数据
                            string sqlExpor = " adduserid,ip3,ip4,ipfrom1,ipfrom2,lng,DATE_FORMAT(Addtime,'%Y-%m-%d %H:%i:%S') as Addtime,DATE_FORMAT(updatetime,'%Y-%m-%d %H:%i:%S') as updatetime ";
                            // The language is escaped before it is concatenated into the where
                            // clause, and rows are read from the ipbanned table newest first.
                            DataSet dss = CommonClass.SqlSelectAll(args, sqlExpor, new string[] { " lng='" + EscapeSqlValue(language) + "' " }, "   ORDER BY id DESC", "ipbanned");
                            if (dss != null)
                            {
                                SaveFileDialog dialog = new SaveFileDialog();
                                dialog.Filter = "excel files (*.csv)|*.csv";
                                string fileName = LRPara.SITEID + Resources.CommonConfigAddress + "-" + DateTime.Now.ToString("yyyy-MM-dd");
                                // The regex strips spaces, hyphens, underscores and punctuation,
                                // so the date part "yyyy-MM-dd" ends up as yyyyMMdd in the file
                                // name.
                                string filterFileName = System.Text.RegularExpressions.Regex.Replace(fileName, "[ \\[ \\] \\^ \\-_*×――(^)$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\"‘’“”_-]", "");
                                dialog.FileName = filterFileName;
                                // Only the first table of the result set is written, to the chosen
                                // folder as a .csv file.
                                CommonClass.WriteRecord2Csv(dss.Tables[0], foldPath + "\\" + filterFileName + ".csv");
                                jd_data.Add("dialog", foldPath);
                                // For export, the "success" key carries a message text rather than
                                // a true/false flag.
                                jd_data.Add("success", "成功导出数据!");
                            }
                            else
                            {
                                jd_data.Add("dialog", "");
                                jd_data.Add("success", "没有数据可导出!");
                            }
                        }
                        else
                        {
                            // Cancelling the folder dialog reports the same "no data" message as a
                            // null query result.
                            jd_data.Add("dialog", "");
                            jd_data.Add("success", "没有数据可导出!");
                        }
                    }));
                }

                //查询
                if (act == "load")
                {
                    //语言包
                    string lanwhere = string.Empty;
                    // Every query is limited to the requested language.
                    lanwhere = "lng='" + EscapeSqlValue(language) + "' ";
                    //搜索
                    if (tbSearch != "")
                    {
                        string safeSearch = EscapeSqlValue(tbSearch);
                        // The escaped term is placed in LIKE patterns on all four columns. % and _
                        // are not escaped, so in the term they still match as wildcards.
                        lanwhere += " AND (ip3 LIKE '%" + safeSearch + "%' OR ip4 LIKE '%" + safeSearch + "%' OR  ipfrom1 LIKE '%" + safeSearch + "%' OR ipfrom2 LIKE '%" + safeSearch + "%') ";
                    }
                    // dpage and zrows are passed as strings, together with the where clause and
                    // the ordering, to AddressDoval.
                    paras = new object[] { keyvalue["dpage"].ToString(), keyvalue["zrows"].ToString(), lanwhere, " ORDER BY id DESC " };
                }
                if (paras.Length > 0)
                {
                    // AddressDoval's result replaces jd_data for load, add, edit and del. Export
                    // skips this because its paras stay empty, so the object filled inside Invoke
                    // is kept.
                    jd_data = AddressDoval(act, language, tbSearch, paras);
                }

            }
            catch (Exception e)
            {
                msg = e.ToString();
                MyDeBug.debug("FrmJSAPI_Sys-SysGetConfigAddress:" + e.ToString());
            }


            jd_data.Add("errormsg", msg);
            // The callback name follows act; any other type produces a response with only "data".
            if (act == "load")
            {
                response.Add("method", "SysConfigAddressCallBack");
            }
            if (act == "add")
            {
                response.Add("method", "SysConfigAddressAddCallBack");
            }
            if (act == "edit")
            {
                response.Add("method", "SysConfigAddressEditCallBack");
            }
            if (act == "del")
            {
                response.Add("method", "SysConfigAddressDelCallBack");
            }
            if (act == "export")
            {
                response.Add("method", "SysConfigAddressExportCallBack");
            }
            response.Add("data", JsonConvert.SerializeObject(jd_data));
            return JsonConvert.SerializeObject(response);
        }

        //转义SQL字符串中的特殊字符
        private static string EscapeSqlValue(string value)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(value)) return value;
            // Backslashes are doubled and single quotes doubled, so O'Brien\x becomes O''Brien\\x.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion
    }
}
