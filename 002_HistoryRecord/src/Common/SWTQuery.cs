namespace HistoryRecord.Common
{
    /// <summary>SQL of the visitor detail (HistoryDetailInfoBLL.GetHtmlAllData), over the view V_visitors.</summary>
    public static class SWTQuery
    {
        /// <summary>
        /// The records of one visitor, oldest first: by IP when queryByIp, else by cid; the value is the parameter
        /// @cidOrIp (given by the caller).
        /// </summary>
        public static string GetSql_GetVisitorsListById(bool queryByIp, string cidOrIp)
        {
            return queryByIp
                ? "select id from V_visitors where ip = @cidOrIp order by vtime"
                : "select id from V_visitors where cid = @cidOrIp order by vtime";
        }
    }

    public static class PublicEnum
    {
        /// <summary>Positions in Settings.MaliceVisitRules (PublicClass.InitMaliceVisitRules) that CheckMaliceIsOpent reads.</summary>
        public enum MaliceVisitRulesType
        {
            /// <summary>Position 0, the switch that HistoryDetailInfoBLL.5 also reads as "1".</summary>
            AUTOMATIC_VERIFICATION = 0,
        }
    }
}
