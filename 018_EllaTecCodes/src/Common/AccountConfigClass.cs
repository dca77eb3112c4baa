/*
 * Keeps per-account settings in an XML file and copies them to and from the properties of
 * AsApplication.SystemSettingInfo by reflection. Load must run first: it reads the file, or
 * creates one holding an empty sysconfig root, and only on success sets IsReady, which every Init
 * and Save method checks before doing anything. Settings sit in child elements named after an
 * EnumAppConfigNodeType value, one per user key from GetUserID stored in the r996p attribute, with
 * one lowercase attribute per setting. All access to the shared document takes one lock object;
 * because Monitor is reentrant on the same thread, the group methods can call the per-item methods
 * while holding it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 帳號設定表
    /// </summary>
    public class AccountConfigClass
    {
        /// <summary>
        /// Set true only by a successful Load; while false, the Init and Save methods return at
        /// once without touching the document.
        /// </summary>
        public static bool IsReady { get; set; }

        /// <summary>
        /// Fixed once in the static constructor, so the site and user IDs read at first use of the
        /// class decide the file for the life of the process.
        /// </summary>
        private static string _configFilePath;

        /// <summary>
        /// Shared in-memory copy of the file; null until Load succeeds, and changed only while the
        /// lock is held.
        /// </summary>
        private static XDocument _configDocument;

        /// <summary>
        /// The single lock for the document and the folder; Load, the Init and Save methods and
        /// ClearOutDateFile all enter it, while SaveFile relies on its caller holding it.
        /// </summary>
        private static readonly object _lockDataFile;

        static AccountConfigClass()
        {
            IsReady = false;
            // For example, with site S and user U the file is LocalDataPath\S\ellaTecU_Config.xml.
            _configFilePath = Path.Combine(SystemPara.LocalDataPath, AsApplication.UserInfo.AccountSiteID, "ellaTec" + AsApplication.UserInfo.AccountUserID + "_Config.xml");
            _lockDataFile = new object();
        }

        /// <summary>
        /// Chooses the key that r996p attributes are matched against: the relation key when IsDB is
        /// true, else the site ID. An empty result makes the Init and Save item methods return
        /// without work.
        /// </summary>
        private static string GetUserID()
        {
            string userid = "";
            bool isdb = AsApplication.UserInfo.IsDB;
            if (isdb)
            {
                userid = AsApplication.UserInfo.AccountRelationKey;
            }
            else
            {
                userid = AsApplication.UserInfo.AccountSiteID;
            }
            return userid;
        }

        public static void Load()
        {
            bool locksentinel = false;
            try
            {
                Monitor.Enter(_lockDataFile, ref locksentinel);
                string filepath = _configFilePath;
                // DirectoryInfo over the file path is used only for its Parent, which is the
                // folder holding the file.
                DirectoryInfo directory = new DirectoryInfo(filepath);
                if (!File.Exists(filepath))
                {
                    if (!Directory.Exists(directory.Parent.FullName))
                    {
                        Directory.CreateDirectory(directory.Parent.FullName);
                    }
                    // A new file gets just the sysconfig root; groups are added later by
                    // SaveSystemSettingInfoItem.
                    _configDocument = new XDocument();
                    _configDocument.Add(new XElement("sysconfig"));
                    // SaveFile rethrows its errors, so a failed first write lands in the catches
                    // below and IsReady is not set.
                    SaveFile(filepath, _configDocument);
                    CustomLog.AddDevLog(CustomLog.LogChannel.AccountConfig, filepath + "檔案不存在,建立檔案成功!");
                }
                else
                {
                    _configDocument = XDocument.Load(filepath);
                    CustomLog.AddDevLog(CustomLog.LogChannel.AccountConfig, filepath + "讀取檔案成功!");
                }

                // Reached only when the file was read or created without error; each catch below
                // logs and leaves IsReady as it was.
                IsReady = true;
            }
            catch (IOException ioe)
            {
                ErrorLog.AddErrorLog(ioe, "檔案讀取失敗");
            }
            catch (UnauthorizedAccessException uae)
            {
                ErrorLog.AddErrorLog(uae, "使用者沒有使用此檔案的權限");
            }
            catch (XmlException xe)
            {
                ErrorLog.AddErrorLog(xe, "檔案結構可能有誤(Xml)");
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "系統繳費記錄檔讀取發生未預期錯誤");
            }
            finally
            {
                if (locksentinel)
                    Monitor.Exit(_lockDataFile);
            }
        }

        /// <summary>
        /// Writes the document with FileMode.Create, which replaces the whole file, and
        /// FileShare.None, so no other handle may share it during the write. Any failure that the
        /// single retry does not get past is logged and rethrown.
        /// </summary>
        private static void SaveFile(string filepath, XDocument document)
        {
            try
            {
                FileStream fs = new FileStream(filepath, FileMode.Create, FileAccess.Write, FileShare.None);
                try
                {
                    document.Save(fs);
                }
                finally
                {
                    if (fs != null)
                        fs.Dispose();
                }
            }
            catch (IOException ex) when (ex.Message.Contains("because it is being used by another process"))
            {
                // File is in use, wait a bit and try again
                Thread.Sleep(100);
                // The filter matches by message text; only on that match is one retry made after
                // 100 ms, and an error from the retry is logged and rethrown to the caller without
                // reaching the outer catches below.
                try
                {
                    FileStream retryStream = new FileStream(filepath, FileMode.Create, FileAccess.Write, FileShare.None);
                    try
                    {
                        document.Save(retryStream);
                    }
                    finally
                    {
                        if (retryStream != null)
                            retryStream.Dispose();
                    }
                }
                catch (IOException ex2)
                {
                    ErrorLog.AddErrorLog(ex2, "Write to file failed after retry");
                    throw;
                }
                catch (UnauthorizedAccessException unauthorizedEx)
                {
                    ErrorLog.AddErrorLog(unauthorizedEx, "No authorization to write file");
                    throw;
                }
                catch (Exception ex2)
                {
                    ErrorLog.AddErrorLog(ex2, "Save to file failed");
                    throw;
                }
            }
            catch (IOException ex)
            {
                // Any other IOException, including one whose message lacks that phrase, is logged
                // and rethrown without a retry.
                ErrorLog.AddErrorLog(ex, "Failed to save to file");
                throw;
            }
            catch (UnauthorizedAccessException unauthorizedEx)
            {
                ErrorLog.AddErrorLog(unauthorizedEx, "Unauthorized to save the file");
                throw;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "Failed to save to file");
                throw;
            }
        }

        /// <summary>
        /// Loads the four groups in turn under one hold of the lock; the nested calls re-enter it
        /// rather than block.
        /// </summary>
        public static void InitSystemSettingInfo()
        {
            bool modelconnstraint = !IsReady;
            if (modelconnstraint)
            {
                return;
            }
            object tmpgroup = _lockDataFile;
            bool locksentinel = false;
            try
            {
                Monitor.Enter(tmpgroup, ref locksentinel);
                InitSystemSettingInfoItem(EnumAppConfigNodeType.SessionFilter);
                InitSystemSettingInfoItem(EnumAppConfigNodeType.SystemParaSetting);
                InitSystemSettingInfoItem(EnumAppConfigNodeType.Others);
                InitSystemSettingInfoItem(EnumAppConfigNodeType.ChatInputSetting);
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "讀取  讀取系統設定記錄失敗");
            }
            finally
            {
                if (locksentinel)
                    Monitor.Exit(tmpgroup);
            }
        }

        /// <summary>
        /// Finds each element of the given group whose r996p equals the user key and copies its
        /// attributes onto matching SystemSettingInfo properties. When the group has no elements at
        /// all, it writes the current property values out through SaveSystemSettingInfoItem
        /// instead; when elements exist only for other keys, nothing is read or written.
        /// </summary>
        public static void InitSystemSettingInfoItem(EnumAppConfigNodeType appconfignodetype)
        {
            bool modelconnstraint = !IsReady;
            if (modelconnstraint)
            {
                return;
            }
            object tmpgroup = _lockDataFile;
            bool locksentinel = false;
            try
            {
                Monitor.Enter(tmpgroup, ref locksentinel);

                string userid = GetUserID();
                if (string.IsNullOrEmpty(userid))
                {
                    return;
                }

                // Elements returns an empty sequence rather than null when none match, so the Any
                // test decides the branch.
                var nodes = _configDocument.Root.Elements(appconfignodetype.ToString());
                if (nodes != null && nodes.Any())
                {
                    foreach (var itemnode in nodes)
                    {
                        if (itemnode.Attribute("r996p").Value != userid)
                        {
                            continue;
                        }

                        PropertyInfo[] props = AsApplication.SystemSettingInfo.GetType().GetProperties();
                        PropertyInfo prop;
                        for (int i = 0; i < props.Length; i++)
                        {
                            prop = props[i];
                            // The group prefix and its double underscore are removed and the rest
                            // lowercased, so SessionFilter__ShowAll becomes showall. Properties of
                            // other groups keep their full lowercased name and are read only if
                            // the element carries an attribute of that name.
                            string nodename = prop.Name.Replace(appconfignodetype.ToString() + "__", "").ToLower();
                            if (nodename == "skippedsetting")
                            {
                                continue;
                            }

                            // The current value's runtime type picks the conversion, so only
                            // string, bool and int properties are assigned; properties of any
                            // other type keep their value.
                            object val = prop.GetValue(AsApplication.SystemSettingInfo, null);
                            XAttribute attr = itemnode.Attribute(nodename);
                            if (attr == null)
                            {
                                continue;
                            }

                            string attrvalue = attr.Value;
                            if (val.GetType() == typeof(string))
                            {
                                prop.SetValue(AsApplication.SystemSettingInfo, attrvalue, null);
                            }
                            else if (val.GetType() == typeof(bool))
                            {
                                prop.SetValue(AsApplication.SystemSettingInfo, BelnoRix.ToBool(attrvalue), null);
                            }
                            else if (val.GetType() == typeof(int))
                            {
                                prop.SetValue(AsApplication.SystemSettingInfo, BelnoRix.ToInt(attrvalue), null);
                            }
                        }
                    }
                }
                else
                {
                    // This thread already holds the lock, so the nested call re-enters it instead
                    // of blocking.
                    SaveSystemSettingInfoItem(appconfignodetype);
                }
            }
            catch (Exception err)
            {
                // An error ends the load of this group after logging; properties set before it
                // keep their new values.
                ErrorLog.AddErrorLog(err, "InitSystemSettingInfoItem Failed");
            }
            finally
            {
                if (locksentinel)
                    Monitor.Exit(tmpgroup);
            }
        }

        /// <summary>
        /// Saves the four groups under one hold of the lock; each item call writes the file on its
        /// own, so one call here can write the file up to four times.
        /// </summary>
        public static void SaveSystemSettingInfo()
        {
            bool modelconnstraint = !IsReady;
            if (modelconnstraint)
            {
                return;
            }
            object tmpgroup = _lockDataFile;
            bool locksentinel = false;
            try
            {
                Monitor.Enter(tmpgroup, ref locksentinel);
                SaveSystemSettingInfoItem(EnumAppConfigNodeType.SessionFilter);
                SaveSystemSettingInfoItem(EnumAppConfigNodeType.Others);
                SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemParaSetting);
                SaveSystemSettingInfoItem(EnumAppConfigNodeType.ChatInputSetting);
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "SaveSystemSettingInfo Failed");
            }
            finally
            {
                if (locksentinel)
                    Monitor.Exit(tmpgroup);
            }
        }

        /// <summary>
        /// Makes sure the group has an element for the user key, then writes each property whose
        /// name contains the group name as an attribute, and saves the file when anything was added
        /// or written.
        /// </summary>
        public static void SaveSystemSettingInfoItem(EnumAppConfigNodeType appconfignodetype)
        {
            bool tmpgroup = !IsReady;
            if (tmpgroup)
            {
                return;
            }
            object tmpgroup2 = _lockDataFile;
            bool locksentinel = false;
            try
            {
                Monitor.Enter(tmpgroup2, ref locksentinel);
                string uid = GetUserID();
                if (string.IsNullOrEmpty(uid))
                {
                    return;
                }

                var nodes = _configDocument.Root.Elements(appconfignodetype.ToString());
                bool modelconnstraint = false;
                // With no element of this group, one is created for the user key so the loop below
                // has a target.
                if (nodes == null || !nodes.Any())
                {
                    var invalidnode = new XElement(appconfignodetype.ToString());
                    invalidnode.SetAttributeValue("r996p", uid);
                    _configDocument.Root.Add(invalidnode);
                    modelconnstraint = true;
                    nodes = _configDocument.Root.Elements(appconfignodetype.ToString());
                    if (nodes == null || nodes.Count() == 0)
                    {
                        return;
                    }
                }

                // Covers a group that exists only for other keys; the new element is added beside
                // theirs.
                if (!nodes.Any(o => o.Attribute("r996p").Value == uid))
                {
                    var validnode = new XElement(appconfignodetype.ToString());
                    validnode.SetAttributeValue("r996p", uid);
                    _configDocument.Root.Add(validnode);
                    modelconnstraint = true;
                }

                // nodes is a deferred query over the root, so this loop also sees an element added
                // just above.
                foreach (var itemnode in nodes)
                {
                    if (itemnode.Attribute("r996p").Value != uid)
                    {
                        continue;
                    }

                    PropertyInfo[] props = AsApplication.SystemSettingInfo.GetType().GetProperties();
                    PropertyInfo prop;
                    string nodename;
                    for (int i = 0; i < props.Length; i++)
                    {
                        prop = props[i];
                        object val = prop.GetValue(AsApplication.SystemSettingInfo, null);
                        // Contains, not StartsWith, selects the group's properties, so a name
                        // holding the group name anywhere is written too.
                        if (prop.Name.Contains(appconfignodetype.ToString()))
                        {
                            nodename = prop.Name.Replace(appconfignodetype.ToString() + "__", "").ToLower();
                            // Values are stored through ToString, so a bool is written as "True"
                            // or "False" and must be readable by BelnoRix.ToBool when loaded.
                            itemnode.SetAttributeValue(nodename, val.ToString());
                            // Set whenever a property matches, even if the attribute already held
                            // the same text, so the file is written on every call with at least
                            // one matching property.
                            modelconnstraint = true;
                        }
                    }
                }

                if (modelconnstraint)
                {
                    // A save error is rethrown by SaveFile and logged by the catch below; the
                    // in-memory changes stay in the document.
                    SaveFile(_configFilePath, _configDocument);
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "SaveSystemSettingInfoItem Failed" + Environment.NewLine + appconfignodetype.ToString());
            }
            finally
            {
                if (locksentinel)
                    Monitor.Exit(tmpgroup2);
            }
        }

        /// <summary>
        /// 清除過期的檔案(清除所有存檔記錄檔)
        /// </summary>
        internal static void ClearOutDateFile()
        {
            // Deletes, in the site folder, every file whose name starts with ellaTec, which takes
            // in the config files of all users under this site, not just the current one. It does
            // not check IsReady.
            object tmpgroup = _lockDataFile;
            bool locksentinel = false;
            try
            {
                Monitor.Enter(tmpgroup, ref locksentinel);
                string basepath = Path.Combine(SystemPara.LocalDataPath, AsApplication.UserInfo.AccountSiteID);
                if (Directory.Exists(basepath))
                {
                    DirectoryInfo directory = new DirectoryInfo(basepath);
                    if (directory != null)
                    {
                        // The ellaTec pattern also matches this account's own _Config.xml. The
                        // in-memory document is kept, and the next save writes the file again.
                        FileInfo[] finfos = directory.GetFiles("ellaTec" + "*");
                        foreach (FileInfo itemfile in finfos)
                        {
                            // StartsWith compares case-sensitively, so only names with this exact
                            // casing are deleted even where the file system matched the pattern
                            // regardless of case.
                            if (itemfile.Name.StartsWith("ellaTec"))
                            {
                                // A failed delete is logged and the loop goes on to the next file.
                                try
                                {
                                    File.Delete(itemfile.FullName);
                                }
                                catch (IOException ioe)
                                {
                                    ErrorLog.AddErrorLog(ioe, "刪除檔案出現IO異常");
                                }
                                catch (UnauthorizedAccessException uae)
                                {
                                    ErrorLog.AddErrorLog(uae, "刪除檔案出現授權異常");
                                }
                                catch (Exception err)
                                {
                                    ErrorLog.AddErrorLog(err, "自動化支付未知錯誤: ");
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Errors from listing the folder are not caught here; they reach the caller after
                // the lock is released.
                if (locksentinel)
                    Monitor.Exit(tmpgroup);
            }
        }
    }
}
