/*
 * Builds per-day, per-department record statistics from the history SQLite database on a worker
 * thread and appends them to the shared static list m_listIntegratedDepartmentDay. The thread gets
 * a tuple holding the range start and end, a BackgroundWorker that it polls for cancellation, and
 * a wait handle that it sets once it has finished or been cancelled. It walks the range one
 * calendar day at a time and runs the same query with that day's window as parameters. It folds
 * each returned row into a dictionary keyed by department, and collects each day's values into a
 * local list. That list is merged into the shared list only while
 * PublicClass.LockFlagEnter/LockFlagExit is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Threading;
using System.Data;
using System.ComponentModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using Newtonsoft.Json;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using NPOI.SS.Util;
using NPOI.SS.Formula.Eval;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        #region 按日统计数据
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static void ThreadGetIntegratedDepartmentDataDay(object obj)//多线程统计
        {
            List<IntegratedDepartmentDay> listIntegratedDepartmentDayTmp = new List<IntegratedDepartmentDay>(); ;
            // The argument must be exactly this four-item tuple; Item4 is the handle a waiting
            // caller blocks on until this thread is done.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> mathparam = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime startdt = mathparam.Item1;
            DateTime enddt = mathparam.Item2;
            BackgroundWorker workertmp = mathparam.Item3;
            StringBuilder strsql = new StringBuilder();
            // Each row is one non-cancelled body record joined to its head; allcount counts the
            // department's non-cancelled heads created in the same window.
            strsql.Append(" SELECT t_bahead.DepartmentID, (  SELECT COUNT(1) from t_baHead B   WHERE B.DepartmentID =t_bahead.DepartmentID    and (datetime(B.CreateDate) BETWEEN @startdate AND @enddate )   and  B.Cancel = 0) AS allcount ,  t_bahead.MedicalSystem , t_bahead.Sex,t_babody.Direction, ");
            // The date test sits in the ON clause, but the WHERE conditions on t_bahead columns
            // drop any body whose head is outside the window, so only in-window heads survive.
            strsql.Append(" t_bahead.HospitalAreaID  FROM t_babody left JOIN t_bahead ON t_bahead.SID = t_babody.SID  and (datetime(t_bahead.CreateDate) BETWEEN @startdate AND @enddate )   WHERE t_bahead.DepartmentID is not null and t_babody.Cancel = 0  and t_bahead.Cancel = 0 ");
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    if (workertmp.CancellationPending)
                    {
                        conn.Close();
                        mathparam.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // Relaxes durability and keeps the journal in memory for this connection
                        // only, which speeds up the repeated reads below.
                        cmd.CommandText = @"PRAGMA synchronous = OFF; PRAGMA journal_mode = MEMORY;";
                        cmd.ExecuteNonQuery();
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = strsql.ToString();
                        // Each pass covers one day window and ends by moving startdt to the next
                        // midnight.
                        while (startdt < enddt)
                        {
                            Dictionary<int, IntegratedDepartmentDay> dicIntegratedDepartmentDaytmp = new Dictionary<int, IntegratedDepartmentDay>();
                            cmd.Parameters.Clear();
                            DateTime dstartdt_r = startdt.AddDays(1);
                            // The window ends one second before the next midnight, for example a
                            // start of day D 08:30 gives an end of D 23:59:59; on the last day it
                            // is clipped to enddt.
                            DateTime denddt_r = new DateTime(dstartdt_r.Year, dstartdt_r.Month, dstartdt_r.Day, 00, 00, 00).AddSeconds(-1);
                            if (denddt_r > enddt) denddt_r = enddt;
                            SQLiteParameter[] paramlist = new SQLiteParameter[]{
                            new SQLiteParameter("@startdate",System.Data.DbType.Date ),
                            new SQLiteParameter("@enddate",System.Data.DbType.Date ),
                        };
                            paramlist[0].Value = startdt;
                            paramlist[1].Value = denddt_r;
                            foreach (SQLiteParameter param in paramlist)
                            {
                                cmd.Parameters.Add(param);
                            }
                            using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Cancellation is checked on every row; returning here skips
                                    // the merge, so this thread adds nothing to the shared list.
                                    if (workertmp.CancellationPending)
                                    {
                                        dr.Close();
                                        conn.Close();
                                        mathparam.Item4.Set();
                                        return;
                                    }
                                    IntegratedDepartmentDay tmpdata = new IntegratedDepartmentDay();
                                    // The bucket date is midnight of the window's end day, which
                                    // is the same calendar day as the window start.
                                    DateTime tmpdate = new DateTime(denddt_r.Year, denddt_r.Month, denddt_r.Day, 00, 00, 00);//统计时DATE只取日不取时间                                    
                                    string DepartmentID = dr["DepartmentID"].ToString();
                                    int intDepartmentID = 0;
                                    // A null or non-numeric DepartmentID parses to 0, so such rows
                                    // are grouped together under department 0.
                                    int.TryParse(DepartmentID, out intDepartmentID);
                                    tmpdata.date = tmpdate;
                                    tmpdata.DeptID = intDepartmentID;
                                    string MedicalSystem = dr["MedicalSystem"].ToString();
                                    string Direction = dr["Direction"].ToString();
                                    string Sex = dr["Sex"].ToString();
                                    string SubDepartmentID = dr["HospitalAreaID"].ToString();   //科室区域
                                    int intSex = 0;
                                    int intMedicalSystem = 0;
                                    int intSubDepartmentID = 0;
                                    int.TryParse(MedicalSystem, out intMedicalSystem);
                                    int.TryParse(Sex, out intSex);
                                    int.TryParse(SubDepartmentID, out intSubDepartmentID);
                                    // Every key returned for this row's Direction is tallied in
                                    // the department's turneffect map.
                                    List<int> sidkind = GetSidKind(Direction);

                                    // An existing department entry is updated in place. thetime
                                    // counts rows whose MedicalSystem is not 1, including
                                    // unparseable values that become 0. forecast sums
                                    // HospitalAreaID. male and female count Sex values 1 and 2.
                                    // alone counts MedicalSystem values 5 to 7.
                                    if (dicIntegratedDepartmentDaytmp.ContainsKey(intDepartmentID))
                                    {
                                        dicIntegratedDepartmentDaytmp[intDepartmentID].MedicalRecordQuantity++;
                                        dicIntegratedDepartmentDaytmp[intDepartmentID].thetime += intMedicalSystem == 1 ? 0 : 1;
                                        dicIntegratedDepartmentDaytmp[intDepartmentID].forecast += intSubDepartmentID;
                                        dicIntegratedDepartmentDaytmp[intDepartmentID].male += intSex == 1 ? 1 : 0;
                                        dicIntegratedDepartmentDaytmp[intDepartmentID].female += intSex == 2 ? 1 : 0;
                                        dicIntegratedDepartmentDaytmp[intDepartmentID].alone += intMedicalSystem >= 5 && intMedicalSystem <= 7 ? 1 : 0;//待产
                                        // A key seen for the first time starts at 1, and later
                                        // occurrences add 1 to it.
                                        foreach (int tmpkey in sidkind)
                                        {
                                            bool bhass = dicIntegratedDepartmentDaytmp[intDepartmentID].turneffect.ContainsKey(tmpkey);
                                            if (!bhass)
                                            {
                                                dicIntegratedDepartmentDaytmp[intDepartmentID].turneffect.Add(tmpkey, 1);
                                                continue;
                                            }
                                            Dictionary<int, int> dicTmp1 = dicIntegratedDepartmentDaytmp[intDepartmentID].turneffect;
                                            int icounttmp = tmpkey;
                                            dicTmp1[icounttmp] = dicTmp1[icounttmp] + 1;

                                        }
                                    }
                                    else
                                    {
                                        // The first row for a department creates the entry with
                                        // the same per-row rules, so its counts start from this
                                        // single row.
                                        tmpdata.date = tmpdate;
                                        tmpdata.DeptID = intDepartmentID;
                                        tmpdata.MedicalRecordQuantity = 1;
                                        tmpdata.thetime = intMedicalSystem == 1 ? 0 : 1;
                                        tmpdata.forecast = intSubDepartmentID;
                                        tmpdata.male = intSex == 1 ? 1 : 0;
                                        tmpdata.female = intSex == 2 ? 1 : 0;
                                        tmpdata.alone = intMedicalSystem >= 5 && intMedicalSystem <= 7 ? 1 : 0;//待产
                                        tmpdata.turneffect = new Dictionary<int, int>();
                                        foreach (int tmpkey in sidkind)
                                        {
                                            bool bhass = tmpdata.turneffect.ContainsKey(tmpkey);
                                            if (!bhass)
                                            {
                                                tmpdata.turneffect.Add(tmpkey, 1);
                                                continue;
                                            }
                                        }
                                        dicIntegratedDepartmentDaytmp.Add(intDepartmentID, tmpdata);
                                    }
                                }
                                dr.Close();
                            }
                            // Adding one second to D 23:59:59 gives D+1 00:00:00, the start of the
                            // next window.
                            startdt = denddt_r.AddSeconds(1);
                            // Each day contributes one entry per department that had rows, so the
                            // final list is keyed by both day and department.
                            listIntegratedDepartmentDayTmp.AddRange(dicIntegratedDepartmentDaytmp.Values.ToList());
                            // Yields the thread briefly between days.
                            Thread.Sleep(1);
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // On an error the message is shown from this worker thread, and execution then
                // falls through. Days that were fully processed before the failure are still
                // merged, and the handle is still set.
                MessageBox.Show(string.Format("综合分析中【按天统计病历总数】出错:{0}", ex.ToString()));
            }
            try
            {
                // The shared static list is only modified inside this lock pair, and the finally
                // block releases the lock even if AddRange throws.
                PublicClass.LockFlagEnter();
                m_listIntegratedDepartmentDay.AddRange(listIntegratedDepartmentDayTmp);
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            // Signals the waiting caller after the results are in the shared list, so the caller
            // can read them once the wait returns.
            mathparam.Item4.Set();
        }
        #endregion
    }
}
