/*
 * Static wrappers each take loosely typed object arguments, cast them to concrete types and
 * forward to a single call. They cover knowledge-base syncing and list building, reading
 * knowledge-base items and JSON properties, ReaderWriterLock acquire and release, SQLite helper
 * calls and command setup, file paths and copying, and the service password reset. A caller must
 * pass the exact runtime types; a mismatch throws InvalidCastException before anything runs. Lock
 * wrappers must be paired: release on the thread that acquired.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.DBHelper;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 机器人相关
    /// </summary>
    public partial class DaoRobot
    {
        #region 知识库

        #region 同步

        /// <summary>
        /// Each argument is cast before SavaData runs, so a wrong type fails without saving
        /// anything; a null passes the cast and reaches SavaData unchanged.
        /// </summary>
        internal static bool InvokeSavaData(object obja, object objc, object obje, object objg)
        {
            return DaoRobot.SavaData(
                (string)obja,
                (string)objc,
                (JArray)obje, (string)objg);
        }

        #endregion

        #region 获取知识库

        /// <summary>
        /// Writes a static flag on SystemPara, so the value is shared with every thread and caller
        /// in the process.
        /// </summary>
        internal static void SetSyncKnowledgeBaseIng(bool value)
        {
            SystemPara.SyncRobotKnowledgeBase_ING = value;
        }

        /// <summary>
        /// Like the in-progress flag, this timestamp is static and process-wide; it is overwritten,
        /// not compared.
        /// </summary>
        internal static void SetSyncKnowledgeBaseLastTime(DateTime value)
        {
            SystemPara.SyncRobotKnowledgeBase_LastTime = value;
        }

        /// <summary>
        /// Looks up the pool sync list by two string keys and returns whatever Get yields, boxed as
        /// object.
        /// </summary>
        internal static object GetPoolSyncItem(object obja, object objc, object obje)
        {
            return ((ModSwtPoolSyncList)obja).Get((string)objc, (string)obje);
        }

        internal static object InvokeGetZhiShiKu(object obja)
        {
            return DaoRobot.GetZhiShiKu((string)obja);
        }

        /// <summary>
        /// The returned DataRowCollection derives from InternalDataCollectionBase, which is why
        /// GetCollectionCount can accept it directly.
        /// </summary>
        internal static object GetTableRows(object obja)
        {
            return ((DataTable)obja).Rows;
        }

        internal static int GetCollectionCount(object obja)
        {
            return ((InternalDataCollectionBase)obja).Count;
        }

        internal static void AddTableToList(object obja, object objc)
        {
            ((ModRobotZhiShiKuList)obja).AddList((DataTable)objc);
        }

        /// <summary>
        /// Delegates the conversion entirely to BelnoRix.ToLong; its handling of null or
        /// non-numeric input is not decided here.
        /// </summary>
        internal static long ToLongValue(object obja)
        {
            return BelnoRix.ToLong(obja);
        }

        internal static void ClearDictionary(object obja)
        {
            ((Dictionary<string, string>)obja).Clear();
        }

        internal static object GetPropertyName(object obja)
        {
            return ((JProperty)obja).Name;
        }

        internal static object GetPropertyValue(object obja)
        {
            return ((JProperty)obja).Value;
        }

        /// <summary>
        /// Together with DisposeObject this lets a caller walk an enumerator step by step, as
        /// foreach would, disposing it afterwards if it implements IDisposable.
        /// </summary>
        internal static bool MoveNextItem(object obja)
        {
            return ((System.Collections.IEnumerator)obja).MoveNext();
        }

        internal static void DisposeObject(object obja)
        {
            ((IDisposable)obja).Dispose();
        }

        internal static int GetItemListCount(object obja)
        {
            return ((List<ModRobotZhiShiKuItem>)obja).Count;
        }

        internal static int GetItemIsOpen(object obja)
        {
            return ((ModRobotZhiShiKuItem)obja).IsOpen;
        }

        internal static object GetItemKeyword(object obja)
        {
            return ((ModRobotZhiShiKuItem)obja).Keyword;
        }

        internal static int GetItemMatchType(object obja)
        {
            return ((ModRobotZhiShiKuItem)obja).MatchType;
        }

        /// <summary>
        /// string.Equals here is ordinal and case-sensitive; a null obja throws
        /// NullReferenceException, while a null objc just returns false.
        /// </summary>
        internal static bool StringEquals(object obja, object objc)
        {
            return ((string)obja).Equals((string)objc);
        }

        /// <summary>
        /// Contains is ordinal; a null objc throws ArgumentNullException, and an empty objc always
        /// returns true.
        /// </summary>
        internal static bool StringContains(object obja, object objc)
        {
            return ((string)obja).Contains((string)objc);
        }

        internal static object GetItemTitle(object obja)
        {
            return ((ModRobotZhiShiKuItem)obja).Title;
        }

        internal static object GetItemContent(object obja)
        {
            return ((ModRobotZhiShiKuItem)obja).Content;
        }

        internal static object GetItemJson(object obja)
        {
            return ((ModRobotZhiShiKuItem)obja).GetJson();
        }

        /// <summary>
        /// The timeout is in milliseconds, with -1 meaning wait forever; if it expires,
        /// ReaderWriterLock throws ApplicationException and the lock is not held.
        /// </summary>
        internal static void AcquireWriterLock(object obja, int objc)
        {
            ((ReaderWriterLock)obja).AcquireWriterLock(objc);
        }

        internal static object SqliteGetCommand(object obja, CommandType cmdType, object objc)
        {
            return SqliteHelper.GetCommand((string)obja, cmdType, (SQLiteParameter[])objc);
        }

        /// <summary>
        /// Takes an array, so a List of commands is converted first with CommandListToArray.
        /// </summary>
        internal static bool SqliteExecuteTrans(object obja, object objc)
        {
            return SqliteHelper.ExecuteTrans((string)obja, (SQLiteCommand[])objc);
        }

        internal static void AddJsonToList(object obja, object objc, object obje)
        {
            ((ModRobotZhiShiKuList)obja).AddList((string)objc, (JArray)obje);
        }

        /// <summary>
        /// Must run on the thread holding the writer lock, otherwise ReaderWriterLock throws
        /// ApplicationException.
        /// </summary>
        internal static void ReleaseWriterLock(object obja)
        {
            ((ReaderWriterLock)obja).ReleaseWriterLock();
        }

        /// <summary>
        /// Same millisecond timeout rule as the writer lock; pair with ReleaseReaderLock on the
        /// same thread.
        /// </summary>
        internal static void AcquireReaderLock(object obja, int objc)
        {
            ((ReaderWriterLock)obja).AcquireReaderLock(objc);
        }

        internal static object SqliteGetDataTable(object obja, object objc, CommandType cmdType, object obje)
        {
            return SqliteHelper.GetDataTable((string)obja, (string)objc, cmdType, (SQLiteParameter[])obje);
        }

        internal static void ReleaseReaderLock(object obja)
        {
            ((ReaderWriterLock)obja).ReleaseReaderLock();
        }

        internal static object SqliteExecuteScalar(object obja, object objc, CommandType cmdType, object obje)
        {
            return SqliteHelper.ExecuteScalar((string)obja, (string)objc, cmdType, (SQLiteParameter[])obje);
        }

        internal static object GetLocalDataPath()
        {
            return SystemPara.LocalDataPath;
        }

        /// <summary>
        /// Removes obje characters starting at index objc; for example "C:\data\" (length 8) with 7
        /// and 1 gives "C:\data". Start plus count beyond the length throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static object RemoveString(object obja, int objc, int obje)
        {
            return ((String)obja).Remove((int)objc, (int)obje);
        }

        internal static bool FileExists(object obja)
        {
            return File.Exists((string)obja);
        }

        internal static object GetStartupPath()
        {
            // Directory of the running executable, as reported by Windows Forms.
            return System.Windows.Forms.Application.StartupPath;
        }

        internal static void CopyFile(object obja, object objc, bool obje)
        {
            // When obje is false and the destination exists, File.Copy throws IOException instead
            // of overwriting.
            File.Copy((string)obja, (string)objc, (bool)obje);
        }

        #endregion

        #endregion

        #region 修改服务密码

        /// <summary>
        /// 修改服务密码
        /// </summary>
        internal static bool ResetServicePassword(object obja, object objc, object obje)
        {
            // Forwards the three strings in order to ReSetPWD and returns its result unchanged.
            return SqlLiteUtil.ReSetPWD((string)obja, (string)objc, (string)obje);
        }
        #endregion

        internal static object GetCommandParameters(object obja)
        {
            return ((SQLiteCommand)obja).Parameters;
        }

        /// <summary>
        /// Appends all parameters at once; commands prepared this way can then be gathered for
        /// SqliteExecuteTrans.
        /// </summary>
        internal static void AddParameterRange(object obja, object objc)
        {
            ((System.Data.SQLite.SQLiteParameterCollection)obja).AddRange((SQLiteParameter[])objc);
        }

        internal static object CommandListToArray(object obja)
        {
            return ((List<SQLiteCommand>)obja).ToArray();
        }

        internal static int SqliteExecuteNonQuery(object obja, object objc, CommandType cmdType, object obje)
        {
            return SqliteHelper.ExecuteNonQuery((string)obja, (string)objc, cmdType, (SQLiteParameter[])obje);
        }

        /// <summary>
        /// Casting to the DbCommand base means any ADO.NET command, not only SQLiteCommand, is
        /// accepted.
        /// </summary>
        internal static void SetCommandText(object obja, object objc)
        {
            ((System.Data.Common.DbCommand)obja).CommandText = (string)objc;
        }

        internal static void InitializeRuntime()
        {
            QoCqgXCa54BvGANvuai.WcUDqECQubBHMLEqbUb.yn0ZXrWzArOxm();
        }

        /// <summary>
        /// Uses the JToken indexer: a JObject takes a string key and a JArray an int index, and
        /// other token types throw InvalidOperationException.
        /// </summary>
        internal static void SetTokenValue(object obja, object objc, object obje)
        {
            ((Newtonsoft.Json.Linq.JToken)obja)[objc] = (Newtonsoft.Json.Linq.JToken)obje;
        }
    }
}
