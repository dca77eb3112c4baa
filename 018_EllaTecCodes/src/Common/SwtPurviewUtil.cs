/*
 * Answers permission questions for an operator and a site, and turns site permission data into
 * descriptive text. Operator checks start from a bit mask in the login result and let the per-key
 * dictionary in PurviewNew override it. GetPurview builds such a dictionary from a string of digit
 * characters by mapping fixed character positions to operator permission keys. Site checks test
 * bits in a 64-bit mask, and GetSiteVersion reads either a '|'-separated flag list or a numeric
 * mask to pick an edition label.
 */
using System;
using System.Collections.Generic;

namespace EllaTec.Codes.Common
{
    using EllaTec.Codes.Model.Enum;
    using EllaTec.Codes.Model.Mod;

    public class SwtPurviewUtil
    {
        public static bool CheckOperatorPurview(ModSwtPoolSyncItem swtItem, EnumOperatorPurview k)
        {
            EnumOperatorPurview operatorPurview = (EnumOperatorPurview)swtItem.SwtLoginResult.Purview;
            // Bit test: if Purview were 6 and k were 2, then 6 & 2 = 2 > 0 and the result is true.
            // The casts to long keep masks wider than 32 bits intact.
            bool flag = ((long)operatorPurview & (long)k) > 0;
            // An explicit entry keyed by the permission's enum name overrides the mask result in
            // either direction: 1 grants, and any other value denies.
            if (swtItem.SwtLoginResult.PurviewNew != null
                && swtItem.SwtLoginResult.PurviewNew.ContainsKey(k.ToString()))
            {
                flag = swtItem.SwtLoginResult.PurviewNew[k.ToString()] == 1;
            }

            return flag;
        }

        public static bool CheckSitePurview(Int64 sitepv, EnumSitePurview p)
        {
            // A zero mask is replaced by a fixed default mask before testing, so zero never means
            // "no site permissions" here.
            if (sitepv == 0)
            {
                sitepv = 65467;
            }

            // True when any bit of p is set in sitepv. If p combines several bits, one matching
            // bit is enough.
            return (sitepv & (Int64)p) > 0;
        }

        /// <summary>
        /// 获取站点类型
        /// </summary>
        /// <param name="sitepurview"></param>
        /// <param name="siteoperatorcount"></param>
        /// <returns></returns>
        public static string GetSiteVersion(string sitepurview, int siteoperatorcount)
        {
            string des;
            string[] sitepvarry;

            // Null or empty input yields an empty string. This is distinct from the null returned
            // when no rule below picks a label.
            if (string.IsNullOrEmpty(sitepurview))
            {
                return string.Empty;
            }

            sitepvarry = sitepurview.Split('|');
            des = null;
            // More than seven segments selects the flag-list format. The first of positions 0, 1,
            // 2 and then 8 whose text equals "True" exactly (case-sensitive) decides the label.
            // For example, "False|True|..." gives the multi-seat label. If none match, des stays
            // null.
            if (sitepvarry.Length > 7)
            {
                if (sitepvarry[0] == "True")
                {
                    des = "单坐席";
                }
                else if (sitepvarry[1] == "True")
                {
                    des = "多坐席";
                }
                else if (sitepvarry[2] == "True")
                {
                    des = "企业版";
                }
                else if (sitepvarry.Length > 8 && sitepvarry[8] == "True")
                {
                    des = "简约版";
                }
            }
            else
            {
                // Otherwise the whole string is converted to a number and tested for the k14 bit.
                // A value that converts to 0 is tested against CheckSitePurview's default mask.
                // Without the bit, the simplified label is chosen regardless of operator count.
                bool TalkingSkillsSite = SwtPurviewUtil.CheckSitePurview(sitepurview.ToLong(), EnumSitePurview.k14);
                if (!TalkingSkillsSite)
                {
                    des = "简约版";
                }
                else if (siteoperatorcount == 1)
                {
                    des = "单坐席";
                }
                else
                {
                    // With k14 set, a count of 1 gives single-seat, a count below 8 (including 0
                    // or negative) gives multi-seat, and 8 or more gives enterprise.
                    if (siteoperatorcount < 8) {
                        des = "多坐席";
                    }
                    else {
                        des = "企业版";
                    }
                }
            }
            return des;
        }


