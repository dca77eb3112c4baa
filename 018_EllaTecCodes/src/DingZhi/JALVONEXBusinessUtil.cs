/*
 * Extracts contact details (email, mobile number, QQ and WeChat IDs) from a guest's chat message
 * with regular expressions and, when any are found, writes them into that visitor's archive
 * record. ParsingGuestMessages strips HTML and runs the patterns in a fixed order, removing each
 * match from the text before the next pattern runs. It then loads or creates the archive in
 * AsApplication.VisitorArchivesList, persists it through DaoArchives and, on success, logs the
 * change and notifies the chat server. The pattern fields are shared static state that the static
 * constructor fills before any method can run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System.Text.RegularExpressions;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.DingZhi
{
     /// <summary>
    /// 业务处理代码
    /// </summary>
    public class JALVONEXBusinessUtil 
    {

        #region 判断是否匹配当前站点ID
        /// <summary>
        /// Exact, case-sensitive comparison, so a site ID in another letter case does not match.
        /// </summary>
        public static bool IsSiteMatch(string siteId)
        {
            return siteId == "JALVONEX";
        }
        #endregion




        #region 客人发言
        /// <summary>
        /// 客人发言事件
        /// </summary>
        /// <param name="swtItem">微服务服务器推送的客服相关信息</param>
        /// <param name="chatItem">微服务服务器推送的会话信息</param>
        /// <param name="text">发言内容</param>
        #endregion
        public static bool ParsingGuestMessages(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, string text)
        {
            // Becomes true once any pattern matches and is returned as is, whether or not the
            // archive update succeeds; an exception after a match still returns true.
            bool result = false;


            String weChatCode = null;
            String email = null;
            String phone = null;
            String mssegesJson = null;
            try
            {
                //进来的第一道闸口，将内容中包含所有HTML标签或样式的内容全部剔除
                text = text.ToString().RemoveHtmlTag();


                // Messages that are automatic agent-offline or off-hours notices are dropped
                // before extraction, so their text is never mined for contact details.
                if (text.Contains("该客服不在线") || text.Contains("客服不在线") || text.Contains("客服离席") || text.Contains("非工作时间")
                || text.Contains("你一定遇到许多问题吧"))
                    return false;







                // Tag stripping can leave nothing, in which case no pattern runs and result stays
                // false.
                if (!string.IsNullOrEmpty(text))
                {
                    // Email is extracted first and stripped from the text so that digits inside an
                    // address are not picked up by the phone, QQ or WeChat patterns that follow.
                    List<string> listEmailStrings = GetRegexList(text, EmailPattern);
                    //两个邮箱的话取第一个
                    if (listEmailStrings != null && listEmailStrings.Count() > 0)
                    {
                        result = true;
                        email = listEmailStrings.FirstOrDefault();
                        foreach (string s in listEmailStrings)
                        {
                            text = text.Replace(s, "");
                        }
                    }

                    // Eleven digits starting with 1, e.g. "13812345678"; all matches are removed,
                    // but only the first is kept.
                    List<string> listPhoneStrings = GetRegexList(text, PhonePattern);
                    //两个手机号的话取第一个
                    if (listPhoneStrings != null && listPhoneStrings.Count() > 0)
                    {
                        result = true;
                        phone = listPhoneStrings.FirstOrDefault();
                        foreach (string s in listPhoneStrings)
                        {
                            text = text.Replace(s, "");
                        }
                    }

                    // Covers numbers written as "13" plus spaces plus nine digits; because it runs
                    // after the first phone pattern, its match overwrites phone when both patterns
                    // find something.
                    List<string> listPhone2Strings = GetRegexList(text, PhonePattern2);
                    //两个手机号的话取第一个
                    if (listPhone2Strings != null && listPhone2Strings.Count() > 0)
                    {
                        result = true;
                        phone = listPhone2Strings.FirstOrDefault();
                        foreach (string s in listPhone2Strings)
                        {
                            text = text.Replace(s, "");
                        }
                    }



                    // The QQ match is stored in mssegesJson and later saved as archiveItem.QQ.
                    List<string> listQQStrings = GetRegexList(text, QQPattern);
                    //两个QQ号的话取第一个
                    if (listQQStrings != null && listQQStrings.Count() > 0)
                    {
                        result = true;
                        mssegesJson = listQQStrings.FirstOrDefault();
                        foreach (string s in listQQStrings)
                        {
                            text = text.Replace(s, "");
                        }
                    }



                    // Runs last, so it only sees text that is left after emails, phones and QQ IDs
                    // have been removed.
                    List<string> listWCStrings = GetRegexList(text, WeChatPattern);
                    //两个微信号的话取第一个
                    if (listWCStrings != null && listWCStrings.Count() > 0)
                    {
                        result = true;
                        weChatCode = listWCStrings.FirstOrDefault();
                        foreach (string s in listWCStrings)
                        {
                            text = text.Replace(s, "");
                        }
                    }


                }

                //也可能只提供了信息，没有问题
                if (result)
                {
                    // The archive is keyed by the visitor ID; a missing entry is created and added
                    // to the shared list so later messages from the same visitor reuse it.
                    ModVisitorArchivesItem archiveItem = AsApplication.VisitorArchivesList.Get(chatItem.SwtVisitorInfo.VisitorID);
                    if (archiveItem == null)
                    {
                        ErrorLog.AddLogOneDay("创建开发中心用户信息档案");
                        archiveItem = new ModVisitorArchivesItem();
                        archiveItem.ID = chatItem.SwtVisitorInfo.VisitorID;

                        // A new archive only gets a name from the session when the visitor edited
                        // it (EditCname == 1) and the name is not blank.
                        if (string.IsNullOrWhiteSpace(archiveItem.Name) && chatItem.SwtVisitorInfo.EditCname == 1
                            && !string.IsNullOrWhiteSpace(chatItem.SwtVisitorInfo.CName))
                        {
                            //如果当前档案表的姓名为空，并且这个人的姓名是主动编辑过，那么就捎带着带进档案至少不是空的
                            archiveItem.Name = chatItem.SwtVisitorInfo.CName;
                            archiveItem.ID = chatItem.SwtVisitorInfo.VisitorID;
                        }

                        AsApplication.VisitorArchivesList.Add(archiveItem);

                    }
                    //其实在这里按道理不应该为空，因为上面已经兼容了为空的处理
                    if (archiveItem != null)
                    {
                        // Only non-empty extracted values overwrite archive fields, so details
                        // saved from earlier messages survive when this message lacks them.
                        if (phone.IsNotEmpty())
                            archiveItem.Mobile = phone;
                        if (weChatCode.IsNotEmpty())
                            archiveItem.WXCode = weChatCode;
                        if (mssegesJson.IsNotEmpty())
                            archiveItem.QQ = mssegesJson;
                        if (email.IsNotEmpty())
                            archiveItem.Email = email;

                        // The in-memory archive is updated before persistence, so it holds the new
                        // values even if the database call fails.
                        AsApplication.VisitorArchivesList.Update(archiveItem);


                        string userid = swtItem.UserID;
                        // The application type, site, user and SN from the sync item identify the
                        // record to persist.
                        NetResult updateResult = DaoArchives.UpdateVisitorArchives((int)chatItem.AppType, swtItem.SiteId, swtItem.UserID, swtItem.SN, userid, archiveItem);
                        if (updateResult.Success)
            {
                                            // Logging, the second in-memory update and the server
                                            // notice happen only after the database update reports
                                            // success.
                                            DaoLogServer.AddUpdateArchivesLog(swtItem.SiteId, swtItem.UserID, EnumArchivesHandleSub.EllaTec, archiveItem);

                            AsApplication.VisitorArchivesList.Update(archiveItem);
                            DaoArchives.NoticeSwtServerUpdateArchives(userid, chatItem, archiveItem);   
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including in persistence, is logged under this method's name rather
                // than thrown to the caller.
                ErrorLog.AddErrorLog(ex, "ParsingGuestMessages");
            }

            return result;
        }



        #region 类私有方法

        /// <summary>
        /// 获取正则匹配出的内容
        /// </summary>
        /// <param name="input">要匹配的内容</param>
        /// <param name="pattern">正则表达式</param>
        /// <returns>匹配出的内容列表，出错时返回null</returns>
        static private List<String> GetRegexList(Object input, Object pattern)
        {
            // Returns an empty list when nothing matches and null when matching throws, e.g. on a
            // null input or pattern, so callers must check both cases.
            try
            {
                List<String> list = new List<String>();
                // Casts the object parameters to string; a non-string argument throws and takes
                // the null path.
                MatchCollection mc = Regex.Matches((String)input, (String)pattern);
                if (mc.Count > 0)
                {
                    for (int i = 0; i < mc.Count; i++)
                    {
                        list.Add(mc[i].Value);
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetRegexList");
                return null;
            }
        }

        static string WeChatPattern;

        static string QQPattern;

        static string PhonePattern;

        static string PhonePattern2;


        static string EmailPattern;
        
        /// <summary>
        /// Runs once before the class is first used, so the patterns are set before
        /// ParsingGuestMessages can call GetRegexList.
        /// </summary>
        static JALVONEXBusinessUtil()
        {
            // Like the QQ and phone patterns, the lookarounds require a match to start and end at
            // a word boundary or an underscore, so the digits cannot sit in the middle of a longer
            // run of letters or digits.
            WeChatPattern = @"(?<=\b|_)w.*\d+(?=\b|_)";

            QQPattern = @"(?<=\b|_)q.\s+(?:\d+)(?=\b|_)";

            PhonePattern = @"(?<=\b|_)1\d{10}(?=\b|_)";

            PhonePattern2 = @"(?<=\b|_)13\s+\d{9}(?=\b|_)";

            EmailPattern = @"[\w.+-]+@[\w-]+(?:\.[\w-]+)+";

        }

         #endregion
    }
}
