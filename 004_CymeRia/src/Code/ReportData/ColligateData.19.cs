/*
 * Syncs a month of integrated-day data from a resume date up to the next month's start on a
 * thread-pool job, blocking until that job's wait handle is signaled.
 */
using CymeRia.Code;
using CymeRia.Code.ReportModel;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CymeRia.Code.ReportData
{
public partial class ColligateData
{
[MethodImpl(MethodImplOptions.NoInlining)]
public bool SyncIntegratedDayTimeData(DateTime dtMonth, BackgroundWorker worker)
{
DateTime dateTime = dtMonth;
// A null flag becomes DateTime.MinValue, so for any later dtMonth the start stays dtMonth.
DateTime? maxDateHistory = FlagData.GetFlag(dtMonth, ReportType.IntegratedDay, TimeType.Date) as DateTime?;
DateTime dateTime2 = (maxDateHistory != null) ? maxDateHistory.GetValueOrDefault() : DateTime.MinValue;
DateTime dateTime3 = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
DateTime dateTime4 = dateTime3.AddMonths(1);
List<EventWaitHandle> list = new List<EventWaitHandle>();
bool flag;
// Resume from the day after the recorded date only if that day is still inside the month; dtMonth
// March 1 with a flag of March 10 starts on March 11.
if (dateTime <= dateTime2)
{
flag = dateTime2.AddDays(1.0) < dateTime4;
}
else
{
flag = false;
}
if (flag)
{
dateTime = dateTime2.AddDays(1.0);
}
bool result;
// A start on or after the next month's first day leaves nothing to sync, and the method returns
// true.
if (dateTime < dateTime4)
{
ManualResetEvent manualResetEvent = new ManualResetEvent(false);
ThreadPool.QueueUserWorkItem(delegate(object stateInfo)
{
ThreadGetIntegratedDayTimeData(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dateTime, dateTime4, worker, manualResetEvent));
});
list.Add(manualResetEvent);
WaitHandle[] waitHandles = list.ToArray();
WaitHandle.WaitAll(waitHandles);
if (worker.CancellationPending)
{
result = false;
}
else
{
// The cached list is emptied only after a run that was not cancelled.
m_listIntegratedDayTime = new List<ColligateData.IntegratedDayTime>();
result = true;
}
}
else
{
result = true;
}
return result;
}
}
}
