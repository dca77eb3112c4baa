/*
 * Helpers that post-process 360TG text shown to operators. One masks the player UID and the
 * post_id, user_nickname and keywordid values in an explanation string, depending on the
 * operator's permissions. One strips a summary segment that begins with a fixed dashed marker. One
 * scans a response for the first addMethodCheckGUID call for a given pID, returns its GUID and
 * passes several field values from that line back through ref parameters. The methods are static,
 * share no state and can be called in any order; each catches exceptions and returns its current
 * value or an empty result.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using static System.Collections.Specialized.BitVector32;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Dal
{
    public partial class Dao360TGServerPlus
    {
        /// <summary>
        ///隐藏提示信息通过权限
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HideShuoMingInfoByPurview(ModSwtPoolSyncItem swtItem, string explain)
        {            
            // Admins get the text unchanged. Otherwise CheckOperatorPurview returning true means
            // that field must be hidden, which is why both flags are negated.
            try
            {
                //权限---------
                bool isAdmin = swtItem.IsAdmin;

                //升管理员或有权限，不隐藏任何提示信息
                if (isAdmin) return explain;

                //KCTCG-查看-玩家UID
                bool isShowUserID = !SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.KCTCG_CheKan_User_id);
                //KCTCG-查看-提交交易记录                
                bool isShowTijiaoJioayihilu = !SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.KCTCG_CheKan_Tijia_jiaoyihilu);

                // When neither field is restricted, the string is returned without any parsing.
                if (isShowUserID && isShowTijiaoJioayihilu) return explain;
                //---------


                string[] explainData = explain.Split('>');
                if (explainData.Length == 0) return explain;

                // Segments come from splitting on '>', so a field is recognised only when its
                // segment ends with endLabel. The '>' separators survive because the replacements
                // below run on the original explain, not on the segments.
                string data = string.Empty;
                string uIdLabel = PlusStrText.DuiWaiLiTiShi360TG09;
                string uIdInfo = string.Empty;
                string queryKeyLabel = "\"post_id\":";
                string queryKeyInfo = string.Empty;
                string buyKeyLabel = "\"user_nickname\":";
                string buyKeyInfo = string.Empty;
                string keywordLabel = "\"keywordid\":";
                string keywordInfo = string.Empty;
                string endLabel = PlusStrText.DuiWaiLiTiShi360TG14;
                string hideText = PlusStrText.DuiWaiLiTiShi_QingFan1;

                // Each segment is tested against the labels in this else-if order, so a segment
                // holding both the UID label and post_id counts as UID only. For each label only
                // the first matching segment is kept, because later matches are ignored once the
                // value is non-empty.
                for (int i = 0; i < explainData.Length; i++)
                {
                    data = explainData[i];

                    //玩家UID
                    if (data.Contains(uIdLabel) && data.EndsWith(endLabel))
                    {
                        if (uIdInfo.IsEmpty())
                        {
                            // Replace removes every occurrence of endLabel, not only the trailing
                            // one. The captured text keeps the label itself plus anything before
                            // it in the segment. Example: the segment "post_id":77 followed by
                            // endLabel yields "post_id":77.
                            uIdInfo = data.Replace(endLabel, "");
                        }
                    }
                    else if (data.Contains(queryKeyLabel) && data.EndsWith(endLabel))
                    {
                        if (queryKeyInfo.IsEmpty())
                        {
                            queryKeyInfo = data.Replace(endLabel, "");
                        }
                    }
                    else if (data.Contains(buyKeyLabel) && data.EndsWith(endLabel))
                    {
                        if (buyKeyInfo.IsEmpty())
                        {
                            buyKeyInfo = data.Replace(endLabel, "");
                        }
                    }
                    else if (data.Contains(keywordLabel) && data.EndsWith(endLabel))
                    {
                        if (keywordInfo.IsEmpty())
                        {
                            keywordInfo = data.Replace(endLabel, "");
                        }
                    }
                }

                // String.Replace swaps every occurrence of the captured text anywhere in explain.
                // Following the earlier example, "post_id":77 becomes "post_id": followed by
                // hideText wherever it appears.
                if (!isShowUserID)
                {
                    if (!uIdInfo.IsEmpty())
                        explain = explain.Replace(uIdInfo, uIdLabel + hideText);
                }

                // The second permission flag covers three fields at once, and each one is masked
                // only if a segment for it was found.
                if (!isShowTijiaoJioayihilu)
                {
                    if (!queryKeyInfo.IsEmpty())
                        explain = explain.Replace(queryKeyInfo, queryKeyLabel + hideText);

                    if (!buyKeyInfo.IsEmpty())
                        explain = explain.Replace(buyKeyInfo, buyKeyLabel + hideText);

                    if (!keywordInfo.IsEmpty())
                        explain = explain.Replace(keywordInfo, keywordLabel + hideText);
                }
            }
            catch (Exception ex)
            {
                // explain is reassigned step by step, so an exception partway through returns
                // whatever masking was already applied.
                return explain;
            }


            return explain;
        }



        /// <summary>
        ///旧接口，驱除不必要说明文字
        /// </summary>
        /// <param name="instructionData">返回json字符|含说明文字</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CleanInstructionHidePLabel(string instructionData)
        {
            try
            {
                // The pattern is greedy and '.' does not cross newlines. On each line it removes
                // everything from the marker through the last '>' on that line, including that
                // '>'. Lines without the marker are left as they are.
                instructionData = System.Text.RegularExpressions.Regex.Replace(instructionData, "(--------内/外差价总计：.*)>", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            catch (Exception ex)
            {
                // Regex.Replace throws on null input, so a null argument comes back as null.
                return instructionData;
            }

            return instructionData;
        }
         



        /// <summary>
        /// Finds the first line containing addMethodCheckGUID(' plus pID and returns the text
        /// between pID and "');" as the GUID. From that same line it copies the aduserid, post_id,
        /// user_nickname and keywordid values into the ref parameters. Returns an empty string when
        /// nothing is found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Get360TGFirstDataCheckGuid(
            string textAll,
            string pID,
            ref string aduserid, ref string queryKey, ref string buyKey, ref string keywordid)
        {
            string checkGuid = string.Empty;

            // keywordid is not cleared here, so it keeps the caller's value unless a matching line
            // supplies a new one.
            aduserid = string.Empty;
            queryKey = string.Empty;
            buyKey = string.Empty;

            try
            {
                // For empty input, the three cleared outputs stay empty and keywordid stays
                // untouched.
                if (textAll.IsEmpty() || pID.IsEmpty())
                {
                    return checkGuid;
                }

                // The GUID excludes pID itself. Example: with pID "P1", the line
                // addMethodCheckGUID('P1abc'); gives checkGuid "abc".
                string key = "addMethodCheckGUID('" + pID;
                if (textAll.Contains(key))
                {
                    string s = "\n";
                    // Splitting is on "\n" only. A trailing "\r" stays on each line, but this does
                    // not affect the search for "');".
                    string[] lines = textAll.Split(new string[] { s }, StringSplitOptions.RemoveEmptyEntries);
                    if (lines != null && lines.Length > 0)
                    {
                        foreach (var line in lines)
                        {
                            int lineAddIdx = line.IndexOf(key);
                            if (lineAddIdx > -1)
                            {
                                string lineData = line.Substring(lineAddIdx + key.Length);
                                int endIdx = lineData.IndexOf("');");
                                // A line containing the key but lacking "');", or with nothing
                                // between pID and "');", is skipped and the scan moves on to later
                                // lines.
                                if (endIdx > -1)
                                {
                                    string content = lineData.Substring(0, endIdx);
                                    if (!content.IsEmpty())
                                    {
                                        checkGuid = content;

                                        try
                                        {
                                            // Each field is searched across the whole line,
                                            // starting from its first occurrence, not only after
                                            // the GUID call.
                                            string keyAduserid = "\"aduserid\":";

                                            bool hadKey = line.Contains(keyAduserid);
                                            if (hadKey)
                                            {
                                                int begIdx = line.IndexOf(keyAduserid);
                                                bool mayHave = begIdx > -1;

                                                if (mayHave)
                                                {
                                                    string data = line.Substring(begIdx + keyAduserid.Length);

                                                    // The value runs up to the next ," and is kept raw.
                                                    // "aduserid":"42","x" gives "42" with its quotes,
                                                    // while "aduserid":42,"x" gives 42. A field that is
                                                    // last in its object, followed by }, has no ," after
                                                    // it and is not captured.
                                                    int endIdx1 = data.IndexOf(",\"");
                                                    bool findEnd = endIdx1 > -1;

                                                    if (findEnd)
                                                    {
                                                        aduserid = data.Substring(0, endIdx1);
                                                    }
                                                }
                                            }
                                        }
                                        catch { }

                                        // Each field has its own try block, so a failure on one
                                        // field leaves the others and the GUID intact.
                                        try
                                        {
                                            string keyLabel = "\"post_id\":";

                                            bool hadKey = line.Contains(keyLabel);
                                            if (hadKey)
                                            {
                                                int begIdx = line.IndexOf(keyLabel);
                                                bool mayHave = begIdx > -1;

                                                if (mayHave)
                                                {
                                                    string data = line.Substring(begIdx + keyLabel.Length);

                                                    int endIdx1 = data.IndexOf(",\"");
                                                    bool findEnd = endIdx1 > -1;

                                                    if (findEnd)
                                                    {
                                                        queryKey = data.Substring(0, endIdx1);
                                                    }
                                                }
                                            }
                                        }
                                        catch { }

                                        try
                                        {
                                            string keyUserNn = "\"user_nickname\":";

                                            bool hadKey = line.Contains(keyUserNn);
                                            if (hadKey)
                                            {
                                                int begIdx = line.IndexOf(keyUserNn);
                                                bool mayHave = begIdx > -1;

                                                if (mayHave)
                                                {
                                                    string data = line.Substring(begIdx + keyUserNn.Length);

                                                    int endIdx1 = data.IndexOf(",\"");
                                                    bool findEnd = endIdx1 > -1;

                                                    if (findEnd)
                                                    {
                                                        buyKey = data.Substring(0, endIdx1);
                                                    }
                                                }
                                            }
                                        }
                                        catch { }

                                        try
                                        {
                                            string keyKeywordId = "\"keywordid\":";

                                            bool hadKey = line.Contains(keyKeywordId);
                                            if (hadKey)
                                            {
                                                int begIdx = line.IndexOf(keyKeywordId);
                                                bool mayHave = begIdx > -1;

                                                if (mayHave)
                                                {
                                                    string data = line.Substring(begIdx + keyKeywordId.Length);

                                                    int endIdx1 = data.IndexOf(",\"");
                                                    bool findEnd = endIdx1 > -1;

                                                    if (findEnd)
                                                    {
                                                        keywordid = data.Substring(0, endIdx1);
                                                    }
                                                }
                                            }
                                        }
                                        catch { }

                                        // Only the first line with non-empty content is used; any
                                        // later matching lines are ignored.
                                        break;
                                    }

                                }
                            }
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // The GUID is cleared on failure, but ref outputs assigned before the exception
                // keep their values.
                checkGuid = string.Empty;
            }

            return checkGuid;
        }
    }
}
