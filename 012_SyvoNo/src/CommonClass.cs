using System;
using System.Windows.Forms;
using System.Management;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Data.OleDb;
using LRTool;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Data.SQLite;
using Newtonsoft.Json;
using LRWarehouse;

namespace SyvoNo
{
    internal class CommonClass
    {
        /// <summary>
        /// Starts a query string, so callers append "name=value" pairs directly. With CDN HTTP on,
        /// sn comes first and the trailing "&amp;" joins the next pair, e.g. "?sn=ABC&amp;".
        /// </summary>
        public static string CdnQuery()
        {
            bool cdnHttp = LRPara.CDNHTTP;
            string msg = "";
            if (cdnHttp == true)
            {
                msg = "?sn="+ LRPara.SN + "&";
            }
            else
            {
                msg = "?";
            }
            return msg;
        }



        /// <summary>
        /// Used when the URL already has a query. Adds "&amp;sn=..." only when CDN HTTP is on,
        /// otherwise nothing.
        /// </summary>
        public static string CdnQuery2()
        {
            bool cdnHttp = LRPara.CDNHTTP;
            string msg = "";
            if (cdnHttp == true)
            {
                msg = "&sn=" + LRPara.SN;
            }
            else
            {
                msg = "";
            }
            return msg;
        }

        /// <summary>
        /// 获取用户权限
        /// </summary>
        /// <param name="sqr">系统权限</param>
        /// <param name="cqr">用户权限</param>
        /// <returns></returns>
        public static long GetPurview(long sqr, long cqr)
        {
            return sqr & cqr;
        }
        /// <summary>
        /// True when any bit of p is set in the site permissions. A site value of 0 is first
        /// replaced by the built-in default 65467.
        /// </summary>
        public static bool CheckSitePurview(SitePurview p)
        {
            bool flag = false;
            if (LRPara.SITEPV == 0)
            {
                LRPara.SITEPV = 65467;
            }
            flag = (LRPara.SITEPV & (long)p) > 0 ? true : false;
            return flag;
        }

        /// <summary>
        /// 生成客户端机器码
        /// </summary>
        /// <returns>机器码</returns>
        public static string BuildClientDISKID()
        {
            // An existing stored id is returned as is. Otherwise a new id is built on each call
            // and never written back.
            string diskid = CheckData.DISKID;
            bool isempty = string.IsNullOrEmpty(diskid);
            string id = "";
            if (isempty)
            {
                DateTime dt = DateTime.Now;
                long lid = dt.Ticks;
                string s = lid.ToString();
                // Random.Next excludes its upper bound, so the suffix is always five digits (10000
                // to 99998). Current ticks (19 digits) plus this suffix give a 24-digit id.
                int flag = new Random().Next(10000, 99999);
                diskid = s + flag.ToString();
                id = diskid;
            }
            else
            {
                id = diskid;
            }
            return id;
        }

        /// <summary>
        /// b is meant to be one permission bit. If a already has it, a is returned unchanged, so
        /// the bit is never added twice.
        /// </summary>
        public static long AddPurview(long a, long b)
        {
            long result = default(long);
            if ((a & b) > 0)
            {
                result = a;
            }
            else
            {
                result = a + b;
            }
            return result;
        }

        /// <summary>
        /// Subtracting b clears it only when the bit is set in a. Otherwise a is returned
        /// unchanged, which keeps the result from going negative.
        /// </summary>
        public static long RemovePurview(long a, long b)
        {
            long result = default(long);
            if ((a & b) > 0)
            {
                result = a - b;
            }
            else
            {
                result = a;
            }
            return result;
        }
    }
}
