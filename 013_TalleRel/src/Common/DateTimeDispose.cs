/*
 * Turns a JSON string holding "synstarttime" and "synendtime" into a comma-separated list of every
 * month from the start month to the end month, inclusive, formatted as "yyyy-MM,". Only the year
 * (characters 0–3) and month (characters 5–6) of each time are read. Same-year and cross-year
 * ranges take separate branches. Any exception is logged through MyDebug and swallowed.
 */
using Newtonsoft.Json.Linq;
using System;

namespace TalleRel.Common
{
    class DateTimeDispose
    {
        /// <summary>
        /// 根据传递的参数计算出符合条件的连续月
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string ComputationMonthTime(object para)
        {
            // Each entry carries its own trailing comma, including the last one; the string stays
            // empty if parsing fails or the end month is before the start.
            string Time = "";
            try
            {
                //解析请求参数
                JObject pOb = (JObject)JObject.Parse((string)para);

                //开始时间
                string synstarttime = pOb["synstarttime"].ToString();
                //开始时间年
                string startyear = synstarttime.Substring(0, 4);
                //开始时间月
                string startmonth = synstarttime.Substring(5, 2);
                //结束时间
                string synendtime = pOb["synendtime"].ToString();
                //结束时间年
                string endyear = synendtime.Substring(0, 4);
                //结束时间月
                string endmonth = synendtime.Substring(5, 2);

                //年份相差
                int differYear = Convert.ToInt32(endyear) - Convert.ToInt32(startyear);
                //--当开始时间和结束时间在同一年的时候
                if (differYear == 0)
                {
                    //相差月份
                    int differMonth = Convert.ToInt32(endmonth) - Convert.ToInt32(startmonth);
                    //将时间以月为单位进行递增，个数为相差月+1
                    for (int j = 0; j <= differMonth; j++)
                    {
                        // For start month 03 and end month 05, differMonth is 2, so j runs 0..2
                        // and the result is "Y-03,Y-04,Y-05,". If the end month is earlier,
                        // differMonth is negative and the loop never runs.
                        string month = (Convert.ToInt32(startmonth) + j).ToString();
                        //月为个位数的时候补0
                        if (month.Length == 1)
                        {
                            month = "0" + month;
                        }
                        Time = Time + startyear + "-" + month + ",";
                    }
                }
                //--当开始时间和结束时间不在一年的时候
                else
                {
                    //相差月份，月数=结束月+年数*12 -开始月
                    int differMonth = Convert.ToInt32(endmonth) + differYear * 12 - Convert.ToInt32(startmonth);
                    // This runs differMonth+1 times: a start in month 11 of year Y and an end in
                    // month 2 of Y+1 give 2+12-11=3, so four months.
                    for (int i = 0; i <= differMonth; i++)
                    {
                        string month = "";
                        string year = "";
                        //从开始月算起的月数
                        int totalMonth = Convert.ToInt32(startmonth) + i;
                        //跨过的年数
                        int addYear = 0;
                        if (totalMonth > 12)
                        {
                            addYear = totalMonth / 12;
                        }
                        year = (Convert.ToInt32(startyear) + addYear).ToString();
                        // A multiple of 12 needs this case because its remainder is 0: totalMonth
                        // 24 gives addYear 2, so the month becomes 12 and the year steps back to
                        // Y+1. totalMonth 12 has addYear 0, so it stays in Y.
                        if (totalMonth % 12 == 0)
                        {
                            //整年的时候为12月，属于前一年
                            month = "12";
                            if (addYear > 0)
                            {
                                year = (Convert.ToInt32(year) - 1).ToString();
                            }
                        }
                        else
                        {
                            // For example, totalMonth 13 gives addYear 1, which is month 1 of Y+1.
                            month = (totalMonth - 12 * addYear).ToString();
                        }
                        //月为个位数的时候补0
                        if (month.Length == 1)
                        {
                            month = "0" + month;
                        }
                        Time = Time + year + "-" + month + ",";
                    }
                }
            }
            catch (Exception e1)
            {
                // Missing keys, short or non-numeric time strings, or a non-string para all end
                // here, and the caller gets the text built so far.
                MyDebug.debug("ComputationMonthTime error:" + e1.Message);
            }

            return Time;
        }
    }
}
