/*
 * Builds the JSON object submitted when a chat is archived, combining visitor details from the
 * chat body, archive sheet fields, colour marks, tags, messages and search tracks into one
 * JObject. GetSubmitValue fills the object in a fixed order and mutates the "visitorInfo" node in
 * place for sites matched by ZENNELIABusinessUtil or BRIBETIXBusinessUtil. The archive sheet comes
 * from the formArchive JSON when given, else from AsApplication.VisitorArchivesList, else from an
 * empty item. Any failure is logged, and the object built so far is returned.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

using System.Web;
using Newtonsoft.Json;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 提交归档对象
    /// </summary>
    public class ModSubmitArchive
    {
        /// <summary>
        /// 取得提交信息
        /// </summary>
        /// <param name="swtItem">SWT的数据对象</param>
        /// <param name="chatItem">聊天的数据对象</param>
        /// <param name="formArchive">表单归档代码</param>
        /// <returns></returns>
        public JObject GetSubmitValue(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, string formArchive = null) {
            // Created outside the try so the method never returns null; on a failure the caller
            // gets whatever sections were added before the exception.
            JObject totalObj = new JObject();
            try {
                // The chat body built from the SWT item is the source for most visitor fields
                // below; each value is read by key and converted with ToObjectString.
                JObject chatBodyObj = chatItem.GetJsonForSwtBodyChat(swtItem);

                //访客基本信息
                VisitorInfoForSubmit visitorInfoForSubmit = new VisitorInfoForSubmit();
                visitorInfoForSubmit.siteid = swtItem.SiteId;
                visitorInfoForSubmit.cid = chatBodyObj["lookid"].ToObjectString();
                visitorInfoForSubmit.cname = chatBodyObj["lookname"].ToObjectString().RemoveHtmlTag();
                visitorInfoForSubmit.cnote = chatBodyObj["headRemark"].ToObjectString();
                visitorInfoForSubmit.opentime = chatBodyObj["opentime"].ToObjectString();
                visitorInfoForSubmit.vcounts = chatItem.SwtVisitorInfo.VisiteCounts;
                visitorInfoForSubmit.lastoname = chatBodyObj["lastOname"].ToObjectString();
                visitorInfoForSubmit.sourceurl = chatBodyObj["refurl"].ToObjectString();
                visitorInfoForSubmit.firsturl = chatBodyObj["firsturl"].ToObjectString();
                visitorInfoForSubmit.currenturl = chatBodyObj["releurl"].ToObjectString();
                visitorInfoForSubmit.currenturltitle = chatBodyObj["releurlTitle"].ToObjectString();
                visitorInfoForSubmit.ip = chatBodyObj["ip"].ToObjectString();
                visitorInfoForSubmit.ipinfo = chatBodyObj["IPinfo"].ToObjectString();
                visitorInfoForSubmit.iplocation = chatBodyObj["UC_ip"].ToObjectString();
                visitorInfoForSubmit.resolution = chatBodyObj["UC_resolution"].ToObjectString();
                visitorInfoForSubmit.monitorcolor = chatBodyObj["UC_monitorcolor"].ToObjectString();
                visitorInfoForSubmit.lng = chatBodyObj["UC_overlanguage"].ToObjectString();
                visitorInfoForSubmit.timezone = chatBodyObj["UC_timezone"].ToObjectString();
                visitorInfoForSubmit.os = chatBodyObj["UC_os"].ToObjectString();
                visitorInfoForSubmit.browser = chatBodyObj["UC_browser"].ToObjectString();
                visitorInfoForSubmit.ua = chatBodyObj["UC_ua"].ToObjectString();
                visitorInfoForSubmit.explain = chatBodyObj["askdescription"].ToObjectString();
                visitorInfoForSubmit.searchkey = chatBodyObj["searchkey"].ToObjectString();
                visitorInfoForSubmit.searchengine = chatBodyObj["searchengine"].ToObjectString();
                visitorInfoForSubmit.currentoname = chatItem.Operator;
                // Serialized then turned back into a JObject so the site-specific blocks further
                // down can add or overwrite keys on the "visitorInfo" node.
                totalObj.Add("visitorInfo", JsonConvert.SerializeObject(visitorInfoForSubmit).ToJObject(true));

                if (EllaTec.Codes.DingZhi.ZENNELIABusinessUtil.IsSiteIdMatch(chatItem.AppID)) {
                    int appType = (int)chatItem.AppType;
                    string kind44Param1 = string.Empty;
                    string kind44Param2 = string.Empty;
                    string kind44Param3 = string.Empty;
                    // The three kind44 values start empty and are filled by reference.
                    EllaTec.Codes.DingZhi.ZENNELIABusinessUtil.ParseKind44(chatItem, ref kind44Param1, ref kind44Param2, ref kind44Param3);
                    // This is a reference into totalObj, so writes through it change the stored
                    // "visitorInfo" node directly.
                    var visitorInfoObj = totalObj["visitorInfo"];
                    visitorInfoObj["appType"] = appType;
                    visitorInfoObj["kind44Param1"] = kind44Param1;
                    visitorInfoObj["kind44Param2"] = kind44Param2;
                    visitorInfoObj["kind44Param3"] = kind44Param3;
                    var searchEngineToken = visitorInfoObj["searchEngine"];
                    if (searchEngineToken == null || searchEngineToken.ToObjectString() == string.Empty) {
                        // Only the first track's SearchUrl is considered; if that one is empty,
                        // later tracks are not tried and "searchEngine" stays unset.
                        string searchUrl = chatItem.SwtTrackInfos == null ? null : chatItem.SwtTrackInfos.Select(t => t.SearchUrl).FirstOrDefault();
                        if (!string.IsNullOrEmpty(searchUrl))
                            visitorInfoObj["searchEngine"] = CheckDataUtil.GetSearchEngine(searchUrl);
                    } else {
                        // An existing value is normalised by passing it through GetSearchEngine
                        // again.
                        visitorInfoObj["searchEngine"] = CheckDataUtil.GetSearchEngine(searchEngineToken.ToObjectString());
                    }
                }

                ModVisitorArchivesItem visitorArchiveItem = null;
                try {
                    // A null or empty formArchive skips parsing and leads to the cached-archive
                    // fallback below.
                    if (!string.IsNullOrEmpty(formArchive)) {
                        // Throws on invalid JSON, which the inner catch logs before moving on.
                        JObject formArchivesJsonObj = JObject.Parse(formArchive);
                        ModVisitorArchivesItem newArchiveItem = new ModVisitorArchivesItem();
                        newArchiveItem.Name = formArchivesJsonObj["name"].ToObjectString().RemoveHtmlTag();
                        newArchiveItem.Mobile = formArchivesJsonObj["phone"].ToObjectString();
                        newArchiveItem.WXCode = formArchivesJsonObj["wxCode"].ToObjectString();
                        newArchiveItem.GuiShuOperator = formArchivesJsonObj["guishuOperator"].ToObjectString();
                        newArchiveItem.VisitorType = formArchivesJsonObj["visitorType"].ToInt();
                        newArchiveItem.Remark = formArchivesJsonObj["remark"].ToObjectString();
                        newArchiveItem.QQ = formArchivesJsonObj["qq"].ToObjectString();
                        newArchiveItem.Email = formArchivesJsonObj["email"].ToObjectString();
                        newArchiveItem.Tag = formArchivesJsonObj["tag"].ToObjectString();
                        newArchiveItem.Sex = formArchivesJsonObj["sex"].ToIntZero();
                        newArchiveItem.Age = formArchivesJsonObj["age"].ToInt();
                        newArchiveItem.Address = formArchivesJsonObj["address"].ToObjectString();
                        newArchiveItem.BaiduLingYinUrl = formArchivesJsonObj["BaiduLingYinUrl"].ToObjectString();
                        newArchiveItem.param5 = formArchivesJsonObj["param5"].ToObjectString();
                        // Assigned only after every field has been read, so a parse failure
                        // part-way leaves visitorArchiveItem null instead of half-filled.
                        visitorArchiveItem = newArchiveItem;
                    }
                } catch (Exception ex) {
                    // A bad form archive does not abort the submit; the cached archive is used
                    // instead.
                    ErrorLog.AddErrorLog(ex, "解析表单归档异常！");
                }

                // Falls back to the stored archive for this visitor ID when no form archive was
                // parsed.
                if (visitorArchiveItem == null)
                    visitorArchiveItem = AsApplication.VisitorArchivesList.Get(chatItem.SwtVisitorInfo.VisitorID);

                // An empty item still yields a "sheetInfo" section, so that key is present
                // whenever this point is reached.
                if (visitorArchiveItem == null)
                    visitorArchiveItem = new ModVisitorArchivesItem();

                JObject sheetJson = visitorArchiveItem.GetJson(swtItem);
                if (EllaTec.Codes.DingZhi.BRIBETIXBusinessUtil.IsSiteMatch(chatItem.AppID)) {
                    string name = "";
                    string mobileNum = "";
                    string weixim = "";
                    string param5 = "";
                    if (visitorArchiveItem.param5.IsNotEmpty()) {
                        try {
                            // param5 is expected to hold JSON; if it does not, the empty catch
                            // leaves all four values as empty strings.
                            JObject param5Json = JObject.Parse(visitorArchiveItem.param5);
                            name = param5Json["name"].ToObjectString();
                            mobileNum = param5Json["tel"].ToObjectString();
                            weixim = param5Json["weixin"].ToObjectString();
                            param5 = param5Json["ActivityId"].ToObjectString();
                        } catch (Exception) { }
                    }
                    // JObject.Add throws on a duplicate key, so if GetJson already emitted "name",
                    // "tel", "weixin" or "ActivityId", the outer catch ends the build here.
                    sheetJson.Add("name", name);
                    sheetJson.Add("tel", mobileNum);
                    sheetJson.Add("weixin", weixim);
                    sheetJson.Add("ActivityId", param5);
                }
                totalObj.Add("sheetInfo", sheetJson);                

                //颜色数组
                List<CustomerColorType> colorList = new List<CustomerColorType>();
                // Index i is used in both ColorKind0 and ColorKind1, so the two lists are read as
                // parallel arrays.
                if (swtItem.SwtLoginResult.ColorKind0 != null) {
                    try {
                        for (int i = 0; i < swtItem.SwtLoginResult.ColorKind0.Count; i++) {
                            CustomerColorType newColorInfo = new CustomerColorType();
                            // Every position adds an entry, filled or default, so list positions
                            // stay aligned with ColorKind0; for ColorKind0 ["3", ""], where "3"
                            // parses to 3, entry 0 gets the URL-decoded ColorKind1[0] name and
                            // entry 1 stays default.
                            if (swtItem.SwtLoginResult.ColorKind0[i].IsNotEmpty()) {
                                int selectedIndex = CheckDataUtil.Check_Int(swtItem.SwtLoginResult.ColorKind0[i]);
                                // Only values above -1 count as a selected colour.
                                bool isColor0 = (selectedIndex > -1);
                                if (isColor0) {
                                    newColorInfo.colorName = HttpUtility.UrlDecode(swtItem.SwtLoginResult.ColorKind1[i]);
                                    newColorInfo.colorIndex = swtItem.SwtLoginResult.ColorKind0[i];
                                }
                            }
                            // If ColorKind1 is shorter than ColorKind0, the indexer throws, and
                            // the empty catch keeps the entries already added.
                            colorList.Add(newColorInfo);
                        }
                    } catch (Exception) { }
                }
                // An empty list is written as the literal "[]" so "colorInfo" is always an array.
                totalObj.Add("colorInfo", (colorList.Count > 0 ? JsonConvert.SerializeObject(colorList) : "[]").ToJArray(false));

                //标记信息
                totalObj.Add("tagInfo", swtItem.TagInfo);

                //消息记录
                var logList = chatItem.MsgList.GetList().Select(l => new { l.MsgSource, l.MsgType, l.MsgContent, l.MsgTime, l.MsgOperator }).ToList();
                // As with colours, an empty list becomes "[]".
                totalObj.Add("msgList", (logList.Count > 0 ? JsonConvert.SerializeObject(logList) : "[]").ToJArray(false));

                //跟踪代码
                JArray trackJsonObj = new JArray();
                // A null track list produces an empty "searchRecord" array.
                if (chatItem.SwtTrackInfos != null) {
                    foreach (var trackInfo in chatItem.SwtTrackInfos) {
                        JObject newTrackInfo = new JObject();
                        // The key "searchUrl" carries the URL-decoded TrackText, and "trackText"
                        // carries TimeText.
                        newTrackInfo["searchUrl"] = HttpUtility.UrlDecode(trackInfo.TrackText);
                        newTrackInfo["trackText"] = trackInfo.TimeText;
                        trackJsonObj.Add(newTrackInfo);
                    }
                }
                totalObj.Add("searchRecord", trackJsonObj);

                // Added last among the common sections, after all of them have been built.
                totalObj.Add("userID", swtItem.UserID);

                // Runs after "visitorInfo" exists, so SelectToken returns that node and the writes
                // below change it in place.
                if (EllaTec.Codes.DingZhi.BRIBETIXBusinessUtil.IsSiteMatch(chatItem.AppID)) {
                    var bodyObj = totalObj.SelectToken("visitorInfo");
                    bodyObj["msg_id"] = chatItem.SessionID;
                    // Encoded as the strings "1" or "0", not as a boolean.
                    bodyObj["isMobile"] = (chatItem.SwtVisitorInfo.IsMobile()) ? "1" : "0";
                    bodyObj["AccountId"] = EllaTec.Codes.DingZhi.BRIBETIXBusinessUtil.GetAccountId(chatItem);
                    bodyObj["BuyKey"] = EllaTec.Codes.DingZhi.BRIBETIXBusinessUtil.GetBuyKey(chatItem);
                    bodyObj["Operator"] = chatItem.Operator;
                    bodyObj["MutiLineOperator"] = chatItem.Operators;
                    // Top-level key, a sibling of "visitorInfo", set to 1 for this site.
                    totalObj.Add("KeHuNo", 1);

                    // DingZhiData is dereferenced without a null check; if it is null, the outer
                    // catch logs the exception and the object built so far is still returned.
                    var dingZhiMsgToken = chatItem.DingZhiData.SelectToken("DingZhiMsg");
                    // A missing token is written as an empty string so the key is always present
                    // for this site.
                    if (dingZhiMsgToken != null)
                        bodyObj["dingZhiMsg"] = (dingZhiMsgToken).ToString();
                    else
                        bodyObj["dingZhiMsg"] = "";

                    var dingZhiExcept = chatItem.DingZhiData.SelectToken("DingZhiExcept");
                    if (dingZhiExcept != null)
                        bodyObj["dingZhiExcept"] = dingZhiExcept.ToString(Newtonsoft.Json.Formatting.None);
                    else
                        bodyObj["dingZhiExcept"] = "";
                }

            } catch (Exception ex) {
                // Logs and falls through to return the partially built object instead of
                // rethrowing.
                ErrorLog.AddErrorLog(ex, $"GetSubmitArchive异常！");
            }

            return totalObj;

        }

    }
}
