/*
 * Holds the application version as a static field, which the static constructor sets before first
 * use.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Code.Pool
{
    public class SystemPara
    {        
        public SystemPara()
        {

        }
        public static string Version;

        static SystemPara()
        {
            //获取系统状态参数
            Version = "1.19.7";
        }


    }
}
