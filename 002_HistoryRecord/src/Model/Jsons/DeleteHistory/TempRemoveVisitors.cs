/*
 * Collects visitor-record delete conditions in an in-memory list that callers fill with Add or
 * AddRange, read back with GetAll, Count or VisitorIdJoinToString, and empty with ClearAll. Add,
 * AddRange and ClearAll return true on success, and on any exception they log it and return false
 * instead of throwing. GetAll hands out the list held by this instance, so changes made through it
 * show up in later calls on the same instance. VisitorIdJoinToString turns the queued entries into
 * one string of distinct ids joined with App.delimiter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HistoryRecord.Model.Jsons.DeleteHistory
{
    public class TempRemoveVisitors
    {
        //保存数据库访客记录
        private List<DeleteHistoryColumn_json_input> TemplistDeleteVisitors;
        public TempRemoveVisitors()
        {
            TemplistDeleteVisitors = null;
            TemplistDeleteVisitors = new List<DeleteHistoryColumn_json_input>();
        }


        /// <summary>
        /// 添加访客
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public bool Add(DeleteHistoryColumn_json_input v)
        {
            // Add keeps duplicate entries as given, and repeated ids are only collapsed later by
            // VisitorIdJoinToString.
            bool ret = false;
            try
            {
                TemplistDeleteVisitors.Add(v);
                ret = true;
            }
            catch (Exception ex)
            {
                Logger.debug("Error: " + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            return ret;
        }

        /// <summary>
        /// 添加范围访客
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public bool AddRange(IEnumerable<DeleteHistoryColumn_json_input> collection)
        {
            bool ret = false;
            try
            {
                // A null collection makes AddRange throw ArgumentNullException, which the catch
                // logs, leaving the list unchanged and the method returning false.
                TemplistDeleteVisitors.AddRange(collection);
                ret = true;
            }
            catch (Exception ex)
            {
                Logger.debug("Error: " + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            return ret;
        }

        /// <summary>
        /// 清空所有
        /// </summary>
        /// <returns></returns>
        public bool ClearAll()
        {
            bool ret = false;
            try
            {
                TemplistDeleteVisitors.Clear();
                ret = true;
            }
            catch (Exception ex)
            {
                Logger.debug("Error: " + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            return ret;
        }

        /// <summary>
        /// 获取所有访客
        /// </summary>
        /// <returns></returns>
        public List<DeleteHistoryColumn_json_input> GetAll()
        {
            try
            {
                // Returns the field itself, not a copy, so callers that modify the result change
                // what Count and VisitorIdJoinToString see afterwards.
                return TemplistDeleteVisitors;
            }
            catch (Exception ex)
            {
                Logger.debug("Error: " + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// 总个数
        /// </summary>
        /// <returns></returns>
        public int Count()
        {
            int ret = 0;

            try
            {
                // Uses the LINQ Count extension, which gives the same number as the list's Count
                // property, and 0 is returned if it fails.
                ret = TemplistDeleteVisitors.Count();
            }
            catch (Exception ex)
            {
                Logger.debug("Error: " + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            return ret;
        }

        /// <summary>
        /// 所有访客的ID （按指定字符拼串）
        /// </summary>
        /// <returns></returns>
        public string VisitorIdJoinToString()
        {
            string ids = string.Empty;

            try
            {
                // With no queued entries the result stays string.Empty and string.Join is never
                // called.
                if (TemplistDeleteVisitors != null && TemplistDeleteVisitors.Count > 0)
                {
                    // For example, ids "a", "b", "a" become "a", "b" in first-seen order, and if
                    // App.delimiter were "," the result would be "a,b".
                    string[] arra = TemplistDeleteVisitors.Select(x => x.id).Distinct().ToArray();
                    ids = string.Join(App.delimiter, arra);
                }
            }
            catch (Exception ex)
            {
                Logger.debug("Error: " + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            return ids;
        }
    }
}
