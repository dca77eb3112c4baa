/*
 * Serializes a list of KeywordAnalysisOrder into one delimited string, with one record per keyword
 * that opens with "A" and closes with "OO". KeywordStrExport also appends "B" sub-records for each
 * turneffect source, built from the lKeywordAnalysis field. KeywordStrExport1 writes only the
 * keyword-level record. Both join turneffect entries with ";" and put the text of compartMin
 * between each key and its value.
 */
namespace CymeRia.Code.ReportData
{
    using CymeRia.Code.ReportModel;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    public partial class KeywordData
    {
        #region 导出带客服信息的关键词列表
        /// <summary>
        /// Its text goes between the key and value of each turneffect entry, so key "x" with value
        /// 3 is written as "x203".
        /// </summary>
        int compartMin = 20;
        /// <summary>
        /// 客服关键词统计导出
        /// </summary>
        /// <param name="lst">关键词分析原始数据对象</param>
        /// <returns>导出字符串</returns>
        public string KeywordStrExport(List<KeywordAnalysisOrder> lst)
        {
            StringBuilder sb = new StringBuilder();
            // Flattens each analysis's turneffect entries into one record per entry and groups
            // them by keyword. The entry key becomes source and the entry value replaces
            // visitorcount, while the other counts are copied from the parent analysis.
            var lookup = lKeywordAnalysis.SelectMany(p => p.turneffect
            , (p, k) => new { p.keyword, p.visitorcount, p.talkcount, p.cpv, p.requestcount,
                p.invitecount, p.successcount, p.pcount, p.hcount, p.jcount, p.fknocount, p.kfnocount
                , p.kfnotaccepted, p.turneffect, item = k }).ToLookup(p => p.keyword, p => new KeyValuePair<string, KeywordAnalysis>(p.item.Key, new KeywordAnalysis
            {
                source = p.item.Key,
                visitorcount = p.item.Value,
                talkcount = p.talkcount,
                cpv = p.cpv,
                requestcount = p.requestcount,
                invitecount = p.invitecount,
                successcount = p.successcount,
                pcount = p.pcount,
                hcount = p.hcount,
                jcount = p.jcount,
                fknocount = p.fknocount,
                kfnocount = p.kfnocount,
                kfnotaccepted = p.kfnotaccepted,
                turneffect = p.turneffect
            }));
            // This local shadows the field, so the number is turned into text once per call
            // instead of once per entry.
            string compartMin = this.compartMin.ToString();
            foreach (var p in lst)
            {
                // Twelve counts follow the encoded keyword, then the turneffect pairs, then ",,"
                // and the B records joined by ";". A keyword missing from lookup gives an empty
                // group, so nothing is written between ",," and "OO". An empty source is written
                // as "无终端".
                sb.Append("A" + PublicClass.UrlEncode(p.keyword) + ","
                    + p.visitorcount + "," + p.talkcount + "," + p.cpv + "," + p.requestcount
                    + "," + p.invitecount + "," + p.successcount + "," + p.pcount + "," + p.hcount
                    + "," + p.jcount + "," + p.fknocount + "," + p.kfnocount + "," + p.kfnotaccepted
                    + "," + string.Join(";", p.turneffect.Select(k => k.Key + compartMin + k.Value))
                    + ",,"
                    + string.Join(";", lookup[p.keyword].Select(k => "B" + PublicClass.UrlEncode((k.Value.source.Length == 0 ? "无终端" : k.Value.source)) + "," + k.Value.visitorcount + "," + k.Value.talkcount + "," + k.Value.cpv + "," + k.Value.requestcount + "," + k.Value.invitecount + "," + k.Value.successcount + "," + k.Value.pcount + "," + k.Value.hcount + "," + k.Value.jcount + "," + k.Value.fknocount + "," + k.Value.kfnocount + "," + k.Value.kfnotaccepted + "," + string.Join(";", k.Value.turneffect.Select(s => s.Key + compartMin + s.Value)) + ", "))
                    + "OO");
            }
            return sb.ToString();
        }
        #endregion
        #region 导出不带客服信息的关键词列表
        /// <summary>
        /// 不区分客服的关键词统计导出
        /// </summary>
        /// <param name="lst">关键词分析原始数据对象</param>
        /// <returns>导出字符串</returns>
        public string KeywordStrExport1(List<KeywordAnalysisOrder> lst)
        {
            StringBuilder sb = new StringBuilder();
            string compartMin = this.compartMin.ToString();
            foreach (var p in lst)
            {
                // Builds the same A record as KeywordStrExport, but it ends right after the
                // turneffect pairs, with no ",," or B records before "OO".
                sb.Append("A" + PublicClass.UrlEncode(p.keyword) + "," + p.visitorcount + "," + p.talkcount + "," + p.cpv + "," + p.requestcount
                    + "," + p.invitecount + "," + p.successcount + "," + p.pcount + "," + p.hcount + "," + p.jcount + "," + p.fknocount + "," + p.kfnocount
                    + "," + p.kfnotaccepted + "," + string.Join(";", p.turneffect.Select(k => k.Key + compartMin + k.Value)) + "OO");
            }
            return sb.ToString();
        }
        #endregion
    }
}
