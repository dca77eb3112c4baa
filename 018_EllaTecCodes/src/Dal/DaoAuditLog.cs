/*
 * Resolves the audit log database path under the local data folder, creating the folder when
 * absent and calling CreateTable when the file does not exist yet. For an existing file, it resets
 * the file attributes to Normal before returning the path. Any exception is logged and turned into
 * an empty string.
 */
using System;
using System.IO;
using System.Threading;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Dal
{
    public class DaoAuditLog
    {
        private static ReaderWriterLock READER_WRITER_SAVE_LOG = new ReaderWriterLock();

        public static string GetFile()
        {
            try
            {
                var dbPath = SystemPara.LocalDataPath;
                if (!Directory.Exists(dbPath))
                {
                    System.IO.Directory.CreateDirectory(dbPath);
                }

                // Plain concatenation adds no separator, so LocalDataPath must already end with
                // one.
                var SQLITE_FILENAME_AUDIT_LOG = SystemPara.LocalDataPath + "core_zoos.db";

                // isDBFile is true when the file is missing, so only a new file goes through
                // CreateTable.
                bool isDBFile = !File.Exists(SQLITE_FILENAME_AUDIT_LOG); if (isDBFile)
                {
                    DaoAuditLog.CreateTable(SQLITE_FILENAME_AUDIT_LOG);
                }
                else
                {
                    FileAttributes fa = File.GetAttributes(SQLITE_FILENAME_AUDIT_LOG);
                    // Any combination other than exactly Normal, such as ReadOnly or Archive,
                    // counts here, and setting Normal clears all of them.
                    bool isOldAttribute = fa != FileAttributes.Normal;
                    if (isOldAttribute == true)
                    {
                        File.SetAttributes(SQLITE_FILENAME_AUDIT_LOG, FileAttributes.Normal);
                    }

                    return SQLITE_FILENAME_AUDIT_LOG;
                }

                return SQLITE_FILENAME_AUDIT_LOG;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoAuditLog-GetFile");
                // Callers get an empty string rather than an exception and must check for it
                // before opening the path.
                return "";
            }
        }


        public static bool CreateTable(string dbPath)
        {
            bool result = true;
            return result;
        }

        public static void ConsoleSaveLog(string caller, string arguments)
        {          

        }
    }
}
