/*
 * Builds calendar lists and display labels for chat reports. Two methods return every day or every
 * month between two dates, whichever comes first, with both ends included. Two others map a
 * department id and an hour of day to names. The department lookup reads the shared operator table
 * in PublicClass.LROperator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CymeRia.Code.ReportModel;
using System.Data.SQLite;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        /// <summary>
        /// 所有日期
        /// </summary>
        /// <param name="dtOne"></param>
        /// <param name="dtTwo"></param>
        /// <returns></returns>
        public List<DateTime> AllDates(DateTime dtOne, DateTime dtTwo)
        {
            List<DateTime> list = new List<DateTime>();
            int count = 0;
            // Formatting and parsing back drops the time of day, so the 3rd at 18:00 counted
            // against the 1st yields exactly the 1st, 2nd and 3rd.
            DateTime First_date = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
            DateTime Second_date = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
            // Swapping makes argument order irrelevant; equal dates give a one-item list.
            if (First_date > Second_date)
            {
                DateTime temp = First_date;
                First_date = Second_date;
                Second_date = temp;
            }
            while (Second_date >= First_date)
            {
                count++;
                if (!list.Contains(First_date))
                    list.Add(First_date);
                First_date = First_date.AddDays(1);
            }
            return list;
        }

        /// <summary>
        /// 所有月份
        /// </summary>
        /// <param name="dtOne"></param>
        /// <param name="dtTwo"></param>
        /// <returns></returns>
        public List<DateTime> AllDatesM(DateTime dtOne, DateTime dtTwo)
        {
            List<DateTime> list = new List<DateTime>();
            int count = 0;
            // Parsing a year-month string gives the first day of that month at midnight, so each
            // AddMonths step lands on a month start and the end month is included.
            DateTime First_date = Convert.ToDateTime(dtOne.ToString("yyyy-MM"));
            DateTime Second_date = Convert.ToDateTime(dtTwo.ToString("yyyy-MM"));
            if (First_date > Second_date)
            {
                DateTime temp = First_date;
                First_date = Second_date;
                Second_date = temp;
            }
            while (Second_date >= First_date)
            {
                count++;
                if (!list.Contains(First_date))
                    list.Add(First_date);
                First_date = First_date.AddMonths(1);
            }
            return list;
        }


        //运营商名称
        public string ServerKindName(int nDepartmentID)
        {
            string strServerKindName = "";
            // Id 0 gets the fixed default label without consulting the operator table.
            if (nDepartmentID == 0)
            {
                strServerKindName = "[default department]";
            }
            else if (PublicClass.LROperator != null)
            {
                // The Any check means FindByid only runs for a known id; an unknown id or a null
                // table returns an empty string.
                if (PublicClass.LROperator.Serverkind.Count != 0 && PublicClass.LROperator.Serverkind.Any(k => k.id == nDepartmentID))
                {
                    OperatorsDS1.ServerkindRow serverkindrow =
                                   PublicClass.LROperator.Serverkind.FindByid(nDepartmentID);
                    strServerKindName = serverkindrow.name;
                }
            }

            return strServerKindName;
        }

        public string TimeHourName(int nTimeHour)
        {
            string strTimeHourName;
            // Hour 23 takes a fixed label so no range ending in 24 is printed; hour 9 yields 9,
            // the separator, 10 and the suffix.
            if (nTimeHour == 23)
            {
                strTimeHourName = "[last hour]";
            }
            else
            {
                strTimeHourName = nTimeHour.ToString() + "[hour separator]" + (nTimeHour + 1).ToString() + "[hour suffix]";
            }
            return strTimeHourName;
        }

    }
}
