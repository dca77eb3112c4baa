/*
 * Lists the first day of each month spanned by two dates, in ascending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CymeRia.Code.ReportModel;

namespace CymeRia.Code.ReportData
{
    /* 相对位置关键词分析报表 */
    public partial class KeywordData
    {
        #region 关键词分析
        #region 日期处理
        /// <summary>
        /// Both ends are inclusive and argument order does not matter: 15 March and 3 January yield
        /// 1 January, 1 February and 1 March.
        /// </summary>
        private List<DateTime> DateTimeBetween(DateTime dtOne, DateTime dtTwo)
        {
            List<DateTime> lst = new List<DateTime>();
            // Formatting to day 01 drops the day and time, so the loop compares whole months.
            DateTime tempOne = Convert.ToDateTime(dtOne.ToString("yyyy-MM-01"));
            DateTime tempTwo = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-01"));
            if (tempOne > tempTwo)
            {
                DateTime tempThree = tempOne;
                tempOne = tempTwo;
                tempTwo = tempThree;
            }
            while (tempTwo >= tempOne)
            {
                if (!lst.Contains(tempOne))
                    lst.Add(tempOne);
                tempOne = tempOne.AddMonths(1);
            }
            return lst;
        }
        #endregion

        #endregion

    }
}
