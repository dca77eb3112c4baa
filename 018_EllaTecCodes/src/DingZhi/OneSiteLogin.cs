/*
 * Records which site and user pairs are logged in, in one text file under
 * SystemPara.LocalDataPath, and uses that file to decide whether a new login may go ahead.
 * BiaoJiFile adds or removes a URL-encoded "site|user" line. IsCanLogin reads the site field of
 * each line and tests it against the literal "YIFU" by substring containment. DeleteBiaoJiFile
 * removes the whole file. Each method logs and swallows its own exceptions, and when IsCanLogin
 * fails it allows the login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// 单点登录
    /// </summary>
    public static class OneSiteLogin
    {
        /// <summary>
        /// Held as a writer lock by BiaoJiFile so that concurrent threads cannot interleave its
        /// read, change and rewrite of the file.
        /// </summary>
        static ReaderWriterLock rwl = new ReaderWriterLock();

        /// <summary>
        /// 是否单点登录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCanLogin(string siteId, out string loginSiteId)
        {
            // Stays true unless a conflicting line is found, so a missing file, an empty file or
            // no match all allow the login.
            bool isLogin = true;
            loginSiteId = "";
            try
            {
                bool isHaveOne = false;
                string path = SystemPara.LocalDataPath + "\\test.txt";
                // The check is true when siteId is a substring of the literal, which includes an
                // empty string; a null siteId throws and the catch below allows the login.
                if (!"YIFU".Contains(siteId))
                {
                    if (File.Exists(path))
                    {
                        List<string> users = File.ReadAllLines(path).ToList();
                        if (users.Count() > 0)
                        {
                            foreach (string user in users)
                            {
                                // Only the first '|' field is decoded; a line without '|' is
                                // decoded whole.
                                loginSiteId = user.Split('|')[0].ToUrlDecode();
                                isHaveOne = "YIFU".Contains(loginSiteId);//如果是这两个渠道，只要检测到有一个登录了就限制
                                if (isHaveOne)
                                {
                                    // The first matching line stops the scan, and loginSiteId is
                                    // rebuilt around the recorded site that blocked the login.
                                    loginSiteId = "YIFU" + "_" + loginSiteId + "YIFU" + "_" + loginSiteId;
                                    isLogin = false;
                                    break;
                                }
                            }
                        }
                        else
                            isLogin = true;//允许登录  false 不允登录
                    }
                    else
                        isLogin = true;//允许登录  false 不允登录
                }
                else
                {
                    if (File.Exists(path))
                    {
                        List<string> users = File.ReadAllLines(path).ToList();
                        if (users.Count() > 0)
                        {
                            foreach (string user in users)
                            {
                                loginSiteId = user.Split('|')[0].ToUrlDecode();
                                // In this branch any recorded site that is not contained in the
                                // literal blocks the login; for example, siteId "YIFU" with a
                                // recorded site "ABC" gives false.
                                if (!"YIFU".Contains(loginSiteId))//这两个渠道是同一个登录
                                {
                                    loginSiteId = "YIFU" + "_" + siteId + "YIFU" + "_" + siteId + "_";
                                    isLogin = false;
                                    break;
                                }
                            }
                        }
                        else
                            isLogin = true;//允许登录  false 不允登录
                    }
                    else
                        isLogin = true;//允许登录  false 不允登录
                }
            }
            catch (Exception ex)
            {
                // A read or decode failure is logged and the login is allowed rather than refused.
                ErrorLog.AddErrorLog(ex, "是否可以进行用户获取出错");
                isLogin = true;
            }
            return isLogin;
        }

        /// <summary>
        /// 进行记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BiaoJiFile(string siteId, string userId, bool isAdd = true)
        {
            // A timeout of -1 waits indefinitely for the lock.
            rwl.AcquireWriterLock(-1);
            try
            {
                // Encoding both fields stops a '|' inside an id from shifting the split that
                // IsCanLogin performs.
                string line = siteId.ToUrlEncode() + "|" + userId.ToUrlEncode();
                string path = SystemPara.LocalDataPath + "\\test.txt";


                List<string> users = new List<string>();
                if (File.Exists(path))
                {
                    users = File.ReadAllLines(path).ToList();
                }

                if (isAdd)
                {
                    // An exact line match prevents duplicates, so adding the same pair twice
                    // leaves one entry.
                    if (!users.Contains(line))
                        users.Add(line);
                }
                else
                {
                    // Removal needs the same site and user pair, and only the first equal line is
                    // removed.
                    if (users.Contains(line))
                        users.Remove(line);
                }
                // The whole file is rewritten; removing the last pair leaves an empty file, which
                // IsCanLogin treats as allowing login.
                File.WriteAllLines(path, users);
            }
            catch (Exception ex)
            {

                ErrorLog.AddErrorLog(ex, "进行标记登录错误");

            }
            finally
            {
                rwl.ReleaseWriterLock();
            }

        }
        /// <summary>
        /// 删除单点登录的临时文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteBiaoJiFile()
        {
            try
            {
                //单点登录时记录平台文件
                string path = SystemPara.LocalDataPath + "\\test.txt";
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "删除单点登录时记录平台文件错误");
            }

        }
    }
}
