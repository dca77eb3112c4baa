/*
 * Holds process-wide static settings that the static constructor fills before first use. Startup
 * later overwrites strLookHisAuth from the login data.
 */
namespace ObdaNor
{
    /// <summary>
    /// 系统参数
    /// </summary>
    class SystemPara
    {
        static SystemPara() 
        {
            CurrentAppid = "";

            //线上程序名：EllaTec
            ProcessName = "EllaTec";
            //是否允许查看历史记录
            strLookHisAuth = "0";
        }

        //当前客户端进程名
        public static string CurrentAppid;

        //程序进程名称
        public static string ProcessName;

        //是否允许查看历史数据
        public static string strLookHisAuth;

    }
}