        /// <summary>
        /// 获取站点使用期限的描述
        /// </summary>
        /// <param name="siteStartdate"></param>
        /// <param name="siteExpiredate"></param>
        /// <returns></returns>
        public static string GetExpireDateDes(DateTime siteStartdate, DateTime siteExpiredate)
        {
            // The remaining days value is the whole-day part of expiry minus now, truncated toward
            // zero. An expiry 36 hours ahead shows 1, and a past expiry shows zero or a negative
            // count. Date text follows the current culture's short date format.
            return string.Format("使用期限:{0}--{1}，剩余{2}天", siteStartdate.ToShortDateString()
                , siteExpiredate.ToShortDateString(), (siteExpiredate - DateTime.Now).Days);
        }

        /// <summary>
        /// 转化权限字符串为字典 
        /// </summary>
        /// <param name="strPurview"></param>
        /// <returns></returns>
        public static Dictionary<string, int> GetPurview(string strPurview)
        {
            // Stays empty when the input is null, empty or shorter than 37 characters. If an
            // exception is logged partway through, the entries added before it are kept.
            Dictionary<string, int> Purview = new Dictionary<string, int>();
            try
            {
                // Positions 37, 40, 43, 44 and 48 lie beyond the 37-character minimum, so for
                // shorter strings those entries depend on what GetArrayValue returns for an absent
                // index.
                if (!string.IsNullOrEmpty(strPurview) && strPurview.Length >= 37)
                {
                    char[] c = strPurview.ToCharArray();
                    // Each character position maps to a fixed permission key, not in key order,
                    // and positions 38, 39, 41, 42 and 45 to 47 are never read. Keys are enum
                    // names, matching the lookup in CheckOperatorPurview, where a value of 1
                    // grants the permission. All keys are distinct, so Add does not hit
                    // duplicates.
                    Purview.Add(EnumOperatorPurview.k1.ToString(), (c.GetArrayValue(0)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k2.ToString(), (c.GetArrayValue(1)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k18.ToString(), (c.GetArrayValue(2)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k28.ToString(), (c.GetArrayValue(3)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k30.ToString(), (c.GetArrayValue(4)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k61.ToString(), (c.GetArrayValue(5)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k10.ToString(), (c.GetArrayValue(6)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k11.ToString(), (c.GetArrayValue(7)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k13.ToString(), (c.GetArrayValue(8)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k15.ToString(), (c.GetArrayValue(9)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k17.ToString(), (c.GetArrayValue(10)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k20.ToString(), (c.GetArrayValue(11)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k27.ToString(), (c.GetArrayValue(12)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k29.ToString(), (c.GetArrayValue(13)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k35.ToString(), (c.GetArrayValue(14)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k36.ToString(), (c.GetArrayValue(15)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k37.ToString(), (c.GetArrayValue(16)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k38.ToString(), (c.GetArrayValue(17)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k39.ToString(), (c.GetArrayValue(18)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k43.ToString(), (c.GetArrayValue(19)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k44.ToString(), (c.GetArrayValue(20)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k46.ToString(), (c.GetArrayValue(21)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k49.ToString(), (c.GetArrayValue(22)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k50.ToString(), (c.GetArrayValue(23)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k54.ToString(), (c.GetArrayValue(24)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k55.ToString(), (c.GetArrayValue(25)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k60.ToString(), (c.GetArrayValue(26)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k4.ToString(), (c.GetArrayValue(27)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k8.ToString(), (c.GetArrayValue(28)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k12.ToString(), (c.GetArrayValue(29)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k21.ToString(), (c.GetArrayValue(30)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k16.ToString(), (c.GetArrayValue(31)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k24.ToString(), (c.GetArrayValue(32)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k34.ToString(), (c.GetArrayValue(33)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k41.ToString(), (c.GetArrayValue(34)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k58.ToString(), (c.GetArrayValue(35)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k63.ToString(), (c.GetArrayValue(36)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k32.ToString(), (c.GetArrayValue(37)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k100.ToString(), (c.GetArrayValue(40)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k101.ToString(), (c.GetArrayValue(43)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k102.ToString(), (c.GetArrayValue(44)).ToIntZero());
                    Purview.Add(EnumOperatorPurview.k103.ToString(), (c.GetArrayValue(48)).ToIntZero());
                }

            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so callers get a dictionary back instead
                // of an exception from the parsing.
                ErrorLog.AddErrorLog(ex, "SwtPurviewUtil.GetPurview");
            }

            return Purview;
        }
    }
}
