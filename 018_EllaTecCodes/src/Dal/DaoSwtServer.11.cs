/*
 * Keeps a site's local history SQLite file usable for one sync item. SwtItemWork wraps that item
 * and can forward its template send data setup to DaoServiceCenter. It can also check the history
 * file: it logs the file's size, then tries each '|'-separated password from the login result
 * until one opens the file, and stores that password as HistoryPWD. If no password opens it, the
 * file is deleted. If one does, the file is compared with a template database under the startup
 * folder and upgraded when they differ. Every exception raised during the check is caught and
 * logged.
 */
using System;
using System.IO;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {
        /// <summary>
        /// Both methods read swtItem, and the check also writes to it, so the field must be
        /// assigned before either method is called.
        /// </summary>
        private sealed class SwtItemWork
        {
            /// <summary>
            /// HistoryPWD on this item's SwtLoginResult is overwritten whenever a candidate
            /// password opens the history file, so later connection strings use the working
            /// password.
            /// </summary>
            public ModSwtPoolSyncItem swtItem;

            internal void InitTemplateSendData()
            {
                DaoServiceCenter.InitTemplateSendData(swtItem);
            }

            /// <summary>
            /// A null swtItem or SwtLoginResult throws here, but the catch at the end logs it, so
            /// callers never see any failure from this method.
            /// </summary>
            internal void CheckHistoryDataBase(object obj)
            {
                try
                {
                    // The path is built from the site id and the current HistoryPWD, and the rest
                    // of the method only runs when that file exists.
                    string historyFile = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
                    if (File.Exists(historyFile))
                    {
                        FileInfo fileInfo = new FileInfo(historyFile);
                        bool matched;
                        // The unit is chosen by thresholds: below 1048576 bytes the size is logged
                        // in KB, below 1073741824 bytes in MB, otherwise in GB. For example,
                        // 3145728 bytes is at least 1048576 and below 1073741824, so it is logged
                        // as 3 MB.
                        if (fileInfo != null && !(fileInfo.Length < 0L))
                        {
                            long fileSize = fileInfo.Length;
                            if (fileSize < 1048576L)
                            {
                                double sizeKb = fileSize / 1024d;
                                ErrorLog.AddLog(string.Format("", swtItem.SiteId, sizeKb));
                            }
                            else if (fileSize < 1073741824L)
                            {
                                double sizeMb = fileSize / 1048576d;
                                ErrorLog.AddLog(string.Format("", swtItem.SiteId, sizeMb));
                            }
                            else
                            {
                                double sizeGb = fileSize / 1073741824d;
                                ErrorLog.AddLog(string.Format("", swtItem.SiteId, sizeGb));
                            }
                        }
                        matched = false;
                        // When MS is empty, none of the password, delete or upgrade steps run.
                        if (BelnoRix.IsNotEmpty(swtItem.SwtLoginResult.MS))
                        {
                            // RemoveEmptyEntries drops blank pieces, so "a||b" gives two
                            // candidates. The first candidate that CheckPWD accepts wins and the
                            // loop stops, so later candidates are never tried.
                            string[] passwords = swtItem.SwtLoginResult.MS.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (passwords.Length != 0)
                            {
                                for (int i = 0; i < passwords.Length; i++)
                                {
                                    if (SqlLiteUtil.CheckPWD(historyFile, passwords[i]))
                                    {
                                        ErrorLog.AddLog("" + swtItem.SiteId + "");
                                        swtItem.SwtLoginResult.HistoryPWD = passwords[i];
                                        ErrorLog.AddLog("" + StringUtil.Base64Encode(swtItem.UserID + "" + swtItem.SiteId));
                                        matched = true;
                                        break;
                                    }
                                }
                            }
                            // This fallback only runs when no candidate matched. It tries a fixed
                            // password, stores it as HistoryPWD and then calls ReSetPWD, and
                            // matched becomes true whether or not the reset succeeds.
                            if (!matched && BelnoRix.IsNotEmpty(""))
                            {
                                if (SqlLiteUtil.CheckPWD(historyFile, ""))
                                {
                                    ErrorLog.AddLog("" + swtItem.SiteId + "");
                                    swtItem.SwtLoginResult.HistoryPWD = "";
                                    if (SqlLiteUtil.ReSetPWD(historyFile, swtItem.SwtLoginResult.HistoryPWD, ""))
                                    {
                                        ErrorLog.AddLog("" + swtItem.SiteId + "");
                                    }
                                    else
                                    {
                                        ErrorLog.AddLog("" + swtItem.SiteId + "");
                                    }
                                    matched = true;
                                }
                            }
                            // When no password opens the file it is deleted.
                            // GetHistoryFileWithCheck is then called again with the unchanged
                            // HistoryPWD, and its return value is discarded.
                            if (!matched)
                            {
                                File.Delete(historyFile);
                                ErrorLog.AddLog("" + swtItem.SiteId + "");
                                SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
                            }
                            else
                            {
                                // The template database lives under the application startup folder
                                // and is opened with a password decrypted using
                                // SystemPara.EncryptKey. Both connection strings are passed to the
                                // upgrader, which compares the two databases.
                                string templateFile = System.Windows.Forms.Application.StartupPath + "";
                                string historyConnStr = SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(historyFile, swtItem.SwtLoginResult.HistoryPWD);
                                string templateConnStr = SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(templateFile, Common.SwtHost.LREncrypt.Decrypt("", SystemPara.EncryptKey));
                                CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, "" + historyFile);
                                CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, "" + templateFile);
                                ChatSQL0020Upgrader.Upgrader upgrader = new ChatSQL0020Upgrader.Upgrader(historyConnStr, templateConnStr);
                                // Item1 true means the databases differ. Item2 is logged only when
                                // there is no difference but the upgrader has already collected
                                // exceptions.
                                Tuple<bool, string> difference = upgrader.IsDataBaseHasDifference();
                                if (difference.Item1)
                                {
                                    ErrorLog.AddLog("" + swtItem.SiteId + "");
                                    // The stopwatch is disposed right after DoUpgrade returns, so
                                    // it times only the upgrade.
                                    using (LrStopwatch stopwatch = new LrStopwatch(EnumStopwatchSourceType.Default, "", 0L))
                                    {
                                        upgrader.DoUpgrade();
                                    }
                                    // Success is judged by an empty sumExcetion list rather than
                                    // by any result from DoUpgrade. After that, every collected
                                    // exception and then every executed SQL statement in sumSQL is
                                    // written to the DBUpgrade dev log channel.
                                    if (upgrader.sumExcetion.Count == 0)
                                    {
                                        ErrorLog.AddLog("" + swtItem.SiteId + "");
                                    }
                                    else
                                    {
                                        ErrorLog.AddLog("" + swtItem.SiteId + "" + upgrader.sbLog.ToString());
                                    }
                                    CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, "" + swtItem.SiteId + "");
                                    foreach (Exception exception in upgrader.sumExcetion)
                                    {
                                        CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, exception.ToString());
                                    }
                                    CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, "" + swtItem.SiteId + "");
                                    foreach (string sql in upgrader.sumSQL)
                                    {
                                        CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, sql);
                                    }
                                }
                                else if (upgrader.sumExcetion.Count > 0)
                                {
                                    ErrorLog.AddLog("" + swtItem.SiteId + "" + difference.Item2);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "");
                }
            }
        }

        private sealed partial class MasterSiteWork
        {
            public string MaterSiteId;
        }
    }
}
