/*
 * Runs two maintenance passes over the application's shared task list, AsApplication.SwtTaskList.
 * SyncGeRenQrCode visits each task item, downloads a file from a decoded URL to a local path built
 * from the item's SiteId and UserID, and stores that path back into the task list on success.
 * UpgradeSqlFrom0020 starts a background task that visits every item whose SiteId differs from
 * MaterSiteId. For each one it logs the history file's size, tests a fixed password against it,
 * and, if the test passes, compares the file with an upgrade database file through Upgrader and
 * migrates it when they differ. Failures are logged per item, so one bad item does not stop the
 * rest.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ChatSQL0020Upgrader;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {
        /// <summary>
        /// The site that UpgradeSqlFrom0020 leaves out of the migration; only this assembly can set
        /// it, and it starts as string.Empty.
        /// </summary>
        public string MaterSiteId { get; internal set; } = string.Empty;

        /// <summary>
        /// 在前台P再次更新各个地方的无码二维码。
        /// </summary>
        public void SyncGeRenQrCode()
        {
            // ValueUI/Out stand nowhere: ValueUI actionValue = Out.CheckActionValue();


            foreach (var swtItem in AsApplication.SwtTaskList.GetList())
            {
                // Each item has its own try, so an exception logs through ErrorLog.AddErrorLog and
                // the loop continues with the next item.
                try
                {
                    // The name segment is taken from 11 characters past the last "/" in UserID, so
                    // a UserID with fewer than 11 characters after its last "/" makes Substring
                    // throw; the catch below logs it and the loop moves on to the next item.
                    // ValueUI/Out stand nowhere: var value = actionValue.RequestData + $"site/{swtItem.SiteId}/QrCode/{swtItem.UserID.Substring(swtItem.UserID.LastIndexOf("/") + 11)}.jpg";
                    string value = null;

                    // The action is built here and invoked synchronously at the end of the try, so
                    // any exception it throws still reaches the catch below.
                    var cmd = new Action(delegate ()
                    {
                        var url = value.ToUrlDecode();


                        // Substring(LastIndexOf("/")) keeps the leading slash: for
                        // ".../QrCode/abc.jpg" the segment passed is "/abc.jpg". A URL with no "/"
                        // gives LastIndexOf -1, and Substring(-1) throws
                        // ArgumentOutOfRangeException.
                        string filepath = SystemPara.GetGeRenQrcodePath(swtItem.SiteId, swtItem.UserID, url.Substring(url.LastIndexOf("/")));


                        // DownLoadFile reports success as a bool and a failure text through
                        // errmsg. The task list is updated only on success, so a failed download
                        // leaves the item's stored value unchanged.
                        var flag = EllaTec.Codes.Common.FileUtil.DownLoadFile(url, filepath, out var errmsg);
                        if (flag)
                        {
                            /// 设置值。
                            AsApplication.SwtTaskList.SetGeRenQrCode(swtItem.SiteId, swtItem.UserID, filepath);
                        }
                        else
                        {
                            ErrorLog.AddLog("下载个人无码文件出错：https:" + errmsg);
                        }
                    });

                    cmd();
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex);
                }

            }

        }



        /// <summary>
        /// 对0.0.2.0版本的SQL客户端门店数据文件做一次升级迁移
        /// </summary>
        public void UpgradeSqlFrom0020()
        {
            // Copies the property into a local that the closure captures, so the background task
            // uses the value MaterSiteId had when this method was called.
            var MaterSiteId = this.MaterSiteId;

            // This action runs on the thread pool through Task.Run and the method returns at once.
            // Both catch blocks inside it log the exceptions that would otherwise be lost in the
            // task.
            var cmd = new Action(delegate ()
            {
                try
                {
                    var operatorList = EllaTec.Codes.Pool.AsApplication.SwtTaskList;

                    // ToList materializes the filtered items before the loop starts; the item
                    // matching MaterSiteId is excluded.
                    var materSiteIdList = operatorList.GetListByWhere(item => item.SiteId != MaterSiteId).ToList();

                    foreach (var swtitem in materSiteIdList)
                    {
                        // A per-site try: an error on one site's file is logged with its own
                        // message, and the loop goes on to the next site.
                        try
                        {
                            //--0.先进行文件大小提示
                            var path = SqlLiteUtil.GetHistoryFileWithCheck(swtitem.SiteId, swtitem.SwtLoginResult.HistoryPWD);

                            // Sites whose history file does not exist are skipped with no log
                            // entry.
                            if (File.Exists(path))
                            {
                                var fileinfo = new System.IO.FileInfo(path);
                                if (fileinfo != null && fileinfo.Length >= 0)
                                {
                                    // Picks a unit from the byte count: 20480 bytes logs 20 KB,
                                    // 5242880 bytes logs 5 MB, and files of 1024^3 bytes or more
                                    // log in GB.
                                    if (fileinfo.Length < 1024 * 1024) //如果小于1M
                                    {
                                        var sizeKB = fileinfo.Length * 1.0 / 1024; //20KB

                                        ErrorLog.AddLog(string.Format("正在处理门店{0}的数据文件，文件大小{1}KB", swtitem.SiteId, sizeKB));
                                    }
                                    else if (fileinfo.Length < 1024 * 1024 * 1024) //如果小于1G
                                    {
                                        var sizeMB = fileinfo.Length * 1.0 / (1024 * 1024); //20MB
                                        ErrorLog.AddLog(string.Format("正在处理门店{0}的数据文件，文件大小{1}MB", swtitem.SiteId, sizeMB));
                                    }
                                    else
                                    {
                                        var sizeGB = fileinfo.Length * 1.0 / (1024 * 1024 * 1024); // 3.789G

                                        ErrorLog.AddLog(string.Format("正在处理门店{0}的数据文件，文件大小{1}GB", swtitem.SiteId, sizeGB));
                                    }
                                }

                                var needExecCheckAndConvert = false;
                                // needExecCheckAndConvert has just been set to false, so only the
                                // password check decides whether this site goes on to the
                                // migration.
                                if (!needExecCheckAndConvert && "1970-01-01".IsNotEmpty())
                                {
                                    if (SqlLiteUtil.CheckPWD(path, "1970-01-01"))
                                    {
                                        ErrorLog.AddLog("门店" + swtitem.SiteId + "的数据文件未加密，正在加密");

                                        // Storing the tested password in HistoryPWD makes the
                                        // connection string built below open the file with it.
                                        swtitem.SwtLoginResult.HistoryPWD = "1970-01-01";
                                        needExecCheckAndConvert = true;
                                    }
                                }

                                if (needExecCheckAndConvert)
                                {
                                    var pwd = swtitem.SwtLoginResult.HistoryPWD;
                                    var connString = SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(path, pwd);

                                    // The upgrade database file is read from the application's
                                    // startup folder.
                                    var upgradeFile = System.Windows.Forms.Application.StartupPath + "\\UPGRADE_DB_FILE";

                                    //使用EncryptKey进行解密
                                    var key = LREncrypt.Decrypt("ENCRYPTED_UPGRADE_PASSWORD", SystemPara.EncryptKey);
                                    // The upgrade file is opened with a key obtained by decrypting
                                    // a literal with SystemPara.EncryptKey.
                                    var upgradeConnString = SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(upgradeFile, key);

                                    CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, "连接数据文件：" + path);
                                    CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, "连接升级数据文件：" + upgradeFile);

                                    // Upgrader takes the site's file as its first connection and
                                    // the upgrade file as its second.
                                    Upgrader up = new Upgrader(connString, upgradeConnString);

                                    // Item1 tells whether the two databases differ, and Item2
                                    // carries the reason used in the no-migration log below.
                                    var ret = up.IsDataBaseHasDifference();
                                    if (ret.Item1)
                                    {
                                        ErrorLog.AddLog("门店" + swtitem.SiteId + "的数据文件正在进行数据迁移");

                                        using (var lrStopwatch = new LrStopwatch(EnumStopwatchSourceType.Default, "门店{0}的数据文件【{1}】正在进行数据迁移测算", 0))
                                        {
                                            //--执行一次升级==【手动模式
                                            up.DoUpgrade();
                                        }


                                        // Success is judged only by the count of collected
                                        // exceptions. When there are any, the accumulated sbLog
                                        // text goes into the error log.
                                        if (0 == up.sumExcetion.Count)
                                        {
                                            ErrorLog.AddLog("门店" + swtitem.SiteId + "的数据文件进行数据迁移完成");
                                        }
                                        else
                                        {
                                            ErrorLog.AddLog("门店" + swtitem.SiteId + "的数据文件进行数据迁移错误：" + up.sbLog.ToString());
                                        }


                                        //--汇总输出
                                        CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, "门店" + swtitem.SiteId + "的数据文件进行数据迁移错误：");

                                        // The dev-log summary lists every collected exception and
                                        // then every SQL statement, whether or not errors
                                        // occurred.
                                        foreach (var item in up.sumExcetion)
                                        {
                                            CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, item.ToString());
                                        }

                                        CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, "门店" + swtitem.SiteId + "的数据文件所要升级的sql：");

                                        foreach (var item in up.sumSQL)
                                        {
                                            CustomLog.AddDevLog(CustomLog.LogChannel.DBUpgrade, item);
                                        }
                                    }
                                    else
                                    {
                                        // With no difference found, an entry is logged only when
                                        // the comparison collected exceptions; otherwise the site
                                        // passes silently.
                                        if (up.sumExcetion.Count > 0)
                                        {
                                            ErrorLog.AddLog("门店" + swtitem.SiteId + "的数据文件未进行数据迁移，原因是" + ret.Item2);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "错误的SQL升级0020版本");
                        }
                    }

                }
                catch (Exception ex)
                {
                    // The outer catch covers failures before the per-site loop, such as reading or
                    // filtering the task list.
                    ErrorLog.AddErrorLog(ex, "错误的SQL升级升级0020版本");
                }
            });

            //加到任务里面去执行，开始升级
            // Out stands nowhere: Out.AddExecCmd(cmd);
            System.Threading.Tasks.Task.Run(cmd);
        }
    }
}
