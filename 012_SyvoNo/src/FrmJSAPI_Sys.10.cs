/*
 * Handles requests whose parameters arrive as JSON text in args[1], and answers each with a JSON
 * string of the form {method, data}. Here method names a callback and data is itself a serialized
 * JSON string. The tag and tag-group methods share one path: build an inner object from LRPara
 * user, SN and site values plus the request fields, pass its compact JSON and the act name through
 * LRPoint.EnString, post {act, info} to tag.ashx, and treat only resultcode "0" as success. The
 * domain-mapping methods hand args[1] to a new SettingsManage and wrap what it returns. The log
 * methods run NewLog.GetData for each month of a range before reading rows with NewLog.GetAllLog,
 * and fetch type and module lists from the log URL.
 */
using ObdaNor;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SyvoNo
{
    partial class FrmJSAPI_Sys
    {
        #region 标签
        #region 标签列表
        /// <summary>
        /// Updates a tag's name, remark and color by id, all read from the JSON in args[1]. A
        /// missing key makes the JObject indexer return null, so ToString throws inside the try and
        /// the reply carries success false with the default message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysUpdateTags(List<string> args)
        {
            // jo becomes the data payload and send is the outer wrapper; both are filled only
            // after the try block, so every path returns the same shape.
            JObject jo = new JObject();
            JObject send = new JObject();
            bool resultbool = false;
            // erro is replaced only for resultcode 10012 and is never cleared, so a successful
            // reply still carries this failure text; callers have to read success first.
            string erro = "修改标签失败";
            try
            {
                // Only args[1] is read; a list with fewer than two entries throws here and ends in
                // the catch with the default reply.
                JObject parms = JObject.Parse(args[1]);
                string name = parms["name"].ToString();
                string remark = parms["remark"].ToString();
                string color = parms["color"].ToString();
                string tid = parms["id"].ToString();
                JObject dataObj = new JObject();
                dataObj.Add("act", "updatetag");
                JObject ArchiveObj = new JObject();
                // userid, sn and siteid come from LRPara on every tag call, not from the caller's
                // JSON.
                ArchiveObj.Add("userid", LRPara.USERID);
                ArchiveObj.Add("sn", LRPara.SN);
                ArchiveObj.Add("siteid", LRPara.SITEID);
                ArchiveObj.Add("name", name);
                ArchiveObj.Add("remark", remark);
                ArchiveObj.Add("color", color);
                ArchiveObj.Add("id", tid);
                // info holds what LRPoint.EnString returns for the compact inner JSON, the act
                // string and the ArchivesServer key; act is read back from dataObj so both places
                // use the same value.
                dataObj.Add("info", LRPoint.EnString(ArchiveObj.ToString(Formatting.None), dataObj["act"].ToString(), EnumLrPointKey.ArchivesServer));
                // Every tag and tag-group action in this file posts to the same tag.ashx endpoint
                // and is told apart only by the act field of the compact outer object.
                string strResult = HttpUtil.SendHttpPost(LRPara.SWT_ARCHIVES_SERVER_HOST + "api/tag.ashx", dataObj.ToString(Formatting.None), false);
                JObject makersResult = JObject.Parse(strResult);
                // This is checked before the success test: resultcode "10012" swaps in the
                // already-exists message while success stays false.
                if (makersResult["resultcode"].ToString() == "10012")
                {
                    erro = "该标签已存在";
                }
                if (string.IsNullOrEmpty(strResult))
                {
                    MyDeBug.debug("修改标签失败：" + LRPara.USERID);
                }
                else
                {
                    if (makersResult != null && makersResult.ContainsKey("resultcode"))
                    {
                        // Only the exact string "0" counts as success; any other code is logged
                        // with the site id and the raw reply.
                        if (makersResult["resultcode"].ToString() == "0")
                        {
                            resultbool = true;
                        }
                        else
                        {
                            MyDeBug.debug("SysUpdateTags fail1：" + LRPara.SITEID + "," + strResult);
                        }
                    }
                    else
                    {
                        // Replies that lack a resultcode key take this branch and are logged the
                        // same way.
                        MyDeBug.debug("SysUpdateTags fail：" + LRPara.SITEID + "," + strResult);
                    }
                }
            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys.SysUpdateTags" + e.ToString());
            }
            // Example reply on success:
            // {"method":"UpdateTagCallBack","data":"{\"success\":true,\"erro\":\"...\"}"}. The
            // data value is a string that the receiver must parse a second time.
            jo.Add("success", resultbool);
            jo.Add("erro", erro);
            send.Add("method", "UpdateTagCallBack");
            send.Add("data", JsonConvert.SerializeObject(jo));
            return JsonConvert.SerializeObject(send);
        }
        #endregion

        #region 删除标签
        /// <summary>
        /// Deletes the tag whose id is in args[1]. It follows the same post-and-check path as
        /// SysUpdateTags, with act deletetag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysDeleteTags(List<string> args)
        {
            JObject jo = new JObject();
            JObject send = new JObject();
            bool resultbool = false;

            try
            {
                JObject parms = JObject.Parse(args[1]);
                string tid = parms["id"].ToString();
                JObject dataObj = new JObject();
                dataObj.Add("act", "deletetag");
                JObject ArchiveObj = new JObject();
                ArchiveObj.Add("userid", LRPara.USERID);
                ArchiveObj.Add("sn", LRPara.SN);
                ArchiveObj.Add("siteid", LRPara.SITEID);
                ArchiveObj.Add("id", tid);
                dataObj.Add("info", LRPoint.EnString(ArchiveObj.ToString(Formatting.None), dataObj["act"].ToString(), EnumLrPointKey.ArchivesServer));
                string strResult = HttpUtil.SendHttpPost(LRPara.SWT_ARCHIVES_SERVER_HOST + "api/tag.ashx", dataObj.ToString(Formatting.None), false);
                JObject makersResult = JObject.Parse(strResult);
                if (string.IsNullOrEmpty(strResult))
                {
                    MyDeBug.debug("删除标签失败：" + LRPara.USERID);
                }
                else
                {
                    if (makersResult != null && makersResult.ContainsKey("resultcode"))
                    {
                        if (makersResult["resultcode"].ToString() == "0")
                        {
                            resultbool = true;
                        }
                        else
                        {
                            MyDeBug.debug("deletetag fail1：" + LRPara.SITEID + "," + strResult);
                        }
                    }
                    else
                    {
                        MyDeBug.debug("deletetag fail：" + LRPara.SITEID + "," + strResult);
                    }
                }

            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys.deletetag" + e.ToString());
            }
            // Only success is returned; this reply has no erro key, unlike the update and add
            // calls.
            jo.Add("success", resultbool);
            send.Add("method", "SysDeleteTagsCallBack");
            send.Add("data", JsonConvert.SerializeObject(jo));
            return JsonConvert.SerializeObject(send);
        }
        #endregion
        #endregion

        #region 标签分组
        #region 添加标签分组
        /// <summary>
        /// Creates a tag group from name, type and ordertype in args[1]. The group id is generated
        /// here and not taken from the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysSetTagsGroup(List<string> args)
        {
            JObject jo = new JObject();
            JObject send = new JObject();
            bool resultbool = false;
            string erro = "添加标签组失败";
            try
            {
                JObject parms = JObject.Parse(args[1]);
                string name = parms["name"].ToString();
                string type = parms["type"].ToString();
                string order = parms["ordertype"].ToString();
                JObject dataObj = new JObject();
                dataObj.Add("act", "addtaggroup");
                JObject ArchiveObj = new JObject();
                ArchiveObj.Add("userid", LRPara.USERID);
                ArchiveObj.Add("sn", LRPara.SN);
                ArchiveObj.Add("siteid", LRPara.SITEID);
                ArchiveObj.Add("name", name);
                ArchiveObj.Add("ordertype", order);
                ArchiveObj.Add("type", type);
                // Example: "3f2504e0-4f89-11d3-9a0c-0305e82c3301" loses its hyphens, leaving 32
                // hex digits, and is cut to "3f2504e04f8911d3". The gid is therefore 16 lowercase
                // hex characters drawn from a fresh Guid on each call.
                ArchiveObj.Add("gid", Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16));
                dataObj.Add("info", LRPoint.EnString(ArchiveObj.ToString(Formatting.None), dataObj["act"].ToString(), EnumLrPointKey.ArchivesServer));
                string strResult = HttpUtil.SendHttpPost(LRPara.SWT_ARCHIVES_SERVER_HOST + "api/tag.ashx", dataObj.ToString(Formatting.None), false);
                JObject makersResult = JObject.Parse(strResult);
                // Same 10012 handling as tag update, here with the group-already-exists message.
                if (makersResult["resultcode"].ToString() == "10012")
                {
                    erro = "该标签组已存在";
                }
                if (string.IsNullOrEmpty(strResult))
                {
                    MyDeBug.debug("添加标签组失败：" + LRPara.USERID);
                }
                else
                {
                    if (makersResult != null && makersResult.ContainsKey("resultcode"))
                    {
                        if (makersResult["resultcode"].ToString() == "0")
                        {
                            resultbool = true;
                        }
                        else
                        {
                            MyDeBug.debug("addtaggroup fail1：" + LRPara.SITEID + "," + strResult);
                        }
                    }
                    else
                    {
                        MyDeBug.debug("addtaggroup fail：" + LRPara.SITEID + "," + strResult);
                    }
                }

            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys.SysSetTagsGroup" + e.ToString());
            }
            jo.Add("erro", erro);
            jo.Add("success", resultbool);
            send.Add("method", "SysSetTagsGroupCallBack");
            send.Add("data", JsonConvert.SerializeObject(jo));
            return JsonConvert.SerializeObject(send);
        }
        #endregion

        #region 修改标签分组
        /// <summary>
        /// Changes name, type and ordertype of an existing group. Unlike SysSetTagsGroup, it sends
        /// the caller's id under "id" instead of a fresh "gid".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysUpdateTagsGroup(List<string> args)
        {
            JObject jo = new JObject();
            JObject send = new JObject();
            bool resultbool = false;
            string erro = "修改标签组失败";
            try
            {
                JObject parms = JObject.Parse(args[1]);
                string name = parms["name"].ToString();
                string type = parms["type"].ToString();
                string order = parms["ordertype"].ToString();
                string tid = parms["id"].ToString();
                JObject dataObj = new JObject();
                dataObj.Add("act", "updatetaggroup");
                JObject ArchiveObj = new JObject();
                ArchiveObj.Add("userid", LRPara.USERID);
                ArchiveObj.Add("sn", LRPara.SN);
                ArchiveObj.Add("siteid", LRPara.SITEID);
                ArchiveObj.Add("name", name);
                ArchiveObj.Add("ordertype", order);
                ArchiveObj.Add("type", type);
                ArchiveObj.Add("id", tid);
                dataObj.Add("info", LRPoint.EnString(ArchiveObj.ToString(Formatting.None), dataObj["act"].ToString(), EnumLrPointKey.ArchivesServer));
                string strResult = HttpUtil.SendHttpPost(LRPara.SWT_ARCHIVES_SERVER_HOST + "api/tag.ashx", dataObj.ToString(Formatting.None), false);
                JObject makersResult = JObject.Parse(strResult);
                // This shares the already-exists message with SysSetTagsGroup, so both group calls
                // report code 10012 the same way.
                if (makersResult["resultcode"].ToString() == "10012")
                {
                    erro = "该标签组已存在";
                }
                if (string.IsNullOrEmpty(strResult))
                {
                    MyDeBug.debug(" 修改标签组失败：" + LRPara.USERID);
                }
                else
                {
                    if (makersResult != null && makersResult.ContainsKey("resultcode"))
                    {
                        if (makersResult["resultcode"].ToString() == "0")
                        {
                            resultbool = true;
                        }
                        else
                        {
                            MyDeBug.debug("updatetaggroup fail1：" + LRPara.SITEID + "," + strResult);
                        }
                    }
                    else
                    {
                        MyDeBug.debug("updatetaggroup fail：" + LRPara.SITEID + "," + strResult);
                    }
                }
            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys.UpdateTagsGroup" + e.ToString());
            }
            jo.Add("success", resultbool);
            jo.Add("erro", erro);
            // This callback name has no Sys prefix, unlike SysSetTagsGroupCallBack; the receiver
            // is told to call exactly this string.
            send.Add("method", "UpdateTagsGroupCallBack");
            send.Add("data", JsonConvert.SerializeObject(jo));
            return JsonConvert.SerializeObject(send);
        }
        #endregion

        #region 删除标签分组
        /// <summary>
        /// Deletes the group whose id is in args[1]; the reply holds only success, under
        /// DeleteTagsGroupCallBack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysDeleteTagsGroup(List<string> args)
        {
            JObject jo = new JObject();
            JObject send = new JObject();
            bool resultbool = false;
            try
            {
                JObject parms = JObject.Parse(args[1]);
                string tid = parms["id"].ToString();
                JObject dataObj = new JObject();
                dataObj.Add("act", "deletetaggroup");
                JObject ArchiveObj = new JObject();
                ArchiveObj.Add("userid", LRPara.USERID);
                ArchiveObj.Add("sn", LRPara.SN);
                ArchiveObj.Add("siteid", LRPara.SITEID);
                ArchiveObj.Add("id", tid);
                dataObj.Add("info", LRPoint.EnString(ArchiveObj.ToString(Formatting.None), dataObj["act"].ToString(), EnumLrPointKey.ArchivesServer));
                string strResult = HttpUtil.SendHttpPost(LRPara.SWT_ARCHIVES_SERVER_HOST + "api/tag.ashx", dataObj.ToString(Formatting.None), false);
                JObject makersResult = JObject.Parse(strResult);
                if (string.IsNullOrEmpty(strResult))
                {
                    MyDeBug.debug("删除标签组失败：" + LRPara.USERID);
                }
                else
                {
                    if (makersResult != null && makersResult.ContainsKey("resultcode"))
                    {
                        if (makersResult["resultcode"].ToString() == "0")
                        {
                            resultbool = true;
                        }
                        else
                        {
                            MyDeBug.debug("SysDeleteTagsGroup fail1：" + LRPara.SITEID + "," + strResult);
                        }
                    }
                    else
                    {
                        MyDeBug.debug("SysDeleteTagsGroup fail：" + LRPara.SITEID + "," + strResult);
                    }
                }

            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys.SysDeleteTagsGroup" + e.ToString());
            }
            jo.Add("success", resultbool);
            send.Add("method", "DeleteTagsGroupCallBack");
            send.Add("data", JsonConvert.SerializeObject(jo));
            return JsonConvert.SerializeObject(send);
        }
        #endregion

        #region 标签组排序
        /// <summary>
        /// Sends a new group order. Unlike the other tag calls, it does not parse args[1] and
        /// forwards it whole.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysOrderGroup(List<string> args)
        {
            JObject jo = new JObject();
            JObject send = new JObject();
            bool resultbool = false;
            try
            {
                JObject dataObj = new JObject();
                dataObj.Add("act", "ordergroup");
                JObject ArchiveObj = new JObject();
                ArchiveObj.Add("userid", LRPara.USERID);
                ArchiveObj.Add("sn", LRPara.SN);
                ArchiveObj.Add("siteid", LRPara.SITEID);
                // args[1] is added as a plain string, so the inner JSON holds it as an escaped
                // string value; text such as [1,2] becomes "[1,2]", not a nested array.
                ArchiveObj.Add("orderdata", args[1]);
                dataObj.Add("info", LRPoint.EnString(ArchiveObj.ToString(Formatting.None), dataObj["act"].ToString(), EnumLrPointKey.ArchivesServer));
                string strResult = HttpUtil.SendHttpPost(LRPara.SWT_ARCHIVES_SERVER_HOST + "api/tag.ashx", dataObj.ToString(Formatting.None), false);
                JObject makersResult = JObject.Parse(strResult);
                if (string.IsNullOrEmpty(strResult))
                {
                    MyDeBug.debug("排序标签组失败：" + LRPara.USERID);
                }
                else
                {
                    if (makersResult != null && makersResult.ContainsKey("resultcode"))
                    {
                        if (makersResult["resultcode"].ToString() == "0")
                        {
                            resultbool = true;
                        }
                        else
                        {
                            MyDeBug.debug("SysOrderGroup fail1：" + LRPara.SITEID + "," + strResult);
                        }
                    }
                    else
                    {
                        MyDeBug.debug("SysOrderGroup fail：" + LRPara.SITEID + "," + strResult);
                    }
                }

            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys.SysOrderGroup" + e.ToString());
            }
            jo.Add("success", resultbool);
            send.Add("method", "SysOrderGroupCallBack");
            send.Add("data", JsonConvert.SerializeObject(jo));
            return JsonConvert.SerializeObject(send);
        }
        #endregion

        #region 更新站点域名对照
        /// <summary>
        /// Passes args[1] to SettingsManage.Para_OffLineDomainDZData and wraps the returned JObject
        /// as the data of Para_OffLineDomainDZDataCallBack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysOffLineDomainDZ(List<string> args)
        {
            JObject jo = new JObject();
            JObject back = new JObject();
            SettingsManage sm = new SettingsManage();
            try
            {
                back = sm.Para_OffLineDomainDZData(args[1].ToString());

                // method and data are added only after the SettingsManage call returns; if that
                // call throws, jo stays empty and the reply is {} with no method name.
                jo.Add("method", "Para_OffLineDomainDZDataCallBack");
                jo.Add("data", JsonConvert.SerializeObject(back));
            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Para-Para_OffLineDomainDZData:" + e.ToString());
            }
            return JsonConvert.SerializeObject(jo);
        }
        #endregion

        #region 添加站点域名对照
        /// <summary>
        /// The same wrapper as SysOffLineDomainDZ, around Para_AddOffLineDomainDZData, with the
        /// same empty {} reply when the call throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysAddOffLineDomainDZ(List<string> args)
        {
            JObject jo = new JObject();
            JObject back = new JObject();
            SettingsManage sm = new SettingsManage();
            try
            {

                back = sm.Para_AddOffLineDomainDZData(args[1].ToString());

                // The callback name follows the SettingsManage method name, not this method's
                // name.
                jo.Add("method", "Para_AddOffLineDomainDZDataCallBack");
                jo.Add("data", JsonConvert.SerializeObject(back));
            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Para-Para_AddOffLineDomainDZData:" + e.ToString());
            }
            return JsonConvert.SerializeObject(jo);
        }
        #endregion

        #region 删除站点域名对照
        /// <summary>
        /// The same wrapper again, around Para_DeleteOffLineDomainDZData; a throw leaves the reply
        /// as {}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysDelOffLineDomainDZ(List<string> args)
        {
            JObject jo = new JObject();
            JObject back = new JObject();
            SettingsManage sm = new SettingsManage();
            try
            {

                back = sm.Para_DeleteOffLineDomainDZData(args[1].ToString());

                // The callback says Del while the SettingsManage method says Delete; the receiver
                // is told to call this exact string.
                jo.Add("method", "Para_DelOffLineDomainDZDataCallBack");
                jo.Add("data", JsonConvert.SerializeObject(back));
            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Para-Para_DelOffLineDomainDZData:" + e.ToString());
            }
            return JsonConvert.SerializeObject(jo);
        }
        #endregion

        #region 编辑站点域名对照
        /// <summary>
        /// The same wrapper, around Para_ChangeOffLineDomainDZData; args[1] is passed on unparsed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysChangeOffLineDomainDZ(List<string> args)
        {
            JObject jo = new JObject();
            JObject back = new JObject();
            SettingsManage sm = new SettingsManage();
            try
            {

                back = sm.Para_ChangeOffLineDomainDZData(args[1].ToString());

                // Like the other three, method and data appear only when the SettingsManage call
                // completed.
                jo.Add("method", "Para_ChangeOffLineDomainDZDataCallBack");
                jo.Add("data", JsonConvert.SerializeObject(back));
            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Para-Para_ChangeOffLineDomainDZData:" + e.ToString());
            }
            return JsonConvert.SerializeObject(jo);
        }
        #endregion
        #endregion

        #region 操作日志

        #region 同步日志
        /// <summary>
        /// Brings log data up to date with NewLog.GetData for each month of the requested range. It
        /// then reads the filtered rows with NewLog.GetAllLog and returns them as an array of
        /// objects, one per row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysCheckLog(List<string> args)
        {
            JObject jo = new JObject();
            JObject retrunObj = new JObject();
            JArray ja = new JArray();
            JObject jt = new JObject();
            // res starts true and is then set by each GetData call in turn.
            bool res = true;
            string erromsg = "";
            JObject backJO = new JObject();
            string returnMsg = string.Empty;
            DateTime dtBegin = new DateTime();
            DateTime dtEnd = new DateTime();
            string type = "";
            string operatorname = "";
            string modularname = "";
            string childmodalmname = "";

            try
            {
                JObject InfoObj = JObject.Parse(args[1].ToString());
                // Convert.ToDateTime parses the text using the current culture; a missing or
                // unparsable value throws, and the catch sets the exception message.
                dtBegin = Convert.ToDateTime(InfoObj["dtBegin"].ToString());
                dtEnd = Convert.ToDateTime(InfoObj["dtEnd"].ToString());
                type = InfoObj["type"].ToString();
                operatorname = InfoObj["operatorname"].ToString();
                modularname = InfoObj["modularname"].ToString();
                childmodalmname = InfoObj["childmodalmname"].ToString();
                List<DateTime> AllMonth = new List<DateTime>();
                // The month list has count+1 entries stepping from dtBegin: for count 2 it holds
                // dtBegin, dtBegin plus one month and dtBegin plus two months. A count of 0 or
                // less gives dtBegin alone.
                int count = NewLog.GetMonth(dtBegin, dtEnd);
                if (count > 0)
                {
                    for (int i = 0; i <= count; i++)
                    {
                        // AddMonths keeps the day of the month where it exists and otherwise
                        // clamps it, so a start on the 31st lands on the last day of shorter
                        // months.
                        AllMonth.Add(dtBegin.AddMonths(i));
                    }
                }
                else
                {
                    AllMonth.Add(dtBegin);
                }
                foreach (DateTime time in AllMonth)
                {
                    // Each pass overwrites res, so the value tested below is the one from the last
                    // month in the list.
                    res = NewLog.GetData(time);
                }
                if (!res)
                {
                    // erromsg starts empty, so the appended text is the whole message on this
                    // path.
                    erromsg += "数据同步失败";
                }
                else
                {
                    //获取所有当前站点操作日志数据
                    DataTable dtContent = NewLog.GetAllLog(dtBegin, dtEnd, type, operatorname, modularname, childmodalmname);
                    // GetAllLog gets the same range and the four text filters from args[1]. A null
                    // or empty table leaves obj as an empty array and still reports success.
                    if (dtContent != null && dtContent.Rows.Count != 0)
                    {
                        for (int i = 0; i < dtContent.Rows.Count; i++)
                        {
                            DataRow dr = dtContent.Rows[i];
                            JObject jt1 = new JObject();
                            foreach (DataColumn dc in dtContent.Columns)
                            {
                                // Every column is copied as text under its own column name; DBNull
                                // becomes an empty string through ToString, so each value the
                                // receiver gets is a string.
                                jt1.Add(dc.ColumnName, dr[dc.ColumnName].ToString());
                            }
                            ja.Add(jt1);
                        }
                    }
                    // On success erromsg is replaced by the two range dates in yyyy-MM-dd form
                    // joined with 至 and followed by the success text.
                    erromsg = dtBegin.ToString("yyyy-MM-dd") + "至" + dtEnd.ToString("yyyy-MM-dd") + "数据同步成功";
                }
            }
            catch (Exception)
            {
                // Any exception, including a missing key in args[1], replaces the message; rows
                // already added to ja before the throw are still sent.
                erromsg = "数据同步失败，发生异常，请联系客服！";
            }
            // data is the serialized backJO holding obj, success and errormsg, wrapped under
            // SysCheckLogCallBack.
            backJO.Add("obj", ja);
            backJO.Add("success", res);
            backJO.Add("errormsg", erromsg);
            retrunObj.Add("method", "SysCheckLogCallBack");
            retrunObj.Add("data", JsonConvert.SerializeObject(backJO));
            return JsonConvert.SerializeObject(retrunObj);

        }
        #endregion

        #region 从日志服务器获取类型列表
        /// 从日志服务器获取类型列表
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string LogGetdata(List<string> args)
        {
            // Does not read args. It posts only the site id as JSON to
            // LRPara.Log_AllDataSystem_URL with action=Get and returns the handletypelist and
            // modularlist arrays from the reply.
            string errormsg = "";
            bool success = false;
            JArray ja = new JArray();
            JArray ja2 = new JArray();
            JObject jt = new JObject();
            JObject retrunObj = new JObject();
            try
            {
                JObject args0 = new JObject();
                args0.Add("siteid", LRPara.SITEID);
                string args0a = args0.ToString(Formatting.None);
                // The body is the compact form {"siteid":...}, built fresh on each call.
                string return_p = HttpUtil.SendHttpPost(LRPara.Log_AllDataSystem_URL + "?action=Get", args0a, false);
                if (return_p.Length == 0)
                {
                    // An empty reply counts as failure with no message text.
                    success = false;
                    errormsg = "";
                }
                else
                {
                    JObject jo = JObject.Parse(return_p);
                    // success is read through its text form: a JSON true gives "True", which
                    // bool.Parse accepts regardless of case. A missing key throws and goes to the
                    // catch.
                    if (!bool.Parse(jo["success"].ToString()))
                    {
                        success = false;
                        // The server's error text goes only to the debug log; errormsg is only
                        // ever set to an empty string in this method.
                        MyDeBug.debug("错误：" + jo["error"].ToString());
                    }
                    else
                    {
                        success = true;
                        // Both lists are parsed again from their text, so each must be a JSON
                        // array; if either one fails to parse, the catch takes over.
                        ja = JArray.Parse(jo["handletypelist"].ToString());
                        ja2 = JArray.Parse(jo["modularlist"].ToString());
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the reply is then built from whatever values the
                // variables had reached.
                MyDeBug.debug(ex);
            }
            // Both list keys and the two status keys are added on every path, so the receiver
            // always finds all four, with empty arrays when nothing was fetched.
            jt.Add("handletypelist", ja);
            jt.Add("modularlist", ja2);
            jt.Add("success", success);
            jt.Add("errormsg", errormsg);
            retrunObj.Add("method", "SysLogGetdataCallBack");
            retrunObj.Add("data", JsonConvert.SerializeObject(jt));
            return JsonConvert.SerializeObject(retrunObj);
        }
        #endregion
        #endregion
    }
}
