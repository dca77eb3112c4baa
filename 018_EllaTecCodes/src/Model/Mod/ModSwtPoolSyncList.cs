/*
 * Keeps an in-memory pool of ModSwtPoolSyncItem entries and offers lookups, field updates, task
 * start and exit over it. Every method takes the inherited m_Lock around a linear scan of m_List:
 * a reader lock for lookups, counters read back, and task start or exit, and a writer lock for
 * anything that changes an item or the list. Items are found by SiteId plus UserID, by SiteId
 * alone, or by ID. Some setters stop at the first match, while others update every match.
 * Exceptions are swallowed or logged, and the lock is released in finally, so callers get null,
 * zero or no change instead of an exception.
 */
using System;
using System.Collections.Generic;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;
using System.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Pool of per-site, per-user items held in the base class's m_List. Exact string comparison is
    /// used throughout, except the two-argument Get, which compares user names ignoring case.
    /// </summary>
    public class ModSwtPoolSyncList : PoolListBase<ModSwtPoolSyncItem>
    {
        #region 删除
        /// <summary>
        /// 删除指定的一个站点项数据
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        public void Remove(string siteid,string userid)
        {
            try
            {
                // The -1 timeout asks to wait for the writer lock with no time limit, so this call
                // blocks until every reader and writer has released it.
                m_Lock.AcquireWriterLock(-1);
                // The loop has no break, so it keeps scanning after a match instead of stopping at
                // the first item for this site and user.
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID==userid)
                    {
                        AsApplication.SystemSettingInfo.SessionFilter_SiteID.Replace(siteid, "").Replace(Language.Strings.ActionLog.InGeYe_SaveOne_SiteID, "");

                        // The item's Exit is called before the item is taken out of the list, so
                        // the item is told to shut down while it can still be reached through the
                        // pool.
                        m_List[i].Exit("");
                       
                        m_List.RemoveAt(i);
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
        #endregion

        #region 数据列表访问
        /// <summary>
        /// 设置是否微信官方登录
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        public void SetIsWxLogin(string siteid, string userid)
        {
            try
            {
                // Only the flag on the first item matching both site and user is set to true.
                // Nothing here ever sets it back to false.
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        m_List[i].IsWxLogin = true;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
        /// <summary>
        /// 设置生成的带账号的二维码图片地址
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        public void SetGeRenQrCode(string siteid, string userid,string path)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        // Stores the given path string on the first matching item. The path is not
                        // checked, and an unmatched site/user pair leaves every item unchanged.
                        m_List[i].GeRenQrCode = path;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
        /// <summary>
        /// 设置自定义标签数据
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="taginfo"></param>
        public void SetTagData(string siteid, string userid, JObject taginfo)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                // SelectToken returns null when "rows" is absent. Calling Children on null then
                // throws before taginfo is touched, so the caller's object and every item stay as
                // they were.
                JToken rowtk = (JToken)taginfo.SelectToken("rows");
                // Keeps only rows whose dsflag renders as "0", so both a numeric 0 and a string
                // "0" pass, then sorts by ordernum. For example, rows with (dsflag 0, ordernum 2),
                // (1, 1) and (0, 1) become the ordernum 1 row followed by the ordernum 2 row. A
                // row with no dsflag throws, and the whole update is abandoned.
                var newrowtk = rowtk.Children().Where(x => x["dsflag"].ToString() == "0").OrderBy(x => x["ordernum"]);
                JToken cattk = (JToken)taginfo.SelectToken("cat_rows");
                // The same filter and sort is applied to the category rows under "cat_rows".
                var newcattk = cattk.Children().Where(x => x["dsflag"].ToString() == "0").OrderBy(x => x["ordernum"]);

                // Both queries are lazy and only run when JArray.FromObject enumerates them below,
                // after this RemoveAll. They still see the old arrays because rowtk and cattk keep
                // references to them. The caller's taginfo is rewritten in place even if no item
                // matches afterwards.
                taginfo.RemoveAll();

                taginfo.Add("rows", JArray.FromObject(newrowtk));

                taginfo.Add("cat_rows", JArray.FromObject(newcattk));

                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        // The rebuilt JObject itself is stored, not a copy, so later changes the
                        // caller makes to taginfo show up in the item.
                        m_List[i].TagInfo = taginfo;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
        #endregion
        #region 获取访问
        /// <summary>
        /// 通过站点SiteID和用户名获得一个数据项
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public ModSwtPoolSyncItem Get(string siteid, string userid)
        {
            ModSwtPoolSyncItem swtitem = null;
            try
            {
                // A reader lock is enough here because the scan only reads; several lookups can
                // run at once, but not while a writer holds the lock.
                m_Lock.AcquireReaderLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    // With a null or empty userid, the first item for the site is returned
                    // whatever its user. Otherwise the user name must match, ignoring case.
                    if (!string.IsNullOrEmpty(userid))
                    {
                        // If a stored UserID is null, ToLower throws. The catch then hides the
                        // error and the method returns null, even when a later item would have
                        // matched.
                        if (m_List[i].SiteId == siteid && m_List[i].UserID.ToLower() == userid.ToLower())
                        {
                            swtitem = m_List[i];
                            break;
                        }
                    }
                    else
                    {
                        if (m_List[i].SiteId == siteid)
                        {
                            swtitem = m_List[i];
                            break;
                        }
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return swtitem;
        }
        /// <summary>
        /// 通过站点SiteID等获得一个数据项
        /// 平台只选择站点时用到此方法
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public ModSwtPoolSyncItem Get(string siteid, string userid, string viewUserId)
        {
            ModSwtPoolSyncItem swtitem = null;
            
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // With exactly one item in the pool it is returned even if its SiteId differs from
                // siteid. With zero items the result stays null.
                if (m_List.Count == 1)
                {
                    swtitem = m_List[0];
                }
                else if (m_List.Count > 1) 
                {
                    // Among several items, only those for the requested site are considered.
                    var lists = m_List.Where(x=>x.SiteId==siteid).ToList();
                    // A user preference is only applied when the site has more than one item. The
                    // viewed user wins over userid, and both are compared case-sensitively. For
                    // example, with site A holding users u1 and u2, viewUserId u2 gives u2;
                    // viewUserId x with userid u1 gives u1; with neither matching, the first A
                    // item is returned.
                    if (lists.Count > 1)
                    {
                        swtitem = lists.FirstOrDefault(x => x.SiteId == siteid && x.UserID == viewUserId);
                        if (swtitem == null)
                        {
                            swtitem = lists.FirstOrDefault(x => x.SiteId == siteid && x.UserID == userid);
                        }
                    }
                    if (swtitem == null)
                    {
                        // When no item has this site, lists is empty and indexing it throws. The
                        // empty catch then turns that into a null result.
                        swtitem = lists[0];
                    }
                }
            }
            catch 
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return swtitem;
        }
        /// <summary>
        /// 通过虚拟ID号来获取数据
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ModSwtPoolSyncItem GetByXuNiID(string siteid, string id)
        {
            ModSwtPoolSyncItem swtitem = null;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // The ID match runs over the whole list and ignores siteid, so an ID that matches
                // an item of another site still wins over the site fallback.
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].ID == id)
                    {
                        swtitem = m_List[i];
                        break;
                    }
                }
                // Fallback when no item has the ID: the first item of the site, whatever its user.
                if (swtitem == null)
                {
                    for (int i = 0; i < m_List.Count; i++)
                    {
                        if (m_List[i].SiteId == siteid)
                        {
                            swtitem = m_List[i];
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike most methods here, a failure is written to the error log before null is
                // returned.
                ErrorLog.AddErrorLog(e, "GetByXuNiID");
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return swtitem;
        }
        /// <summary>
        /// 通过虚拟ID号来获取数据，没有ID的时候才通过网站前缀和用户名来获取数据
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ModSwtPoolSyncItem GetByXuNiID(string siteid, string userid, string id)
        {
            ModSwtPoolSyncItem swtitem = null;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // Same ID-first search as the two-argument overload.
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].ID == id)
                    {
                        swtitem = m_List[i];
                        break;
                    }
                }
                // The fallback here also requires the user to match exactly, so a site with only
                // other users' items gives null.
                if (swtitem == null)
                {
                    for (int i = 0; i < m_List.Count; i++)
                    {
                        if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                        {
                            swtitem = m_List[i];
                            break;
                        }
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return swtitem;
        }
        #endregion
        #region 属性设置
        public void SetWeiboPermission(string siteid, bool flag)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    // Matches on site only, so when one site has several user items, only the
                    // first one in list order gets the flag.
                    if (m_List[i].SiteId == siteid)
                    {
                        m_List[i].WeiboPermission = flag;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
        /// <summary>
        /// 更新站点的机器人设置信息
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="dic"></param>
        public void SetSwtRobotSettingInfo(string siteid, Dictionary<string, string> dic)
        {
            try
            {
                // The dictionary is logged as JSON before the writer lock is requested, so the log
                // entry is written even if the site is never found.
                CustomLog.AddDevLog(CustomLog.LogChannel.托管, "SetSwtRobotSettingInfo==" + siteid + ";;;;" + Newtonsoft.Json.JsonConvert.SerializeObject(dic));
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid)
                    {
                        // The raw dictionary is stored first. The typed SwtRobotSettings fields
                        // below are then read back from the item through GetRobotSettingInfo, so
                        // they reflect this dictionary.
                        m_List[i].SwtRobotSettingInfo = dic;

                        m_List[i].SwtRobotSettings.repeatspeech = m_List[i].GetRobotSettingInfo(EnumRobotSettingKey.RepeatSpeech).ToBool();
                        m_List[i].SwtRobotSettings.repeatspeechcount = m_List[i].GetRobotSettingInfo(EnumRobotSettingKey.RepeatSpeechCount).ToIntZero();
                        m_List[i].SwtRobotSettings.talkstopgetinfo = m_List[i].GetRobotSettingInfo(EnumRobotSettingKey.TalkStopGetInfo).ToBool();

                        m_List[i].SwtRobotSettings.isstopspeechkeys = m_List[i].GetRobotSettingInfo(EnumRobotSettingKey.IsStopSpeechKeys).ToBool();
                        // The stop-speech keys are expected as a JSON array of strings. If the
                        // text does not parse, the exception is logged, but the dictionary and the
                        // fields set above keep their new values.
                        m_List[i].SwtRobotSettings.stopspeechkeys = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(m_List[i].GetRobotSettingInfo(EnumRobotSettingKey.StopSpeechKeys));

                        break;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "SetSwtRobotSettingInfo");
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
        /// <summary>
        /// 设置百度推广和百度内免开关
        /// </summary>
        /// <param name="siteid"></param>
        public void SetBdtgPermission(string siteid, bool openbaidutg_Flag,bool openbaidunm_Flag, bool isWritePELDETRASendMsgLog, string baidunmAuthData)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    // Site-only match. All four values go to the first item of the site, and other
                    // users' items for the same site keep their old values.
                    if (m_List[i].SiteId == siteid)
                    {
                        m_List[i].BdtgPermission = openbaidutg_Flag;
                        m_List[i].BdnmPermission = openbaidunm_Flag;
                        m_List[i].BdtgWriteSendMsgFlag = isWritePELDETRASendMsgLog;
                        m_List[i].BdnmAuthData = baidunmAuthData;
                        break;
                    }


                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Per-item counter kept for a site and user. GetMinuteDownHisCount reads it back and
        /// SetMinuteDownHisCountToDefault resets it.
        /// </summary>
        public void AddMinuteDownHisCount(string siteid, string userid)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        var item = m_List[i];

                        // The increment is done under the writer lock, so concurrent callers
                        // cannot lose updates. Two calls starting from 0 leave 2.
                        item.MinuteDownHisCount = item.MinuteDownHisCount + 1;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Resets the counter to 0 for the first matching item. An unknown site/user pair changes
        /// nothing.
        /// </summary>
        public void SetMinuteDownHisCountToDefault(string siteid, string userid)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        m_List[i].MinuteDownHisCount = 0;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Returns 0 both when the counter is zero and when no item matches or an exception occurs,
        /// so callers cannot tell these cases apart.
        /// </summary>
        public int GetMinuteDownHisCount(string siteid, string userid)
        {
            int bTimes = 0;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        bTimes = m_List[i].MinuteDownHisCount;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }

            return bTimes;
        }

        /// <summary>
        /// 更新百度内免AuthData
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="baidunmAuthData"></param>
        public void RefreshBdtgNMAuthData(string siteid,  bool openbaidunm_Flag, string baidunmAuthData)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid)
                    {
                        m_List[i].BdnmPermission = openbaidunm_Flag;
                        m_List[i].BdnmAuthData = baidunmAuthData;
                        break;
                    }


                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 设置站点登录数据
        /// </summary>
        public void SetLoginData(string siteid, string userid, string host, string sn, ModSwtPoolLoginResult swtloginresult, DateTime sitelogintime)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                // There is no break, so every item with this site and user gets the login data,
                // not just the first.
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        m_List[i].Host = host;
                        // The displayed host is not taken from the host argument. It is worked out
                        // from siteid by SwtServerHostUtil.
                        m_List[i].WebShowHost = SwtServerHostUtil.ChecKServerUrl(siteid);
                        m_List[i].SN = sn;

                        m_List[i].SwtLoginResult = swtloginresult;

                        m_List[i].SiteLoginTime = sitelogintime;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
        /// <summary>
        /// 设置登录状态
        /// </summary>
        /// <param name="state"></param>
        public void SetLoginState(string siteid, string userid, int state, bool isautolevelstate = false)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        // AutoLevelTime is stamped with the current local time on every call,
                        // whether or not the state change is automatic.
                        m_List[i].IsAutoLevelState = isautolevelstate;
                        m_List[i].State = state;
                        m_List[i].AutoLevelTime = DateTime.Now;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        public void SetAccountLoginCode(string siteid, string accountlogincode)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    // Site-only match, applied to the first item of the site.
                    if (m_List[i].SiteId == siteid)
                    {
                        m_List[i].AccountLoginCode = accountlogincode;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 设置站点在线验证信息
        /// </summary>
        public void SetSwtAuthInfo(string siteid, string userid, ModSwtSiteAuthInfo swtauthinfo)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    // Every item matching site and user receives the same auth info object, since
                    // the loop does not break.
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        m_List[i].SwtAuthInfo = swtauthinfo;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        public void SetChangYongInviteMessage(string siteid, string userid, List<string> changyonginvitemessage)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        // The caller's list instance is stored by reference, so later changes to
                        // it are visible through every matching item.
                        m_List[i].ChangYongInviteMessage = changyonginvitemessage;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        public void SetSwtCannUrlItemList(string siteid, string userid, List<ModSwtCannUrlItem> swtcannurlitemlist)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        // Stored by reference like the invite messages above, and on every
                        // matching item.
                        m_List[i].SwtCannUrlItemList = swtcannurlitemlist;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
        #endregion
        #region 事件
        public void StartTask(string id,frmMain parent)
        {
            try
            {
                // A reader lock is enough because the list itself is not changed. Only the found
                // item is given its parent window and started.
                m_Lock.AcquireReaderLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].ID == id)
                    {
                        // The parent window is set before StartTask, so the task can use it from
                        // the moment it starts.
                        m_List[i].SetParentWindow(parent);
                        m_List[i].StartTask();
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
        }
        /// <summary>
        /// 开始所有启动过的标签网站
        /// </summary>
        public void StartAll(frmMain parent)
        {
            try
            {
                m_Lock.AcquireReaderLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    // A null SwtLoginResult throws here. The catch then ends the scan, so no item
                    // from that point on is started.
                    if (m_List[i].SwtLoginResult.IsResultOK)
                    {
                        m_List[i].SetParentWindow(parent);
                        m_List[i].StartTask();
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
        }
        /// <summary>
        /// 退出所有的网站线程
        /// </summary>
        public void ExitAll()
        {
            try
            {
                // Each item is told to exit, but none is removed, so the items stay in the pool
                // afterwards. Removal happens only through Remove.
                m_Lock.AcquireReaderLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    m_List[i].Exit("");
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
        }
        #endregion

        #region 更新和访问留言的数量

        public void UpdateLeavingMessageCount(string siteid, int count)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid)
                    {
                        // The count is written into the first site item's login result object. A
                        // null login result throws, the catch hides it, and nothing is stored.
                        m_List[i].SwtLoginResult.NoteCounts = count;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Reads back the count set by UpdateLeavingMessageCount for the first item of the site. It
        /// gives 0 when the site is missing or its login result is null.
        /// </summary>
        public int GetLeavingMessageCount(string siteid)
        {
            int count = 0;
            try
            {
                m_Lock.AcquireReaderLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].SiteId == siteid)
                    {
                        count = m_List[i].SwtLoginResult.NoteCounts;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
                count = 0;
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return count;
        }
        #endregion
        #region 更新用户设置
        /// <summary>
        /// 更新对应站点用户的设置
        /// 只更新对应用户的设置，注意
        /// </summary>
        /// <param name="swtItem"></param>
        public void UpdateUserSetInfo(ModSwtPoolSyncItem swtItem)
        {
            try 
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    // Matches on both site and user, so other users' items for the same site keep
                    // their own settings.
                    if (m_List[i].SiteId == swtItem.SiteId && m_List[i].UserID == swtItem.UserID)
                    {
                        // Copies the display, language, reminder and history-chat settings one
                        // field at a time into the stored item's SwtSettingInfo. The stored
                        // objects are kept rather than replaced by the caller's.
                        m_List[i].ChatlistNode_Show = swtItem.ChatlistNode_Show;
                        m_List[i].Lng = swtItem.Lng;

                        m_List[i].SwtSettingInfo.Remind_GuestMsg_AutoOpen = swtItem.SwtSettingInfo.Remind_GuestMsg_AutoOpen;
                        m_List[i].SwtSettingInfo.Remind_GuestMsg_PlaySound = swtItem.SwtSettingInfo.Remind_GuestMsg_PlaySound;
                        m_List[i].SwtSettingInfo.Remind_GuestMsg_Robot_PlaySound = swtItem.SwtSettingInfo.Remind_GuestMsg_Robot_PlaySound;
                        m_List[i].SwtSettingInfo.Remind_GuestMsg_ShowBalloon = swtItem.SwtSettingInfo.Remind_GuestMsg_ShowBalloon;
                        m_List[i].SwtSettingInfo.Remind_GuestMsg_Sound = swtItem.SwtSettingInfo.Remind_GuestMsg_Sound;
                        m_List[i].SwtSettingInfo.Remind_IsSHow_Tip = swtItem.SwtSettingInfo.Remind_IsSHow_Tip;

                        m_List[i].SwtSettingInfo.Remind_NewChat_AutoOpen = swtItem.SwtSettingInfo.Remind_NewChat_AutoOpen;
                        m_List[i].SwtSettingInfo.Remind_NewChat_PlaySound = swtItem.SwtSettingInfo.Remind_NewChat_PlaySound;
                        m_List[i].SwtSettingInfo.Remind_NewChat_ShowBalloon = swtItem.SwtSettingInfo.Remind_NewChat_ShowBalloon;
                        m_List[i].SwtSettingInfo.Remind_NewChat_Sound = swtItem.SwtSettingInfo.Remind_NewChat_Sound;

                        m_List[i].SwtSettingInfo.Remind_NewVisitor_AutoOpen = swtItem.SwtSettingInfo.Remind_NewVisitor_AutoOpen;
                        m_List[i].SwtSettingInfo.Remind_NewVisitor_PlaySound = swtItem.SwtSettingInfo.Remind_NewVisitor_PlaySound;
                        m_List[i].SwtSettingInfo.Remind_NewVisitor_ShowBalloon = swtItem.SwtSettingInfo.Remind_NewVisitor_ShowBalloon;
                        m_List[i].SwtSettingInfo.Remind_NewVisitor_Sound = swtItem.SwtSettingInfo.Remind_NewVisitor_Sound;

                        m_List[i].SwtSettingInfo.Remind_ShowBalloon_Tip_Timeout = swtItem.SwtSettingInfo.Remind_ShowBalloon_Tip_Timeout;
                        m_List[i].SwtSettingInfo.Remind_Transfer_AutoOpen = swtItem.SwtSettingInfo.Remind_Transfer_AutoOpen;
                        m_List[i].SwtSettingInfo.Remind_Transfer_PlaySound = swtItem.SwtSettingInfo.Remind_Transfer_PlaySound;
                        m_List[i].SwtSettingInfo.Remind_Transfer_ShowBalloon = swtItem.SwtSettingInfo.Remind_Transfer_ShowBalloon;
                        m_List[i].SwtSettingInfo.Remind_Transfer_Sound = swtItem.SwtSettingInfo.Remind_Transfer_Sound;

                        m_List[i].SwtSettingInfo.HistoryChatType_JiaoHaoOperator = swtItem.SwtSettingInfo.HistoryChatType_JiaoHaoOperator;
                        m_List[i].SwtSettingInfo.HistoryChatType_JiaoHaoVisitor = swtItem.SwtSettingInfo.HistoryChatType_JiaoHaoVisitor;
                        m_List[i].SwtSettingInfo.HistoryChatType_JiJiaOperator = swtItem.SwtSettingInfo.HistoryChatType_JiJiaOperator;
                        m_List[i].SwtSettingInfo.HistoryChatType_JiJiaVisitor = swtItem.SwtSettingInfo.HistoryChatType_JiJiaVisitor;
                        m_List[i].SwtSettingInfo.HistoryChatType_YiBanOperator = swtItem.SwtSettingInfo.HistoryChatType_YiBanOperator;
                        m_List[i].SwtSettingInfo.HistoryChatType_YiBanVisitor = swtItem.SwtSettingInfo.HistoryChatType_YiBanVisitor;

                        m_List[i].SwtSettingInfo.Remind_NewVisitor_BarFlash = swtItem.SwtSettingInfo.Remind_NewVisitor_BarFlash;
                        m_List[i].SwtSettingInfo.Remind_GuestMsg_BarFlash = swtItem.SwtSettingInfo.Remind_GuestMsg_BarFlash;
                        m_List[i].SwtSettingInfo.Remind_NewChat_BarFlash = swtItem.SwtSettingInfo.Remind_NewChat_BarFlash;
                        m_List[i].SwtSettingInfo.Remind_Transfer_BarFlash = swtItem.SwtSettingInfo.Remind_Transfer_BarFlash;

                        m_List[i].SwtSettingInfo.Remind_NewVisitor_NotifyIconFlash = swtItem.SwtSettingInfo.Remind_NewVisitor_NotifyIconFlash;
                        m_List[i].SwtSettingInfo.Remind_GuestMsg_NotifyIconFlash = swtItem.SwtSettingInfo.Remind_GuestMsg_NotifyIconFlash;
                        m_List[i].SwtSettingInfo.Remind_NewChat_NotifyIconFlash = swtItem.SwtSettingInfo.Remind_NewChat_NotifyIconFlash;
                        m_List[i].SwtSettingInfo.Remind_Transfer_NotifyIconFlash = swtItem.SwtSettingInfo.Remind_Transfer_NotifyIconFlash;

                        // The caller's swtItem is saved, not the stored item, and the save runs
                        // while the writer lock is held, so every other pool access waits for it.
                        // Because the loop does not break, it runs once per matching item.
                        DaoSwtSetting.SaveSiteidUserSets(swtItem, false);
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
        #endregion
       
        /// <summary>
        /// 更新站点账号绑定时间
        /// </summary>
        /// <param name="siteid">站点ID</param>
        /// <param name="userid">用户名</param>
        /// <param name="bindaccounttime">账号绑定时间</param>
        public void UpdateBindAccountTime(string siteid, string userid, DateTime bindaccounttime)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    // Only the first item matching both site and user gets the new bind time.
                    if (m_List[i].SiteId == siteid && m_List[i].UserID == userid)
                    {
                        m_List[i].BindAccountTime = bindaccounttime;
                        break;
                    }
                }
            }
            catch//这里异常可能会不影响系统，直接过滤，不然会导致死锁锁死界面
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
    }
}
