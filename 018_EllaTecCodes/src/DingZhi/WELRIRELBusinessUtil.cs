/*
 * Reports whether a site id occurs, ignoring case, as a substring of SystemPara.HelpCompany; a
 * null on either side is logged and gives false.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi
{
    public class WELRIRELBusinessUtil
    {
        /// <summary>
        /// 是否是线上客户
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsOperatorOnlineNotice(string sitid)
        {
            bool flag = false;
            try
            {
                // An empty sitid matches any non-null HelpCompany and so returns true.
                flag = SystemPara.HelpCompany.ToLower().Contains(sitid.ToLower());
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "判断0231服务器出错");
            }
            return flag;
        }
    }
}
