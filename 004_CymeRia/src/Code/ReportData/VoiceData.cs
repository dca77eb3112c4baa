/*
 * Supports syncing daily voice report data, holding three static lists that start null and a
 * private object that backs a monitor lock through paired enter and exit calls. Flag strings are
 * parsed into sums per position and written back in the same two-separator format. '|' lists
 * become distinct integers. The public entry walks a date range day by day, handing each day to
 * SyncVoiceDayTimeData until the worker asks to cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.ComponentModel;

namespace CymeRia.Code.ReportData
{
    public partial class VoiceData
    {
        private static readonly object o_SourceVisitors = new object();
        private static List<VoiceDayTime> m_listVoiceDayTime = null;
        private static List<VoiceSourceDay> m_listVoiceSourceDay = null;
        private static List<VoiceDomainDay> m_listVoiceDomainDay = null;

        /// <summary>
        /// Each call must be paired with LockFlagExit on the same thread, or Monitor.Exit throws.
        /// </summary>
        private static void LockFlagEnter()
        {
            System.Threading.Monitor.Enter(o_SourceVisitors);
        }
        private static void LockFlagExit()
        {
            System.Threading.Monitor.Exit(o_SourceVisitors);
        }


        /// <summary>
        /// 解析转发标记值
        /// </summary>
        /// <param name="strResult"></param>
        /// <returns></returns>
        private static Dictionary<int, int> GetTurnEffecatValue(object strResult)
        {
            // A non-null argument must be a string or the cast throws; null or whitespace yields
            // an empty dictionary.
            if (null == strResult || ((string)strResult).Trim().Length == 0)
            {
                return new Dictionary<int, int>();
            }

            //标记项列表，1条记录+标记位1个分割符+标记值1个分割符
            byte[] bt = new byte[] { 8 };
            string strCompartMin = Encoding.UTF8.GetString(bt);
            bt = new byte[] { 27 };
            string strCompartMax = Encoding.UTF8.GetString(bt);

            Dictionary<int, int> dic = new Dictionary<int, int>();
            // Records split on the byte-27 separator, then each into position and value on the
            // byte-8 separator; empty pieces are dropped, so a record missing either part fails
            // the count check below.
            string[] strs = ((string)strResult).Split(strCompartMax.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string str in strs)
            {
                string[] item = str.Split(strCompartMin.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (item.Length != 2)
                {
                    continue;
                }
                int iPos = 0;
                // A failed parse leaves 0, so bad text counts under position 0 or adds 0.
                int.TryParse(item[0], out iPos);
                int iValue = 0;
                int.TryParse(item[1], out iValue);

                //以标记位为维度统计标记类型
                if (dic.ContainsKey(iPos))
                {
                    dic[iPos] += iValue;
                }
                else
                {
                    dic.Add(iPos, iValue);
                }
            }

            return dic;
        }

        /// <summary>
        /// 将转发标记字典转为字符串
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static string GetTurnEffectResult(Dictionary<int, int> dic)
        {
            if (dic.Count == 0)
            {
                return "";
            }

            //标记项列表，1条记录+标记位1个分割符+标记值1个分割符
            byte[] bt = new byte[] { 8 };
            string strCompartMin = Encoding.UTF8.GetString(bt);
            bt = new byte[] { 27 };
            string strCompartMax = Encoding.UTF8.GetString(bt);

            // Inverse of GetTurnEffecatValue: {3: 7, 4: 1} becomes 3, byte 8, 7, byte 27, 4, byte
            // 8, 1.
            string strResult = string.Join(strCompartMax, dic.Select(p => string.Format("{0}{1}{2}", p.Key, strCompartMin, p.Value)));

            return strResult;
        }

        /// <summary>
        /// 解析|分割的转发类型字符串
        /// </summary>
        /// <param name="strSidKind"></param>
        /// <returns></returns>
        private static List<int> GetSidKind(object strSidKind)
        {
            if (null == strSidKind || ((string)strSidKind).Trim().Length == 0)
            {
                return new List<int>();
            }

            string[] items = ((string)strSidKind).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> lstSidKind = new List<int>();
            foreach (string item in items)
            {
                int iSidKind = -1;
                // TryParse overwrites the -1 with 0 on failure, so non-numeric items are kept as
                // 0; only negative numbers are skipped.
                int.TryParse(item, out iSidKind);
                if (iSidKind < 0)
                {
                    continue;
                }
                // Keeps first-seen order and drops repeats: "2|1|2" gives [2, 1].
                if (!lstSidKind.Contains(iSidKind))
                {
                    lstSidKind.Add(iSidKind);
                }
            }
            return lstSidKind;
        }

        /// <summary>
        /// 开始入库日粒度数据
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        public void StartSyncVoiceDayTimeData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            foreach (DateTime dt in PublicClass.GetDateList(dtStart, dtEnd))
            {
                // Cancellation is checked only between days, so a day already being synced
                // finishes first.
                if (worker.CancellationPending)
                {
                    return;
                }
                SyncVoiceDayTimeData(dt, worker);
            }
        }
    }
}
