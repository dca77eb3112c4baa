/*
 * Serves the operator-management calls and returns each result as a JSON string with a callback
 * method name and a data member that is itself serialized JSON. SysGetOperstor downloads the
 * operator list into the shared SystemPara.operatorsDS_Ext dataset and turns its Operators and
 * Serverkind rows into JSON. SysSetOperstor later uploads that same dataset's pending changes as a
 * compressed DiffGram, so it relies on a prior load having created and filled the dataset. After a
 * confirmed save, the names of deleted operators go to SynDelBinds on a background thread.
 * SysExitUser asks the server to log out a named operator.
 */
using HistoryRecord.Common.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace SyvoNo
{
    partial class FrmJSAPI_Sys
    {

        Object parentForm;
        private Object datavalue;
        /// <summary>
        /// When true, SysSetOperstor sends the current user's friends field to other processes in a
        /// setfriends message before saving, then clears the flag. SysGetOperstor clears it when
        /// its second argument is "1".
        /// </summary>
        private bool save_friend_toswt=false;
        private Object datalist;
        private int pidnumber;
        private int idnumber;
        private Object dataarry;

        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        private Object jaflgnew;
        private Object jss;
        private Object jaflg;
        private int ssss;
        private Object parry;
        private Object parryid;
        /// <summary>
        /// 获取操作员
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public string SysGetOperstor(List<string> args)
        {
            StreamReader stream = null;
            JObject json = new JObject();  //返回json对象
            JObject json1 = new JObject();  //返回结果
            JObject json2 = new JObject();  //定义json对象
            MemoryStream datas = new MemoryStream();
            String msg = string.Empty;
            // Result code sent to the callback: 1 means data loaded, 2 means "load ok" with an
            // empty body, 3 means no r header, and 4 means an HTTP error. It stays 0 for any other
            // r value or an exception.
            int code = 0;
            String NoSiteid = string.Empty;
            try
            {

                // args[1] is read, so callers must pass at least two elements. A shorter list
                // throws inside the try, and the callback then reports code 0.
                string fflg = args[1].ToString();
                if (fflg == "1")
                {
                    save_friend_toswt = false;
                }
                // The site id sent to the server drops its first three characters, and an empty
                // site id is sent as empty. A non-empty id shorter than three characters makes
                // Remove throw, which ends in the catch below.
                if ((string)LRPara.SITEID != "") NoSiteid = ((string)LRPara.SITEID).Remove(0, 3);
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", (string)LRPara.SN);
                // act=load selects loading on the same endpoint that SysSetOperstor posts to with
                // act=save.
                stream = http.GetUrlStream((string)LRPara.SWT_SERVER_HOST + "oc/OperatorTB.aspx" + CommonClass.CdnQuery() + "siteid=" + NoSiteid + "&act=load");

                // On a transport error the method returns at once with code 4 and an empty obj.
                // The finally block still closes the stream.
                if (http.Error)
                {
                    msg = http.ErrorMsg;
                    code = 4;
                    json2.Add("obj", json1);
                    json2.Add("code", code);
                    json.Add("method", "SysGetOperstorCallBack");
                    json.Add("data", JsonConvert.SerializeObject(json2));
                    return JsonConvert.SerializeObject(json);

                }
              
                // The server reports its status in the custom r response header, not in the body.
                // Only "load ok" leads to parsing.
                String r = http.Headers["r"];

                if (r == "load ok")
                {
                    // The body is decompressed into a MemoryStream. A zero-length result gives
                    // code 2.
                    datas = http.jieya_Stream(stream,false);
                    if (datas.Length > 0)
                    {

                        // The dataset is shared through SystemPara, so it is created only once. On
                        // later loads its two tables are cleared before ReadXml, so rows from the
                        // previous load do not remain alongside the new ones.
                        if (SystemPara.operatorsDS_Ext == null)
                        {
                            SystemPara.operatorsDS_Ext = new OperatorsDS_Ext();
                        }
                        else
                        {
                            SystemPara.operatorsDS_Ext.Operators.Clear();
                            SystemPara.operatorsDS_Ext.Serverkind.Clear();
                        }
                        SystemPara.operatorsDS_Ext.ReadXml(datas);
                        datas.Close();
                        // AcceptChanges marks the freshly read rows as unchanged. As a result,
                        // HasChanges in SysSetOperstor reflects only the edits made after this
                        // load.
                        SystemPara.operatorsDS_Ext.AcceptChanges();
                        if (SystemPara.operatorsDS_Ext.Operators.Rows.Count > 0)
                        {
                            JArray operators = new JArray();
                            // An empty filter selects every row, and the sort argument emits them
                            // ordered by name.
                            foreach (DataRow row in SystemPara.operatorsDS_Ext.Operators.Select("", "name asc"))
                            {
                                JObject json3 = new JObject();
                                json3.Add("id", row["id"].ToString());
                                json3.Add("name", row["name"].ToString());
                                json3.Add("password", row["password"].ToString());
                                json3.Add("purview", row["purview"].ToString());
                                json3.Add("maxline", row["maxline"].ToString());
                                json3.Add("friends", row["friends"].ToString());
                                json3.Add("serverkind", row["Serverkind"].ToString());
                                json3.Add("notetick", row["notetick"].ToString());
                                json3.Add("smstick", row["smstick"].ToString());
                                json3.Add("duanxinid", row["duanxinid"].ToString());
                                json3.Add("telid", row["telid"].ToString());
                                json3.Add("friendname", row["friendname"].ToString());
                                json3.Add("noteduanxin", row["noteduanxin"].ToString());
                                json3.Add("html", row["html"].ToString());
                                json3.Add("order", row["order"].ToString());
                                // Multi-line list fields are flattened by turning each CRLF into a
                                // pipe, so "a\r\nb" becomes "a|b". A lone LF is left as it is.
                                json3.Add("areakey", row["areakey"].ToString().Replace("\r\n", "|"));
                                json3.Add("urlkey", row["urlkey"].ToString().Replace("\r\n", "|"));
                                json3.Add("areakey1", row["areakey1"].ToString().Replace("\r\n", "|"));
                                json3.Add("urlkey1", row["urlkey1"].ToString().Replace("\r\n", "|"));
                                json3.Add("iplist", row["iplist"].ToString().Replace("\r\n", "|"));
                                json3.Add("uploadsize", row["uploadsize"].ToString());

                                json3.Add("maclist", row["maclist"].ToString().Replace("\r\n", "|"));
                                json3.Add("quanzhong", row["quanzhong"].ToString());
                                json3.Add("order2", row["order2"].ToString());
                                json3.Add("forbiddentime", row["forbiddentime"].ToString());   // 批量停用禁止时间

                                // The admin flag sets imageindex and selectedimageindex (0 for
                                // admin, 1 otherwise) and the tooltip. With an empty html value it
                                // comes from bit 0x2 of purview: purview 6 gives 6 & 2 = 2, so
                                // admin. Otherwise it comes from the second character of userauth
                                // in the html JSON: "01" gives admin.
                                bool isadmin = false;
                                JObject jsonHtml = new JObject();
                                if (row["html"].ToString() == "")
                                {
                                    isadmin = ((CheckData.Check_Long(row["purview"]) & 0x00000002L) != 0);
                                }
                                else
                                {
                                    if ((row["html"].ToString() != "" && row["html"] != null ))
                                    {
                                        // An html value that is not valid JSON, lacks userauth, or
                                        // has a userauth shorter than two characters throws. The
                                        // catch then ends the whole load with code 0 and an empty
                                        // obj, rather than skipping just that row.
                                        jsonHtml = JObject.Parse(row["html"].ToString());
                                        Char[] ip = jsonHtml["userauth"].ToString().ToCharArray();
                                        isadmin = ip[1].ToString() == "1" ? true : false;
                                    }
                                }
                                json3.Add("imageindex", isadmin ? 0 : 1);
                                json3.Add("selectedimageindex", isadmin ? 0 : 1);
                                json3.Add("tooltiptext", isadmin ? "管理员" : "");
                                operators.Add(json3);
                            }
                            json1.Add("operator", operators);
                        }
                        if (SystemPara.operatorsDS_Ext.Serverkind.Rows.Count > 0)
                        {
                            JArray serverkinds = new JArray();
                            foreach (DataRow row in SystemPara.operatorsDS_Ext.Serverkind.Select())
                            {
                                JObject json3 = new JObject();
                                json3.Add("id", row["id"].ToString());
                                json3.Add("name", row["name"].ToString());
                                json3.Add("note", row["note"].ToString());
                                json3.Add("lng", row["lng"].ToString());
                                json3.Add("maxocount", row["maxocount"].ToString());
                                serverkinds.Add(json3);
                            }

                            json1.Add("serverkind", serverkinds);
                        }

                        // The client disk id is added as Mac whenever a non-empty body was read,
                        // even if both tables come back empty.
                        json1.Add("Mac", CommonClass.BuildClientDISKID());
                        code = 1;
                    }
                    else
                    {
                        code = 2;
                    }
                }
                else if (r == null)
                {
                    // A missing r header is logged as a permission problem and reported as code 3.
                    code =3;
                    MyDeBug.debug("设置权限-没有权限=:r=null");
                }
                else
                {

                    // Any other r value is only logged, and code stays 0.
                    MyDeBug.debug("FrmJSAPI_Sys-SysGetOperstor_获取数据失败返回R=:" + r.ToString());
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysGetOperstor:" + ex.ToString());
            }
            finally
            {
                // Runs on every exit, including the early return after an HTTP error.
                if (stream != null)
                {
                    stream.Close();
                }
            }
            // Every path except the HTTP-error return builds this envelope. obj holds whatever was
            // collected before the failure or success.
            json2.Add("obj", json1);
            json2.Add("code", code);
            json.Add("method", "SysGetOperstorCallBack");
            json.Add("data", JsonConvert.SerializeObject(json2));
            return JsonConvert.SerializeObject(json);

        }
        /// <summary>
        /// 保存操作员
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public string SysSetOperstor(List<string> args)
        {
            JObject json = new JObject();
            JObject json1 = new JObject();
            int code = 0;
            String msg = string.Empty;
            // Nothing is sent when the dataset has no pending changes, and the callback then
            // reports code 0 with an empty errormsg. The dataset is used outside any try block, so
            // SysGetOperstor must have created it first.
            if (SystemPara.operatorsDS_Ext.HasChanges())
            {
                try
                {
                    //修改商务通缓存
                    DataRow drow = SystemPara.operatorsDS_Ext.Operators.FindByname((string)LRPara.USERID);
                    // Only the logged-in user's own row triggers notifications to other processes;
                    // edits to other operators are only uploaded.
                    if (drow != null)
                    {
                        if (save_friend_toswt)
                        {
                            JObject json1_1 = new JObject();
                            JObject json1_11 = new JObject();
                            json1_11.Add("siteid", (string)LRPara.SITEID);
                            json1_11.Add("userid", (string)LRPara.USERID);
                            json1_11.Add("friends", drow["friends"].ToString());
                            json1_1["action"] = "setfriends";
                            json1_1["text"] = json1_11;
                            // The message goes to other processes through SendProcessMessage, with
                            // this process's main window handle as the sender id.
                            ProcessMessage pm = new ProcessMessage();
                            pm.msgtype = "SyvoNo";
                            pm.msgtext = Newtonsoft.Json.JsonConvert.SerializeObject(json1_1);
                            pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                            SendProcessMessage.Send(pm);

                            save_friend_toswt = false;
                        }
                        // When html is set, the html text is sent under the purview key.
                        // Separately, the numeric purview column is parsed and applied locally to
                        // LRPara.OPERATOR_PURVIEW. A non-numeric purview throws, is logged below,
                        // and the upload still goes ahead.
                        if (drow["html"].ToString() != "")
                        {
                        JObject json1_1 = new JObject();
                        JObject json1_11 = new JObject();
                        json1_11.Add("siteid", (string)LRPara.SITEID);
                        json1_11.Add("userid", (string)LRPara.USERID);
                        json1_11.Add("purview", drow["html"].ToString());
                        LRPara.OPERATOR_PURVIEW = long.Parse(drow["purview"].ToString());  //设置权限值   
                        json1_11.Add("friends", drow["friends"].ToString());
                        json1_1["action"] = "set_logininfo";
                        json1_1["text"] = json1_11;
                        ProcessMessage pm = new ProcessMessage();
                        pm.msgtype = "SyvoNo";
                        pm.msgtext = Newtonsoft.Json.JsonConvert.SerializeObject(json1_1);
                        pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                        SendProcessMessage.Send(pm);
                    }
                    }
                }
                catch (Exception ex)
                {
                    // Notification failures are only logged, so the upload that follows still
                    // runs.
                    MyDeBug.debug("FrmJSAPI_Sys-SysSetOperstor_修改商务通缓存:" + ex.ToString());
                }
                MemoryStream datas = new MemoryStream();
                // DiffGram writes the original and current row versions together with row states.
                // This is what carries inserted, modified and deleted rows in a single document.
                SystemPara.operatorsDS_Ext.WriteXml(datas, XmlWriteMode.DiffGram);
                MemoryStream net_datas = new MemoryStream();
                // The compressed copy in net_datas is the one posted, as the zip file field
                // "operator".
                ZipClass.CompressStream(datas, net_datas);
                StreamReader stream = null;
                MemoryStream streamout = new MemoryStream();
                string NoSiteid = string.Empty ;

                if ((string)LRPara.SITEID != "") NoSiteid = ((string)LRPara.SITEID).Remove(0, 3);
                try
                {
                    wwHttp http = new wwHttp();
                    http.PostMode = 2;
                    http.KeepAlive = true;
                    http.AddPostKey("sn", (string)LRPara.SN);
                     // Pending bound names in SystemPara.SynOnames are pushed through
                     // SettingsManage before the upload. The upload continues whatever
                     // UpdateBindNames returns.
                     if(SystemPara.SynOnames.Count>0)
                    {
                            if (!new SettingsManage().UpdateBindNames(SystemPara.SynOnames))
                            {
                            }
                    }
                    http.AddPostKey("oname", (string)LRPara.USERID);
                    http.AddPostZipFile("operator",net_datas);
                    http.GetUrl((string)LRPara.SWT_SERVER_HOST + "oc/OperatorTB.aspx" + CommonClass.CdnQuery()+ "siteid=" + NoSiteid + "&act=save");

                    // An HTTP error here only records msg; the r header check below still decides
                    // the code.
                    if (http.Error)
                    {
                        msg = http.ErrorMsg;
                    }
                    String r = http.Headers["r"];

                    if (r == "save ok")
                    {


                        // Deleted rows have to be collected before AcceptChanges, which removes
                        // them. Their names can be read only through the Original row version,
                        // because deleted rows have no current version.
                        System.Data.DataTable DTchange = SystemPara.operatorsDS_Ext.Operators.GetChanges(System.Data.DataRowState.Deleted);
                        if (DTchange != null && DTchange.Rows.Count > 0)
                        {
                            List<String> names = new List<string>();
                            string tempname = string.Empty;
                            foreach (DataRow row in DTchange.Rows)
                            {
                                tempname = row["name", DataRowVersion.Original].ToString();
                                // Each name is passed on only once, even if it appears on more
                                // than one deleted row.
                                if (!names.Contains(tempname))
                                {
                                    names.Add(tempname);
                                }
                            }
                            if (names.Count > 0)
                            {
                                // Bind removal runs on a background thread, so this call returns
                                // without waiting for it, and IsBackground lets the process exit
                                // while it is still running.
                                Thread thread = new Thread(new ParameterizedThreadStart(SynDelBinds));
                                thread.IsBackground = true;
                                thread.Start(names);
                                
                            }
                        }

                        // Changes are accepted only after "save ok", so after a failed save they
                        // stay pending and are sent again by the next call.
                        SystemPara.operatorsDS_Ext.AcceptChanges();
                        code = 1;
                    }
                    else
                    {
                        code = 2;
                        // Any r other than "save ok", including a missing header, gives code 2.
                        MyDeBug.debug("FrmJSAPI_Sys-SysGetOperstor-r:" + r);
                    } 
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    MyDeBug.debug("FrmJSAPI_Sys-SysGetOperstor:" + ex.ToString());
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
               // For two specific site ids (matched case-insensitively), every operator's name and
               // serverkind are also stored through SettingsManage as a URL-encoded JSON array.
               // This runs after the upload whatever its outcome. An exception here is logged and
               // rethrown out of SysSetOperstor, so no callback JSON is returned.
               if(((string)LRPara.SITEID).ToUpper()== "RENRELIX" || ((string)LRPara.SITEID).ToUpper() == "LGN50496114")
                {
                    //定制单独存储客服昵称和部门
                    try
                    {
                        JArray jsons = new JArray();
                        
                        JObject ss = new JObject();
                        for (int i = 0; i < SystemPara.operatorsDS_Ext.Operators.Count; i++)
                        {
                            JObject json_temp = new JObject();
                            json_temp.Add("name", (string)SystemPara.operatorsDS_Ext.Operators[i].name);
                            json_temp.Add("serverkind", (string)SystemPara.operatorsDS_Ext.Operators[i].Serverkind);
                            jsons.Add(json_temp);
                        }
                        ss.Add("opm_serverkind_index_share", System.Web.HttpUtility.UrlEncode(JsonConvert.SerializeObject(jsons)));
                        SettingsManage mage = new SettingsManage();
                        mage.SaveSettings(ss);
                    }
                    catch(Exception ex)
                    {
                        MyDeBug.debug("FrmJSAPI_Sys-SysGetOperstor-RENRELIX定制单独存储名字部门:" + ex.ToString());
                        throw;
                    }



                }
            }
            json1.Add("code", code);
            json1.Add("errormsg", msg);
            json.Add("method", "SysSetOperstorCallBack");
            json.Add("data", JsonConvert.SerializeObject(json1));
            return JsonConvert.SerializeObject(json);
        }

        /// <summary>
        /// Asks the server to log out the operator named in args[1], on behalf of the current user.
        /// success is true only when the r header equals "ok"; an HTTP error or an exception leaves
        /// it false.
        /// </summary>
        public string SysExitUser(List<string> args)
        {
            JObject json = new JObject();
            String fname = args[1].ToString();
            String resualt = "";
            String msg = string.Empty;
            JObject json1 = new JObject();
            Boolean flag = false;
            try
            {
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("asn", (string)LRPara.SN);
                http.AddPostKey("aname", (string)LRPara.USERID);
                http.AddPostKey("oname", fname);
                // Unlike the other calls, the trimmed site id goes in the POST body instead of the
                // query string, alongside differently named sn and user keys.
                if ((string)LRPara.SITEID != "") resualt = ((string)LRPara.SITEID).Remove(0, 3);
                http.AddPostKey("siteid", resualt);
                http.GetUrl((string)LRPara.SWT_SERVER_HOST + "oc/logoutbyadmin.aspx" + CommonClass.CdnQuery());
                if (http.Error)
                {
                    msg = http.ErrorMsg;
                }
                String r = http.Headers["r"];
                if (r == "ok")
                {
                    flag = true;
                }
                MyDeBug.debug("FrmJSAPI_Sys-SysExitUser-r:" + r);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Sys-SysExitUser-ERR:" + ex.ToString());
            }
            json1.Add("success", flag);
            json.Add("method", "SysExitUserCallBack");
            json.Add("data", JsonConvert.SerializeObject(json1));
            return JsonConvert.SerializeObject(json);
        }

        #region 客服昵称

        /// <summary>
        /// Thread entry point started from SysSetOperstor with the deduplicated names of deleted
        /// operators. The argument arrives as object, so a null, non-list or empty value returns
        /// without doing anything. Other exceptions are caught and logged, because an unhandled
        /// exception on this thread would end the process.
        /// </summary>
        private void SynDelBinds(Object names)
        {
            try
            {
                List<string> lstName = names as List<string>;
                if (lstName == null || lstName.Count==0)
                {
                    return;
                }
                new SettingsManage().DeleteBindNames(lstName);
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception ex)
            {
                MyDeBug.debug("SynDelBinds:" + ex.ToString());
            }
        }

        #endregion

    }
}
