/*
 * Runs once a seat's login result arrives and sets up everything that seat needs, using the task
 * item fetched from the pool for the site and user. Login data is stored first. Many loaders are
 * then handed to the thread pool with one shared JObject holding siteId and userId, and none of
 * them is awaited. The synchronous calls (chat kinds, keyword levels, function rights, user sets,
 * settings, advert tokens) all finish inside this method, so the rights and settings they fill are
 * in place when the later checks read them. Cached invite phrases and address lists come from
 * per-site files under the local data folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Dal {
    /// <summary>
    /// 用户登录初始化
    /// </summary>
    public partial class DaoSwtServer
    {


        /// <summary>
        /// 初始化基础信息
        /// </summary>
        public static void InitLoginData(string host, string strSiteID, string strUserId, ModSwtPoolLoginResult reObj) {
            // A logout result carries nothing to initialise, so the method returns before it
            // touches the pool or queues any work.
            if (reObj.LoginState == "logout") { return; }

            // The pool item for this site and user is the shared target that every later step
            // fills. Without it there is nowhere to store data, so the method returns and nothing
            // is queued.
            ModSwtPoolSyncItem swtItem = EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(strSiteID, strUserId);
            if (swtItem == null) { return; }

            // This one JObject is the state object for most of the queued workers below, so they
            // all receive the same instance. The quick-reply branch later adds a key to it, after
            // several workers have already been queued with it.
            JObject obj = new JObject();
            obj.Add("siteId", new JValue(strSiteID));
            obj.Add("userId", new JValue(strUserId));

            // The host, MA and the whole login result are stored before any worker is queued, so
            // this data is on the item by the time the workers are started.
            EllaTec.Codes.Pool.AsApplication.SwtTaskList.SetLoginData(strSiteID, strUserId, host, reObj.MA, reObj, DateTime.Now);
            // Tag data loads on a pool thread and this method never waits for it.
            ThreadPool.QueueUserWorkItem(DaoTag.InitTag, obj);
            // the seat's history-database check and the service centre's message templates (SwtItemWork, .11: nothing made it)
            SwtItemWork swtItemWork = new SwtItemWork { swtItem = swtItem };
            // The history-database check runs on a pool thread, and the template data runs as a
            // separate task on the same item. Neither is awaited, so their order against each
            // other and against the steps below is not fixed.
            ThreadPool.QueueUserWorkItem(swtItemWork.CheckHistoryDataBase);
            System.Threading.Tasks.Task.Factory.StartNew(swtItemWork.InitTemplateSendData);

            //解析地址修正
            // Dou.GetSwtLoginResultString stands nowhere: string nowAllAuthJson = Dou.GetSwtLoginResultString(swtItem.SwtLoginResult);
            string nowAllAuthJson = null;
            if (!string.IsNullOrEmpty(nowAllAuthJson)) {
                string[] nowAuthArr = nowAllAuthJson.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < nowAuthArr.Length; i++) {
                    string aaa = nowAuthArr[i];
                    string[] nowAuthArr2 = aaa.Split(new string[] { Dou.DbParaName(EnumDbDataField.__RID) }, StringSplitOptions.RemoveEmptyEntries);
                    bool isHasCannCai = nowAuthArr2.Length > 2;
                    if (!isHasCannCai) { continue; }

                    ModAddressXiuZhengItem item = new ModAddressXiuZhengItem();
                    item.OldCity = Uri.UnescapeDataString(nowAuthArr2[0]);
                    item.NewCity = Uri.UnescapeDataString(nowAuthArr2[1]);
                    item.Percent = nowAuthArr2[2].ToIntZero();
                    item.Percent = !(item.Percent >= 0 && item.Percent <= 100) ? 100 : item.Percent;
                    if (string.IsNullOrEmpty(item.OldCity)) { continue; }

                    bool isHasCannCai2 = nowAuthArr2.Length > 3;
                    if (isHasCannCai2) { //判断是查单还是查多资质的
                        item.Target = nowAuthArr2[3].ToIntZero();
                        item.Target = item.Target > 2 ? 0 : item.Target;
                    }

                    swtItem.XiuZhengAddressList.Add(item);
                }
            }

            //获取常用邀请语
            string strInvitePath = (SystemPara.LocalDataPath + "\\") + strSiteID + "\\";
            // The site folder is created even when no cache file exists yet, so anything that
            // later writes into it finds the folder in place.
            if (!Directory.Exists(strInvitePath)) {
                Directory.CreateDirectory(strInvitePath);
            }
            strInvitePath = strInvitePath + "ChangYongYaoQingYu.dat";
            // Without a cache file the seat simply gets no stored invite phrases. An empty or null
            // deserialised list is ignored the same way.
            if (File.Exists(strInvitePath)) {
                // The file is expected to hold an ArrayList of strings. Each element is cast to
                // string in the foreach before being copied into a List<string> for the pool.
                ArrayList cannArr = (ArrayList)FileUtil.DeserializeFileToObject(strInvitePath);
                if (cannArr != null && cannArr.Count > 0) {
                    List<string> viewcannList = new List<string>();
                    foreach (string cc in cannArr) { viewcannList.Add(cc); }
                    EllaTec.Codes.Pool.AsApplication.SwtTaskList.SetChangYongInviteMessage(strSiteID, strUserId, viewcannList);
                }
            }

            // This is the same per-site folder as above, and it is checked again before the second
            // cache file is read.
            string strCannUrlPath = (SystemPara.LocalDataPath + "\\") + strSiteID + "\\";
            if (!Directory.Exists(strCannUrlPath)) {
                Directory.CreateDirectory(strCannUrlPath);
            }
            strCannUrlPath = strCannUrlPath + "CannUrl.dat";
            if (File.Exists(strCannUrlPath)) {
                // The cast expects a List<ModSwtCannUrlItem>. The pool is only updated when that
                // list has at least one entry.
                List<ModSwtCannUrlItem> cannUrlList = (List<ModSwtCannUrlItem>)FileUtil.DeserializeFileToObject(strCannUrlPath);
                if (cannUrlList != null && cannUrlList.Count > 0) {
                    EllaTec.Codes.Pool.AsApplication.SwtTaskList.SetSwtCannUrlItemList(strSiteID, strUserId, cannUrlList);
                }
            }

            // Cross-site data loads in the background with the shared state object.
            ThreadPool.QueueUserWorkItem(DaoSwtCrossSite.InitCrossSite, obj);
            // The seat's chat kinds and keyword levels come with the login result; its function rights are loaded before
            // the robot / AI / card checks below read them (the loaders the original called: DaoSwtServer.10's
            // CallInitChatKind, CallInitKeyWordLevelData and CallInitFunctionAuth).
            DaoSwtChatKind.InitChatKind(strSiteID, strUserId, reObj.SidKind);
            DaoSwtKeyWordLevel.InitData(strSiteID, strUserId, reObj.KeyWordLevel);
            DaoSwtFunctionAuth.InitFunctionAuth(obj);

            //快捷回复
            if (reObj.CannTick > DaoSwtQuick.GetQuickLocalPathTicks(strSiteID, strUserId)) {
                DaoSwtQuick.DownLoadQuick(strSiteID, strUserId);
            } else {
                // A quickUserId equal to the seat's own user id makes the file reader load this
                // seat's personal replies. It is set on the shared object itself.
                obj["quickUserId"] = new JValue(strUserId);
                ThreadPool.QueueUserWorkItem(DaoSwtQuick.ReadQuickFromFile, obj);
                // For sites where this flag is true, a second read is queued with its own object,
                // whose quickUserId is an empty string. That second read is only queued in the
                // cache branch.
                if (EllaTec.Codes.DingZhi.NID95408643BusinessUtil.IsQuickCydaRia(strSiteID)) {
                    JObject shareObj = new JObject();
                    shareObj.Add("siteId", new JValue(strSiteID));
                    shareObj.Add("userId", new JValue(strUserId));
                    shareObj.Add("quickUserId", new JValue(""));
                    ThreadPool.QueueUserWorkItem(DaoSwtQuick.ReadQuickFromFile, shareObj);
                }
            }

            // IP data downloads in the background and the method does not wait for it.
            ThreadPool.QueueUserWorkItem(DaoSwtIP.DownLoadIPData, obj);

            // SetSiteNotice stands nowhere: if (!string.IsNullOrEmpty(reObj.SiteNotice)) {
            //     SetSiteNotice(strSiteID, strUserId, reObj.SiteNotice);
            // }
            // SetSystemNotice stands nowhere: if (!string.IsNullOrEmpty(reObj.SystemNotice)) {
            //     SetSystemNotice(strSiteID, strUserId, reObj.SystemNotice);
            // }
            if (!string.IsNullOrEmpty(reObj.ChatlistNode)) {
                // Only display nodes that are already selected on the item are filtered. The list
                // is copied first, because the original is cleared and refilled in the loop.
                if (swtItem.ChatlistNode_Show.Count > 0) {
                    List<string> viewcannListDis = new List<string>();
                    viewcannListDis.AddRange(swtItem.ChatlistNode_Show);
                    swtItem.ChatlistNode_Show.Clear();
                    foreach (string cc in viewcannListDis) {
                        if (string.IsNullOrEmpty(cc)) { continue; }
                        // A node stays only if the login result's node string contains it wrapped
                        // in the separator on both sides. Because of the wrapping, a node name
                        // that is only part of a longer name does not match. With separator S,
                        // node "a" matches "SaS" but not "SabS".
                        bool isHasitem = reObj.ChatlistNode.IndexOf(Dou.DbParaName(EnumDbDataField.__RID) + cc + Dou.DbParaName(EnumDbDataField.__RID)) != -1;
                        if (isHasitem) {
                            swtItem.ChatlistNode_Show.Add(cc);
                        }
                    }
                }
            }

            // The node display is refreshed on the UI thread through Invoke. This call blocks
            // until the main form has processed it.
            // RefreshChatlistNodeShow stands nowhere: EllaTec.Codes.Pool.AsApplication.MainForm.Invoke(new Action(() => RefreshChatlistNodeShow(swtItem)));

            ThreadPool.QueueUserWorkItem(GetSiteAuthInfo, obj);
            DaoSwtSetting.LoadSiteidUserSets(swtItem);

            // The function rights were filled synchronously above, so a non-null entry here means
            // this seat has the robot right. The knowledge-base cache and service setting are then
            // queued.
            if (swtItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.Robot) != null) {
                ThreadPool.QueueUserWorkItem(DaoRobot.InitZhishikuCache, obj);
                ThreadPool.QueueUserWorkItem(DaoRobot.GetServiceSetting, obj);
            }

            if (swtItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.BaiduAIRobot) != null) {
                // The full item is looked up again by its key to reach its fields. These values go
                // into static fields on DaoRobot_BaiduAI, so each login that passes this check
                // overwrites what an earlier login stored there.
                ModSwtFunctionAuthItem aiAuthItem = swtItem.SwtFunctionAuthList.GetItem(x => x.AuthKey == EnumSwtFunctionAuth.BaiduAIRobot);
                if (aiAuthItem != null) {
                    DaoRobot_BaiduAI.LrAuth_IsOpen = Convert.ToBoolean(aiAuthItem.Isopen);
                    DaoRobot_BaiduAI.LrAuth_Count = aiAuthItem.AuthCount;
                    DaoRobot_BaiduAI.LrAuth_Timeout = aiAuthItem.AuthMaxTime;
                    DaoRobot_BaiduAI.LrAuth_AiHost_Internal = aiAuthItem.AuthOther;
                }
            }

            try {
                // Dou.SetSiteState/GetSiteKey stand nowhere: Dou.SetSiteState(Dou.GetSiteKey(strSiteID), true);
            } catch {
            }
            // This open state is fetched in the background with the shared object.
            ThreadPool.QueueUserWorkItem(DaoBdtgServer.GetPELDETRAOpenState, obj);

            // Setting parameter names are mapped to the keys they fill on the item. Many tree-view
            // names share the single key Form, and two different names map to
            // OpmChatNoReplyTransferedNotice. Values may repeat, but each key must be unique,
            // because the collection initializer uses Add and a repeated name throws before
            // GetSettings runs.
            Dictionary<string, EnumSwtSettingParaKey> dicParaName = new Dictionary<string, EnumSwtSettingParaKey> {
                { Dou.DbParaName(EnumDbDataField.CHATMESSAGE_ISREAD,  Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.RobotFirst},
                { Dou.DbParaName(EnumDbDataField.CHATMESSAGE_CONTENT,  Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.RobotFirstTime},

                { Dou.DbParaName(EnumDbDataField.USERS_TITLE) + Dou.ZH_CN, EnumSwtSettingParaKey.IsOpenMsgCancel_cn },
                { Dou.DbParaName(EnumDbDataField.USERS_TITLE) + Dou.ZH_TW, EnumSwtSettingParaKey.IsOpenMsgCancel_big5 },
                { Dou.DbParaName(EnumDbDataField.USERS_TITLE) + Dou.EN_US, EnumSwtSettingParaKey.IsOpenMsgCancel_en },
                { Dou.DbParaName(EnumDbDataField.USERS_TITLE) + Dou.JA_JP, EnumSwtSettingParaKey.IsOpenMsgCancel_ja },
                { Dou.DbParaName(EnumDbDataField.USERS_TITLE) + Dou.KO_KR, EnumSwtSettingParaKey.IsOpenMsgCancel_kr },

                { Dou.DbParaName(EnumDbDataField.USERS_REMARK, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.IsOpenMsgRead},

                { Dou.DbParaName(EnumDbDataField.CHATUSERS_LASTRECEIVETIME) + "stop", EnumSwtSettingParaKey.History_Time_Stop},
                { Dou.DbParaName(EnumDbDataField.USERS_QQ)+ "stop", EnumSwtSettingParaKey.History_Num_Stop},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_TITLE)+"Banner_stop", EnumSwtSettingParaKey.ThridServicePageTitle},
                { Dou.DbParaName(EnumDbDataField.USERS_URLS)+"Banner_stop", EnumSwtSettingParaKey.ThridServicePageUrl},
                { Dou.DbParaName(EnumDbDataField.VISITORS_ORDERSTATE)+"Banner_stop", EnumSwtSettingParaKey.ThridServicePageOpen},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_USERID)+"stop", EnumSwtSettingParaKey.History_Count},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_MESSAGESTYPE, "share"), EnumSwtSettingParaKey.OperatorDeptment},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_USERNAME, "share"), EnumSwtSettingParaKey.ChatNoReplyTransferedTime},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_PHOTO, "share"), EnumSwtSettingParaKey.ChatNoReplyTransferedType},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_IP, "share"), EnumSwtSettingParaKey.ChatNoReplyTransferedNotice},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_RECEIVETIME, "share"), EnumSwtSettingParaKey.OpmChatNoReplyTransferedNotice},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_OPLOGINNAME, "share"), EnumSwtSettingParaKey.OperatorInviteCount},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_HISTORYCOUNT, "share"), EnumSwtSettingParaKey.OperatorManualReceiveRobotCount},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_KEFUID, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.BdtgQuickInviteMsg},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_KNEWORDS, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.KeyWordAutoReplay},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_TQTYPE, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.KeyWordAutoReplayType},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_RECEIVEID, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.VisitorInfoCaiji},
                { Dou.DbParaName(EnumDbDataField.ADMIN_URLS), EnumSwtSettingParaKey.CurrentUserHeadImageDefault},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_HISTORYCOUNT, "admin") + strUserId + Dou.DbParaName(EnumDbDataField.CHATHISTORY_MESSAGE, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.CurrentUserHeadImageSet},
                { Dou.DbParaName(EnumDbDataField.CHATUSERS_HISTORYCOUNT, "admin") + strUserId + Dou.DbParaName(EnumDbDataField.CHATHISTORY_FROM, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.CurrentUserFriendlyName},
                { Dou.DbParaName(EnumDbDataField.COLUMNS_SHOWTYPE, "submitArchiveUrl"), EnumSwtSettingParaKey.SubmitArchiveUrl},
                { Dou.DbParaName(EnumDbDataField.COLUMNS_URLS, "submitArchiveUrlisOpen"), EnumSwtSettingParaKey.IsOpenSubmitArchive},
                { Dou.DbParaName(EnumDbDataField.COLUMNS_NAME, "keywords"), EnumSwtSettingParaKey.SensitiveWords},
                { "TreeIDVisitorDefaultEntranceUrl", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorURL_Track", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorTitle_Track", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorURLRef_Track", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorSearchWords_Track", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorCity_Track", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorIsp_Track", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorAdvAccount_Track", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorSearchType_Track", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorAdvEntrance_Track", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorIPSource1", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorIPSource2", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorIPSource3", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorIPSource4", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorIPSource5", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorIPSource6", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorArea1", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorArea2", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorArea3", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorArea4", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorArea5", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorArea6", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorArea7", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorArea8", EnumSwtSettingParaKey.Form},
                { "TreeIDVisitorArea9", EnumSwtSettingParaKey.Form},
                { "RobotGlobalTrusteeship", EnumSwtSettingParaKey.RobotGlobalTrusteeship},
            };

            bool isOpenQuickFunction = EllaTec.Codes.Pool.SystemPara.IsUseKeHuOwnBaiduTranslateFunc;
            // The own-translation entry is only requested when this system flag is on. The same
            // flag guards the parsing at the end of the method, so that value is only read when it
            // was asked for.
            if (isOpenQuickFunction) {
                // 是否启用客户单独的百度翻译功能的配置
                dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_SHOWJS, "BaiDuTranslateid_share"), EnumSwtSettingParaKey.BaiDuTranslateid_share);
            }
            // Each of these three optional entries is added only when its flag on the item is set,
            // and each name is built from a fixed prefix plus a per-site field name. Add throws if
            // a built name already exists in the map.
            if (swtItem.IsOpmNAD) {
                dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_URLS, "opmNAD7179" +  Dou.DbParaName(EnumDbDataField.USERS_QQ, Dou.GetSiteSettingCharNum(swtItem))), EnumSwtSettingParaKey.OpmNAD71799537);
            }
            if (swtItem.IsOpmNCG) {
                dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_URLS, "opmNCG8094" +  Dou.DbParaName(EnumDbDataField.ADMIN_TUISONG, Dou.GetSiteSettingCharNum(swtItem))), EnumSwtSettingParaKey.OpmNCG80941051);
            }
            if (swtItem.IsOpmNCU) {
                dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_URLS, "opmNCU2088" + Dou.DbParaName(EnumDbDataField.USERS_WEIXINNUM, Dou.GetSiteSettingCharNum(swtItem))), EnumSwtSettingParaKey.OpmNCU20882096);
            }
            // Both visitor source flags add the same key to the dictionary.
            // ModSwtPoolSyncItem.SwtSiteInfo stands nowhere: if (swtItem.SwtSiteInfo.IsOpenVisitorSource) {
            //     dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_SHOWJS, "visitorSourceConfiguration_share"), EnumSwtSettingParaKey.VisitorSourceConfigurationShare);
            // }
            // ModSwtPoolSyncItem.SwtSiteInfo stands nowhere: if (swtItem.SwtSiteInfo.IsOpenVisitorSourceShare) {
            //     dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_SHOWJS, "visitorSourceConfiguration_share"), EnumSwtSettingParaKey.VisitorSourceConfigurationShare);
            // }

            dicParaName.Add(Dou.DbParaName(EnumDbDataField.CHOUTLINECHARS_OVERCHAR, "ychatTime_ouf") + Dou.DbParaName(EnumDbDataField.CHOUTLINECHARS_AWAYCHAT, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.AutoAnswer3_Time);
            // These entries are added to every request, whatever the flags.
            dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_NAME, "ychat_ouf") + Dou.DbParaName(EnumDbDataField.CHOUTLINECHARS_AWAYCHAT, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.AutoAnswer3);
            dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_CONTENT, "message2"), EnumSwtSettingParaKey.VReplyTimeout_share);
            dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_URLS, "opmChatNoReplyTransferedNotice"), EnumSwtSettingParaKey.OpmChatNoReplyTransferedNotice);
            dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_CONTENT, "formweixinnum"), EnumSwtSettingParaKey.DefaultWeiXinNum);
            dicParaName.Add(Dou.DbParaName(EnumDbDataField.COLUMNS_CONTENT, "FormWeiXinQrCode"), EnumSwtSettingParaKey.DefaultWeiXinQRCode);
            dicParaName.Add(Dou.DbParaName(EnumDbDataField.ADMIN_PHONE, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.CurrentUserPhoneNum);
            dicParaName.Add(Dou.DbParaName(EnumDbDataField.USERS_WEIXINNUM, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.CurrentUserWeiXinNum);
            dicParaName.Add(Dou.DbParaName(EnumDbDataField.ADMIN_WEIXINQRCODE, Dou.GetSiteSettingCharNum(swtItem)), EnumSwtSettingParaKey.CurrentUserWeiXinQRCode);

            //获取配置信息
            GetSettings(obj, dicParaName);
            ThreadPool.QueueUserWorkItem(DaoLkbServer.InitLKBAuthData, obj);
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(state => InitSwtItemCache(swtItem));

            if (swtItem.VisitorSourceConfig == null) {
                // ModSwtPoolSyncItem.SwtSiteInfo stands nowhere: swtItem.VisitorSourceConfig = swtItem.SwtSiteInfo.VisitorSourceConfig;
            }

            // The card loaders for each channel are queued only when the seat holds that channel's
            // right. Each loader gets the same shared object, and the method does not wait for any
            // of them.
            if (swtItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.DouYin) != null) {
                ThreadPool.QueueUserWorkItem(DaoDouYinKF.getDouyinMiniCard, obj);
                ThreadPool.QueueUserWorkItem(DaoDouYinKF.getDouyinKfounfCard, obj);
                ThreadPool.QueueUserWorkItem(DaoDouYinKF.getDouyinQCard, obj);
                ThreadPool.QueueUserWorkItem(DaoDouYinKF.getDouyinQRCard, obj);
            }
            if (swtItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.KuaiShou) != null) {
                ThreadPool.QueueUserWorkItem(DaoKuaiShou.getKfounfCard, obj);
            }
            if (swtItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.JuLiang) != null) {
                ThreadPool.QueueUserWorkItem(DaoJuLiang.getOneClickCard, obj);
            }
            if (swtItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.XiaoHS) != null) {
                ThreadPool.QueueUserWorkItem(DaoXiaoHS.getXiaoHSCard, obj);
                ThreadPool.QueueUserWorkItem(DaoXiaoHS.getXiaoHSCardByKos, obj);
                ThreadPool.QueueUserWorkItem(DaoXiaoHS.getXiaoHSLiuZi, obj);
                ThreadPool.QueueUserWorkItem(DaoXiaoHS.getXiaoHSLiuZiByKos, obj);
                ThreadPool.QueueUserWorkItem(DaoXiaoHS.getXiaoHSLuoDi, obj);
                ThreadPool.QueueUserWorkItem(DaoXiaoHS.getXiaoHSJyk, obj);
                ThreadPool.QueueUserWorkItem(DaoXiaoHS.getXiaoHSJykByKos, obj);
            }

            // Advert tokens are fetched synchronously with the item itself rather than the shared
            // object.
            DaoTencentAdvert.HttpGetTokens(swtItem);

            // Without the own-translation flag there is nothing left to do. The translation key
            // was also never requested, so it is not read.
            if (!EllaTec.Codes.Pool.SystemPara.IsUseKeHuOwnBaiduTranslateFunc) { return; }

            // 客户专属百度翻译id配置
            string strKeHuOwnBaiduTranslateDataTemp = swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.BaiDuTranslateid_share);
            if (!string.IsNullOrEmpty(strKeHuOwnBaiduTranslateDataTemp)) {
                // The value is a '|'-separated list of "key,value" pairs, and only pairs that
                // split into exactly two parts are added. For example, "a,b|c|x,y,z" adds only
                // ("a","b"): "c" has one part and "x,y,z" has three.
                string[] keHuOwnBaiduTranslateURLValueItemArray = strKeHuOwnBaiduTranslateDataTemp.Split(new char[] { '|' });
                foreach (string jj in keHuOwnBaiduTranslateURLValueItemArray) {
                    try {

                        string[] jj1 = jj.Split(new char[] { ',' });
                        bool isKeyValueItem = jj1.Length == 2;
                        if (isKeyValueItem) {
                            // The target dictionary is a static on SystemPara, so entries persist
                            // across logins. Add throws on a key that is already present, which is
                            // caught below, logged, and the loop moves on to the next pair.
                            EllaTec.Codes.Pool.SystemPara.dicKeHuOwnBaiduTranslateData.Add(jj1[0], jj1[1]);
                        }
                    } catch (Exception ex) {
                        ErrorLog.AddErrorLog(ex, "客户专属百度翻译初始化出错");
                    }
                }
            }
        }
    }
}
