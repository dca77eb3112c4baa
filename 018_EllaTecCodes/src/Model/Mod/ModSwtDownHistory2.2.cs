/*
 * Manages a lock folder whose files name the process holding it, and runs history deletion on a
 * background worker. TryClearSemaphoreFiles resolves a base folder, reads the first file found for
 * a process id and a process name, and empties the folder unless that process is still running. A
 * false result therefore means a live process other than the caller owns the lock.
 * HistoryWorker_DoWork runs on the worker thread, reports a starting status, calls DeleteHistory
 * with the worker and event args, then logs e.Result to debug output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtDownHistory2
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryClearSemaphoreFiles(string fileName, string folderName)
        {
            try
            {
                // The base path falls back to the Downloads subfolder of the Personal folder when
                // the setting converts to null or an empty string.
                if (string.IsNullOrEmpty(Convert.ToString(AsApplication.SystemSettingInfo)))
                {
                    this.HisFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Downloads";
                }
                else
                {
                    this.HisFilePath = Convert.ToString(AsApplication.SystemSettingInfo);
                }
                if (!Directory.Exists(this.HisFilePath))
                {
                    Directory.CreateDirectory(this.HisFilePath);
                }
                // HisFilePath is rebuilt step by step and keeps the final lookup path after the
                // call, where other members can read it.
                this.HisFilePath = this.HisFilePath + @"\" + folderName;
                if (!Directory.Exists(this.HisFilePath))
                {
                    Directory.CreateDirectory(this.HisFilePath);
                }
                this.HisFilePath = this.HisFilePath + @"\*";
                if (!Directory.Exists(this.HisFilePath))
                {
                    Directory.CreateDirectory(this.HisFilePath);
                }
                string[] filenames = Directory.GetFiles(this.HisFilePath);
                if (filenames.Length == 0)
                {
                    return true;
                }
                string file = filenames[0];
                // Only the first listed file is checked, compared case-insensitively. If it
                // carries the caller's own file name, the lock is the caller's, so every file is
                // deleted without checking processes.
                if (string.Compare(this.HisFilePath + @"\" + fileName, file, true) == 0)
                {
                    foreach (string name in filenames)
                    {
                        File.Delete(name);
                    }
                    return true;
                }
                string processname = Convert.ToString("");
                string pidmsg = Convert.ToString("");
                StreamReader swreader = File.OpenText(file);
                try
                {
                    // Line one holds the process id and line two the process name. A missing line
                    // leaves its value empty, which skips the process check and lets the files be
                    // deleted.
                    string semlogthispid = swreader.ReadLine();
                    if (semlogthispid != null)
                    {
                        pidmsg = semlogthispid;
                    }
                    semlogthispid = swreader.ReadLine();
                    if (semlogthispid != null)
                    {
                        processname = semlogthispid;
                    }
                }
                finally
                {
                    if (swreader != null)
                    {
                        swreader.Dispose();
                    }
                }
                bool flag = false;
                if (!string.IsNullOrEmpty(pidmsg) && !string.IsNullOrEmpty(processname))
                {
                    var processesByName = Process.GetProcesses();
                    for (int i = 0; i < processesByName.Length; i++)
                    {
                        // Both must match case-sensitively. For example, a file holding "1234" and
                        // "notepad" blocks clearing only while process 1234 named notepad is
                        // running.
                        if (StringType.StrCmp(processesByName[i].Id.ToString(), pidmsg, false) == 0 && StringType.StrCmp(processesByName[i].ProcessName, processname, false) == 0)
                        {
                            flag = true;
                            break;
                        }
                    }
                }
                if (flag)
                {
                    return false;
                }
                foreach (string name in filenames)
                {
                    // The existence check skips files already removed since the folder was listed.
                    if (File.Exists(name))
                    {
                        File.Delete(name);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HistoryWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker backgroundWorker = sender as System.ComponentModel.BackgroundWorker;
            // Progress 0 carries the status text shown before deletion starts.
            backgroundWorker.ReportProgress(0, "Delete history...");
            DeleteHistory(backgroundWorker, e);
            Debug.WriteLine("Delete history result: " + Convert.ToString(e.Result));
        }
    }
}
