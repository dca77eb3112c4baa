/*
 * Holds static helpers shared by the management and customer-service sides. The ConfigSql property
 * picks its query text from static fields. IsLvChongChong compares a site id with a value
 * decrypted from a constant. A private helper pulls text out of a string for DouYin app types.
 * Each helper catches its own exceptions inside its try block and falls back to a fixed result.
 */
using System;
using System.Data;
using System.Linq;
using EllaTec.Codes.Common;
using Newtonsoft.Json.Linq;
using System.Web;
using Newtonsoft.Json;
using System.Windows.Forms;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using System.Text.RegularExpressions;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    /// <summary>
    /// 此类为管理端和客服端公用
    /// </summary>
    public partial class ZENNETECBusinessUtil
    {
        /// <summary>
        /// When true, ConfigSql returns the built-in SysConfig query for the UseOldRedis key and
        /// ignores _configSql.
        /// </summary>
        private static bool _useDefaultSql;
        private static string _configSql;
        private static string _cacheValue1;
        private static string _cacheValue2;
        private static string _cacheValue3;
        private static string _cacheValue4;
        private static string _cacheValue5;
        private static string _cacheValue6;
        private static string _cacheValue7;
        private static string _cacheValue8;
        private static string _cacheValue9;
        private static string _cacheValue10;

        private static string ConfigSql
        {
            get
            {
                // The result is either the fixed query or _configSql, which stays null until
                // something assigns it.
                string result;
                if (_useDefaultSql)
                {
                    result = "select [Value] from [SysConfig] WHERE [Key] ='UseOldRedis' ";
                }
                else
                {
                    result = _configSql;
                }
                return result;
            }
        }

        /// <summary>
        /// 查询SITID是否是旅虫虫
        /// </summary>
        /// <param name="sitid"></param>
        /// <returns></returns>
        public static bool IsLvChongChong(string sitid)
        {
            bool flag = false;
            try
            {
                // The comparison is ordinal and case-sensitive, so a null sitid never equals a
                // non-null decrypted value. A failure during decryption is logged and leaves the
                // result false.
                flag = string.Equals(BusinessUtility.Instance.Decrypt2("ro8sf708ylqyURAyG4uMV0adeFORb+rMOKs4lYJKDCQ="), sitid);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ZENNETECBusinessUtil.IsLvChongChong");
            }
            return flag;
        }

        //没数据默认变小
        private static string IsDanggooDaregooC(object a, object c)
        {
            // This cast runs before the try, so c must be a string or null here.
            string result = (string)c;
            try
            {
                EnumAppType appType = (EnumAppType)a;
                bool hasData = false;
                // Only DouYin and DouYinKF with non-empty text go on to the regex. Every other
                // case returns c unchanged.
                if (appType == EnumAppType.DouYin || appType == EnumAppType.DouYinKF)
                {
                    hasData = !string.IsNullOrEmpty((string)c);
                }
                if (hasData)
                {
                    Match match = Regex.Match((string)c, "(?<=共)(?.+?)(?=位)");
                    if (match.Success)
                    {
                        result = match.Groups[2].Value;
                    }
                    else
                    {
                        result = (string)c;
                    }
                }
            }
            catch (Exception)
            {
                // Any error inside the try, such as a failed cast of a, falls back to the original
                // text.
                result = (string)c;
            }
            return result;
        }
    }
}
