using System;
using System.Data;
using System.Reflection;
using ObviNo.Codes.Common;

namespace ObviNo.Codes.Dal
{
    /// <summary>
    /// 同步位置表（MaxTicks）：记录每个公众号已同步到的消息位置
    /// </summary>
    public class DaoMaxTicks
    {
        /// <summary>
        /// 取表结构（不取数据）
        /// </summary>
        public static DataTable GetColumns()
        {
            try
            {
                DataSet set = SQLiteDataHelper.Query(PublicClass.GetTordeLioDataPath(PublicData.SiteID + @"\", PublicClass.ChatAndMsgDbFileName), "SELECT * from MaxTicks where 1=0");
                return set != null && set.Tables.Count >= 1 ? set.Tables[0] : null;
            }
            catch (Exception exception)
            {
                MethodBase currentMethod = MethodInfo.GetCurrentMethod();
                ErrorLog.AddErrorLog(exception, currentMethod.DeclaringType.FullName + "." + currentMethod.Name);
                return null;
            }
        }

        public static void AddColoums(string sql)
        {
            DaoChat.AddColoums(sql);
        }
    }
}
