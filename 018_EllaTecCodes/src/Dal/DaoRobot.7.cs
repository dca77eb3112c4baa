/*
 * Finds knowledge-base replies for a chat message by testing the message against each enabled
 * item's keyword list, with a fallback search of titles and contents. GetListByMsg_New walks the
 * items from sItem.RobotZhiShiKuList in list order, collects keyword hits and exact-text hits, and
 * stops at the limit of one hit. When knowledgeAnswer contains the configured image upload URL, a
 * single reply is built, preferring an exact-text hit. Otherwise hits are converted with
 * BuildRobotItem in descending Weight order.
 */
using Dapper;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoRobot
    {
        #region 按关键词匹配知识库并按权重返回回复 GetListByMsg_New
        /// <summary>
        /// 按关键词匹配知识库并按权重返回回复
        /// </summary>
        public static JArray GetListByMsg_New(ModSwtPoolSyncItem sItem,string msg, string knowledgeAnswer, string byTitle, string byContent)
        {
            // Cap on collected hits; with 1, the scan stops at the first item added to list2.
            int num = 1;
            JArray jArray = new JArray();
            try
            {
                List<ModRobotZhiShiKuItem> list = sItem.RobotZhiShiKuList.GetList();
                // list2 holds keyword hits and list3 holds items whose keyword equals the trimmed
                // message exactly.
                List<ModRobotZhiShiKuItem> list2 = new List<ModRobotZhiShiKuItem>();
                List<ModRobotZhiShiKuItem> list3 = new List<ModRobotZhiShiKuItem>();
                // Stays true while the title/content fallback is still allowed; certain keyword
                // hits switch it off.
                bool flag = true;
                foreach (ModRobotZhiShiKuItem item in list)
                {
                    // Checked before the item is tested, so list2 never grows past num in this
                    // loop.
                    if (list2.Count >= num)
                    {
                        break;
                    }
                    // UseType 0 items are skipped, both here and in the fallback.
                    if (item.UseType == 0)
                    {
                        continue;
                    }
                    bool flag2 = false;
                    bool flag3 = false;
                    JArray jArray2 = BelnoRix.ToJArray(item.WordContent, true);
                    // MatchType 0 means any keyword suffices; every keyword is still tested so an
                    // exact match later in the array is also found.
                    if (item.MatchType == 0)
                    {
                        int num2 = 0;
                        while (num2 < jArray2.Count)
                        {
                            // An exact match does not add to list2, so an item can land in list3
                            // alone and the scan continues.
                            if (msg.Trim() == jArray2[num2].ToString().Trim())
                            {
                                flag3 = true;
                            }
                            if (DaoCommon.CheckRegx(msg, jArray2[num2].ToString()))
                            {
                                flag2 = true;
                            }
                            num2++;
                        }
                        if (flag2)
                        {
                            list2.Add(item);
                        }
                        if (flag3)
                        {
                            list3.Add(item);
                        }
                        // A keyword hit disables the fallback only when knowledgeAnswer contains
                        // the upload URL.
                        if ((knowledgeAnswer.Contains(SystemHelper.Env["file_image_upload_url"])) && flag2 && flag)
                        {
                            flag = false;
                        }
                    }
                    else if (jArray2.Count == 1 && item.MatchType == 1)
                    {
                        if (DaoCommon.CheckRegx(msg, jArray2[0].ToString()))
                        {
                            list2.Add(item);
                            flag = false;
                        }
                    }
                    else if (item.MatchType == 1)
                    {
                        int num3 = 0;
                        // Counts leading keywords that pass; reaching Count means all passed, e.g.
                        // 3 of 3 adds the item, 2 of 3 does not.
                        while (num3 < jArray2.Count && DaoCommon.CheckRegx(msg, jArray2[num3].ToString()))
                        {
                            num3++;
                        }
                        if (num3 == jArray2.Count)
                        {
                            list2.Add(item);
                            if ((knowledgeAnswer.Contains(SystemHelper.Env["file_image_upload_url"])) && flag)
                            {
                                flag = false;
                            }
                        }
                    }
                }
                if (flag)
                {
                    // Fallback over the same list, skipping disabled items and those already
                    // taken.
                    if (list2.Count < num)
                    {
                        foreach (ModRobotZhiShiKuItem item2 in list)
                        {
                            if (list2.Count >= num)
                            {
                                break;
                            }
                            if (item2.UseType == 0 || list2.Contains(item2))
                            {
                                continue;
                            }
                            // Here the title or content is passed first and msg second, the
                            // reverse of the keyword checks. The search applies only when the
                            // first element of WordContent appears in byTitle or byContent.
                            if ((byTitle.Contains(item2.WordContent[0].ToString())) && DaoCommon.CheckRegx(item2.Title, msg))
                            {
                                list2.Add(item2);
                            }
                            else if ((byContent.Contains(item2.WordContent[0].ToString())) && DaoCommon.CheckRegx(item2.Content, msg))
                            {
                                list2.Add(item2);
                            }
                        }
                    }
                }
                // Single-reply mode: the highest-Weight exact hit wins, else the highest-Weight
                // keyword hit.
                if ((knowledgeAnswer.Contains(SystemHelper.Env["file_image_upload_url"])))
                {
                    if (list3.Count > 0)
                    {
                        ModRobotZhiShiKuItem modRobotZhiShiKuItem = list3.OrderByDescending((ModRobotZhiShiKuItem q) => q.Weight).FirstOrDefault();
                        jArray.Add(BuildRobotItem(modRobotZhiShiKuItem));
                        return jArray;
                    }
                    ModRobotZhiShiKuItem modRobotZhiShiKuItem2 = list2.OrderByDescending((ModRobotZhiShiKuItem q) => q.Weight).FirstOrDefault();
                    jArray.Add(BuildRobotItem(modRobotZhiShiKuItem2));
                    return jArray;
                }
                // Remaining hits are emitted highest Weight first.
                list2 = list2.OrderByDescending((ModRobotZhiShiKuItem q) => q.Weight).ToList();
                foreach (ModRobotZhiShiKuItem item3 in list2)
                {
                    jArray.Add(BuildRobotItem(item3));
                }
            }
            catch (Exception ex)
            {
                // On any exception the error is logged and whatever was already added to jArray is
                // returned.
                DaoLog.AddRunLog("DaoRobot|GetListByMsg     "+ex.ToString());
            }
            finally
            {
            }
            return jArray;
        }

        #endregion
    }
}
