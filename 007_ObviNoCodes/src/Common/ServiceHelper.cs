/*
 * Wraps HTTP POST calls to a chat server and to an archive server, and turns replies or exceptions
 * into return values instead of throwing. The four action methods and UploadFile build a query
 * string from an action name plus PublicData's site, user and serial values, post through
 * HttpUtil, and deserialize the reply into SetParaResultModel. The archive methods wrap a request
 * in a CODE/ARGS envelope, where ARGS is encoded by LrPoint, post it to the archive host and check
 * RESULT. UpdateVisitorArchives, once the archive server accepts an update, also stores a copy
 * through LrclientAPI.
 */
using ObviNo.Codes.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

using static DorreBex.Code.BelnoRix;
using BelnoRix = DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Common
{
    /// <summary>
    /// 所有请求聊天服务的封装类
    /// </summary>
    public class ServiceHelper
    {
        /// <summary>
        /// 连接服务的方法
        /// </summary>
        /// <param name="action"></param>
        /// <param name="joPara"></param>
        /// <returns></returns>
        public static SetParaResultModel WXBizBindingAPI(string action, JObject joPara)
        {
            // Starts null, and the empty-action return inside the try hands that null straight
            // back, skipping the ?? fallback at the end, so a missing action is the only case that
            // yields null.
            SetParaResultModel oResult = null;
            try
            {
                if (string.IsNullOrEmpty(action))
                {
                    return oResult;
                }

                // For action "X" this builds
                // "{WechatServerUrl}?action=X&sid={SiteID}&uid={UserID}&sn={SN}"; values are
                // inserted as they are.
                string turl = $"{AsApplication.WechatServerUrl}{"?action="}{action}{"&sid="}{PublicData.SiteID}{"&uid="}{PublicData.UserID}{"&sn="}{PublicData.SN}";

                // JObject.ToString writes the parameters as indented JSON text, which becomes the
                // POST body.
                string param = joPara.ToString();
                string result = HttpUtil.SendHttpPost(turl, param);
                // An empty or "null" reply deserializes to null, which the final return replaces
                // with an empty model.
                oResult = JsonConvert.DeserializeObject<SetParaResultModel>(result);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取WXBizBindingAPIPost方法有错误" + action);
                // Any failure in posting or parsing is logged with the action name and returned as
                // a model holding only the exception message.
                oResult = new SetParaResultModel() { errmsg = ex.Message };
            }
            // Ensures a non-null result for every path that reaches this point.
            return oResult ?? new SetParaResultModel();
        }

        /// <summary>
        /// 连接服务的方法
        /// </summary>
        /// <param name="action"></param>
        /// <param name="joPara"></param>
        /// <returns></returns>
        public static SetParaResultModel LrclientAPI(string action, JObject joPara)
        {
            // Same flow as WXBizBindingAPI; only the body serialization and the log text differ.
            SetParaResultModel oResult = null;
            try
            {
                if (string.IsNullOrEmpty(action))
                {
                    return oResult;
                }

                string turl = $"{AsApplication.WechatServerUrl}{"?action="}{action}{"&sid="}{PublicData.SiteID}{"&uid="}{PublicData.UserID}{"&sn="}{PublicData.SN}";

                // JsonConvert.SerializeObject produces the JSON body from the JObject.
                string param = JsonConvert.SerializeObject(joPara);
                string result = HttpUtil.SendHttpPost(turl, param);
                oResult = JsonConvert.DeserializeObject<SetParaResultModel>(result);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取LrclientAPIPost方法有错误" + action);
                oResult = new SetParaResultModel() { errmsg = ex.Message };
            }
            return oResult ?? new SetParaResultModel();
        }
        /// <summary>
        /// 编辑自动回复的接口
        /// </summary>
        /// <param name="action"></param>
        /// <param name="joPara"></param>
        /// <returns></returns>
        public static SetParaResultModel LrOpenAPI(string action, JObject joPara)
        {
            // Same null, exception and fallback handling as the other action methods.
            SetParaResultModel oResult = null;
            try
            {
                if (string.IsNullOrEmpty(action))
                {
                    return oResult;
                }

                string turl = $"{"?action="}{action}{"&sid="}{PublicData.SiteID}{"&uid="}{PublicData.UserID}{"&sn="}{PublicData.SN}";

                string param = JsonConvert.SerializeObject(joPara);
                string result = HttpUtil.SendHttpPost(turl, param);
                oResult = JsonConvert.DeserializeObject<SetParaResultModel>(result);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取LrclientAPIPost方法有错误" + action);
                oResult = new SetParaResultModel() { errmsg = ex.Message };
            }
            return oResult ?? new SetParaResultModel();
        }

        /// <summary>
        /// 编辑自动回复的接口
        /// </summary>
        /// <param name="action"></param>
        /// <param name="joPara"></param>
        /// <returns></returns>
        public static SetParaResultModel AutoReplayAPI(string action, JObject joPara)
        {
            // Same request flow as LrclientAPI; only the log text differs.
            SetParaResultModel oResult = null;
            try
            {
                if (string.IsNullOrEmpty(action))
                {
                    return oResult;
                }

                string turl = $"{AsApplication.WechatServerUrl}{"?action="}{action}{"&sid="}{PublicData.SiteID}{"&uid="}{PublicData.UserID}{"&sn="}{PublicData.SN}";

                string param = JsonConvert.SerializeObject(joPara);
                string result = HttpUtil.SendHttpPost(turl, param);
                oResult = JsonConvert.DeserializeObject<SetParaResultModel>(result);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取AutoReplayAPIPost方法有错误" + action);
                oResult = new SetParaResultModel() { errmsg = ex.Message };
            }
            return oResult ?? new SetParaResultModel();
        }


        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static SetParaResultModel UploadFile(string filepath, string appid = "")
        {
            // An empty path returns this null directly, as with an empty action in the methods
            // above.
            SetParaResultModel oResult = null;
            try
            {
                if (string.IsNullOrEmpty(filepath))
                {
                    return oResult;
                }

                // The action is fixed to UploadFileOSSV2, and appid is appended last, so the
                // default "" leaves "&appid=" with no value.
                string turl = AsApplication.WechatServerUrl + "?action=UploadFileOSSV2" + "&sid=" + PublicData.SiteID + "&uid=" + PublicData.UserID + "&sn=" + PublicData.SN + "&appid=" + appid;

                // PostFile sends the file found at filepath instead of a JSON body.
                string result = HttpUtil.PostFile(turl, filepath);

                oResult = JsonConvert.DeserializeObject<SetParaResultModel>(result);


            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取微信文件上传方法有错误");
                oResult = new SetParaResultModel() { errmsg = ex.Message };
            }
            return oResult ?? new SetParaResultModel();
        }


        /// <summary>
        /// 更新对接档案服务器的数据,注意需要判断返回值,只有返回true的时候,才表示操作成功
        /// </summary>
        /// <param name="args"></param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public static bool UpdateVisitorArchives(string args, out string errormsg)
        {
            // Stays false unless the archive server confirms the update; callers must check it and
            // read errormsg otherwise.
            bool result = false;
            errormsg = "";
            try
            {
                // args must be JSON for ModVisitorsItem; the text "null" gives a null model and
                // the early error return below.
                ModVisitorsItem model = JsonConvert.DeserializeObject<ModVisitorsItem>(args);

                if (model == null)
                {
                    errormsg = "数据没有经过JSON序列化";
                    return result;
                }

                JObject joutresult = null, jopara = null;
                // This code is sent in clear as CODE and is also passed to EnString when encoding
                // ARGS.
                string crdcode = "UPDATE_CUST_ARCHIVE_OWNER";

                jopara = new JObject();
                jopara.Add("AGENTID", PublicData.UserID);
                jopara.Add("SN", PublicData.SN);
                jopara.Add("SID", PublicData.SiteID);
                jopara.Add("KEYVALUE", model.ID);
                jopara.Add("NAME", model.Name);
                jopara.Add("KEYTYPE", model.AppType);
                jopara.Add("TEL", model.Mobile);
                jopara.Add("WXCODE", model.WxCode);
                jopara.Add("EMPID", model.GuishuOperator);
                jopara.Add("REMARK", model.Remark);
                jopara.Add("QQ", model.QQ);
                jopara.Add("EMAIL", model.Email);
                jopara.Add("TAGS", model.Tags);
                jopara.Add("AGE", model.Age);
                jopara.Add("SEX", model.Sex);
                jopara.Add("ADRESS", model.Adress);
                jopara.Add("USERID", PublicData.UserID);
                // An empty VisitorType is replaced by the default customer type "默认客户"; a null
                // VisitorType is passed through as null.
                jopara.Add("CUSTOMTYPE", model.VisitorType == "" ? "默认客户" : model.VisitorType);

                var dresult = new JObject();
                dresult.Add("CODE", crdcode);
                // ARGS is the compact JSON of jopara, encoded with the request code and the
                // ArchivesServer key.
                dresult.Add("ARGS", LrPoint.EnString(jopara.ToString(Formatting.None), crdcode, EnumLrPointKey.ArchivesServer));
                string turl = HttpUtil.SendHttpPost(PublicData.SwtArchivesHost + "/WXBizBindingAPI", dresult.ToString(Formatting.None));
                if (string.IsNullOrEmpty(turl))
                {
                    errormsg = "档案服务器没有返回数据";
                }
                joutresult = JObject.Parse(turl);

                // Missing RESULT and RESULT other than "1" give the same message, but they write
                // different log tags with the raw reply, so the two cases can be told apart.
                if (joutresult == null || !joutresult.ContainsKey("RESULT"))
                {
                    errormsg = "档案服务器返回的数据不正确";
                    ErrorLog.AddLog("更新对接档案服务器的URL2:" + PublicData.SiteID + "," + model.ID + "," + turl);
                }
                else if (BelnoRix.ToObjectString(joutresult["RESULT"]) != "1")
                {
                    errormsg = "档案服务器返回的数据不正确";
                    ErrorLog.AddLog("更新对接档案服务器的URL1:" + PublicData.SiteID + "," + model.ID + "," + turl);
                }
                else
                {
                    // The local copy uses its own key names, for example VISITORID for KEYVALUE
                    // and CUSTOMERNAME for NAME, and sends VisitorType without the default applied
                    // above.
                    jopara = new JObject();
                    jopara.Add("APPID", model.Appid);
                    jopara.Add("VISITORID", model.ID);
                    jopara.Add("CUSTOMERNAME", model.Name);
                    jopara.Add("WXCODE", model.WxCode);
                    jopara.Add("MOBILE", model.Mobile);
                    jopara.Add("GUISHUOPERATOR", model.GuishuOperator);
                    jopara.Add("CUSTOMTYPE", model.VisitorType);
                    jopara.Add("REMARK", model.Remark);
                    jopara.Add("TAGS", model.Tags);
                    jopara.Add("SEX", model.Sex);

                    // The reply from the local call is ignored; success depends only on the
                    // archive server having answered RESULT "1".
                    LrclientAPI("AddVisitoriInfoLoca", jopara);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a reply that cannot be parsed, leaves result false and
                // puts the exception message in errormsg.
                errormsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "更新对接档案服务器的数据的方法有错");
            }
            return result;


        }


        /// <summary>
        /// 按参数中 key 所指的访客ID查询档案服务器（查询备注表）：查到时 code 为 0，data 为档案数据
        /// </summary>
        public static SetParaResultModel GetVisitorArchives(string key, JObject joPara)
        {
            // Reads the visitor ID from joPara at key as a string and calls the string overload.
            string archives = GetVisitorArchives(BelnoRix.ToObjectString(joPara[key]));
            if (string.IsNullOrEmpty(archives))
            {
                return new SetParaResultModel() { errmsg = "档案服务器没有返回数据" };
            }
            // code 0 marks success, and data carries the decoded archive text.
            return new SetParaResultModel() { code = 0, errmsg = "", data = archives };
        }

        /// <summary>
        /// 获取对接档案服务器的数据,失败时返回空字符串
        /// </summary>
        /// <param name="visitorid"></param>
        /// <returns></returns>
        public static string GetVisitorArchives(string visitorid)
        {
            // Empty is returned on every failure path, including caught exceptions.
            string result = "";
            int index = 0;
            try
            {
                // The loop runs again only when the reply is empty; every other path breaks after
                // one parse.
                while (true)
                {
                    string appid = PublicData.SiteID;
                    string uid = PublicData.UserID;
                    string sn = PublicData.SN;
                    int keytype = 7;
                    string ocrdcode = "SEARCH_CUST_ARCHIVE_OWNER";

                    var joresult = new JObject();
                    joresult.Add("CODE", ocrdcode);

                    var itemjo = new JObject();
                    itemjo.Add("AGENTID", uid);
                    itemjo.Add("SN", sn);
                    itemjo.Add("SID", appid);
                    itemjo.Add("KEYVALUE", visitorid);
                    itemjo.Add("KEYTYPE", keytype);

                    joresult.Add("ARGS", LrPoint.EnString(itemjo.ToString(Formatting.None), ocrdcode, EnumLrPointKey.ArchivesServer));
                    string url = HttpUtil.SendHttpPost(PublicData.SwtArchivesHost + "/WXBizBindingAPI", joresult.ToString(Formatting.None));

                    // index goes 0→1→2→3 across empty replies, so up to four posts are made; after
                    // the fourth empty reply the empty text reaches JObject.Parse, which throws,
                    // and the catch leaves result empty.
                    if (string.IsNullOrEmpty(url) && index <= 2)
                    {
                        index++;
                        continue;
                    }

                    JObject joutresult = JObject.Parse(url);
                    // This search counts RESULT 0 as success, read as an int, whereas the update
                    // method requires RESULT "1".
                    if (joutresult != null && joutresult.ContainsKey("RESULT") && BelnoRix.ToInt(joutresult["RESULT"]) == 0)
                    {
                        // ARGS is decoded with appid (the site ID) and the ArchivesServer key,
                        // while the request was encoded with the request code.
                        result = LrPoint.DeString(BelnoRix.ToObjectString(joutresult["ARGS"]), appid, EnumLrPointKey.ArchivesServer);
                    }
                    else
                    {
                        // A non-success reply is logged with the site, the visitor and the raw
                        // reply text, and result stays empty.
                        ErrorLog.AddLog("更新对接档案服务器的URL3:" + appid + "," + visitorid + "," + url);
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "更新对接档案服务器的数据的方法有错");
            }
            return result;
        }





    }
}
