/*
 * Holds static state shared by every instance of this partial class: one object and three lists.
 */
using System.Collections.Generic;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        private static readonly object o_SourceVisitors = new object();
        /// <summary>
        /// Each list starts as null, since nothing here assigns one.
        /// </summary>
        private static List<OperatorChatDay> m_listOperatorChatDay;
        private static List<OperatorFirstDay> m_listOperatorFirstDay;
        private static List<OperatorInDay> m_listOperatorInDay;
    }
}
