/*
 * Keeps the application's settings XML document in memory and mirrors it to one file. Load reads
 * or creates the file and copies its values into AsApplication.SystemSettingInfo, and the Save
 * methods copy property values back as attributes and rewrite the whole file through SaveDocument.
 * Settings sit under the root in elements named after EnumAppConfigNodeType values, and per-user
 * elements are told apart by their COL_UID attribute, whose value comes from GetRelationKey.
 * Properties map to attributes by reflection: the node-type name plus underscore is removed from
 * the property name and the rest lowercased. All state is static, each public method takes one
 * shared lock, and Load must run first because the other members work on the document it loads and
 * the path it records.
 */
namespace EllaTec.Codes.Common
{
    #region
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Xml.Linq;
    using EllaTec.Codes.Model.Enum;
    using EllaTec.Codes.Pool;
    #endregion

    /// <summary>
    /// 程序运行设置xml文档处理类
    /// </summary>
    public class AppConfigClass
    {
        /// <summary>
        /// Full path of AppConfig.xml under SystemPara.LocalDataPath, set once in the static
        /// constructor; it is Load's default path and the file DeleteAppConfigFile removes.
        /// </summary>
        private static string localDataPath;
        /// <summary>
        /// The in-memory settings document, null until Load succeeds; every read or write of
        /// settings goes through it, not through the file.
        /// </summary>
        private static XDocument app_xml;
        /// <summary>
        /// Holds the file path Load last used, not XML text; every save writes the document back to
        /// this path.
        /// </summary>
        private static string xmlContent;
        /// <summary>
        /// Shared lock for all access to app_xml; C# locks are re-entrant, so nested calls on one
        /// thread (Load calling InitGlobalPara, SaveSystemSettingInfo calling
        /// SaveSystemSettingInfoItem) do not deadlock.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// 获取当前用户配置节点使用的关联key
        /// </summary>
        /// <returns></returns>
        private static string GetRelationKey()
        {
            // Picks the COL_UID value that identifies the current user's elements: the relation
            // key when IsDB is true, otherwise the site ID. UpdateRelationKeyValue re-keys stored
            // site IDs to the relation key so both paths reach the same elements.
            string strPrivateKey;
            if (AsApplication.UserInfo.IsDB)
            {
#pragma warning disable S1121 // Assignments should not be made from within sub-expressions
                strPrivateKey = AsApplication.UserInfo.AccountRelationKey;
#pragma warning restore S1121 // Assignments should not be made from within sub-expressions
            }
            else
            {
                strPrivateKey = AsApplication.UserInfo.AccountSiteID;
            }

            return strPrivateKey;
        }

        /// <summary>
        /// 获取指定配置节中指定用户的元素，不存在时新建一个
        /// </summary>
        /// <param name="nodeType">配置节类型</param>
        /// <param name="userId">用户ID</param>
        /// <param name="dirty">是否新建了元素</param>
        /// <returns>用户元素</returns>
        private static XElement GetOrCreateUserElement(EnumAppConfigNodeType nodeType, string userId, ref bool dirty)
        {
            // Returns the element of nodeType whose COL_UID equals userId, adding one to the root
            // if absent and setting dirty so the caller knows to save; it never saves itself. Only
            // the branch where no element of that type exists at all writes a log line, and only
            // for SystemParaSetting.
            var elements = app_xml.Root.Elements(nodeType.ToString());
            if (elements == null || elements.Count() == 0)
            {
                XElement newElement = new(nodeType.ToString());
                newElement.SetAttributeValue(BaseProperty.COL_UID, userId);
                app_xml.Root.Add(newElement);
                dirty = true;
                WriteNodeLog(string.Format("配置节 {0} 中新建用户元素", nodeType), nodeType);
                return newElement;
            }

            // Only the first match is used, so later duplicates with the same user ID are ignored;
            // an element without COL_UID makes the Value access throw.
            XElement target = elements.FirstOrDefault(n => n.Attribute(BaseProperty.COL_UID).Value == userId);
            if (target == null)
            {
                target = new(nodeType.ToString());
                target.SetAttributeValue(BaseProperty.COL_UID, userId);
                app_xml.Root.Add(target);
                dirty = true;
            }

            return target;
        }

        /// <summary>
        /// 删除配置文件,删除程序运行设置xml文件，恢复默认设置
        /// </summary>
        public static void DeleteAppConfigFile()
        {
            // Removes only the file at localDataPath; app_xml and xmlContent stay as they are, so
            // a later save call rewrites the file from the in-memory document unless Load runs
            // again first.
            lock (syncRoot)
            {
                try
                {
                    WriteLog("开始初始化数据库为默认配置");
                    // A missing file is not an error for File.Delete; a missing folder surfaces as
                    // an IOException subtype and is caught below.
                    File.Delete(localDataPath);
                }
                catch (IOException ex)
                {
                    ErrorLog.AddErrorLog(ex, "删除配置文件时发生IOException");
                }
                catch (UnauthorizedAccessException ex)
                {
                    ErrorLog.AddErrorLog(ex, "删除配置文件时发生UnauthorizedAccessException");
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "删除配置文件时发生异常");
                }
            }
        }

        /// <summary>
        /// 根据路径加载程序运行设置xml文件，如xml文件不存在，则创建一个，并保存至指定路径
        /// </summary>
        /// <param name="filePath">程序运行设置文件的绝对路径</param>
        public static void Load(string filePath = "")
        {
            // Loads or creates the settings file, makes it the current document and save target,
            // then applies its SystemParaSetting values; every failure is logged, never thrown.
            lock (syncRoot)
            {
                try
                {
                    // A null or empty argument falls back to localDataPath, so Load() with no
                    // argument uses AppConfig.xml in the local data folder.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        filePath = localDataPath;
                    }

                    // The DirectoryInfo built on the file path serves only to get Parent, the
                    // containing folder, which is created if missing so the first save can open
                    // the file.
                    DirectoryInfo di = new(filePath);
                    if (!File.Exists(filePath))
                    {
                        if (!Directory.Exists(di.Parent.FullName))
                        {
                            Directory.CreateDirectory(di.Parent.FullName);
                        }

                        // A new file starts as a bare app_config root with no sections;
                        // InitGlobalPara below then seeds a SystemParaSetting element from the
                        // current values.
                        app_xml = new();
                        app_xml.Add(new XElement("app_config"));
                        SaveDocument(filePath, app_xml);
                        WriteLog("程序运行设置xml文件创建成功");
                    }
                    else
                    {
                        // Malformed content makes XDocument.Load throw XmlException, caught below;
                        // app_xml and xmlContent then keep their previous values, which may be
                        // null.
                        app_xml = XDocument.Load(filePath);
                        WriteLog("系统相关信息加载成功");
                    }

                    // Set only after the document exists, so later saves go to the file just
                    // loaded or created.
                    xmlContent = filePath;
                    // Applies file values to the global settings at once; the call re-enters the
                    // lock already held.
                    InitGlobalPara();
                }
                catch (IOException ex)
                {
                    ErrorLog.AddErrorLog(ex, "加载配置文件时发生IOException");
                }
                catch (UnauthorizedAccessException ex)
                {
                    ErrorLog.AddErrorLog(ex, "加载配置文件时发生UnauthorizedAccessException");
                }
                catch (System.Xml.XmlException ex)
                {
                    ErrorLog.AddErrorLog(ex, "加载配置文件时发生XmlException");
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "加载配置文件时发生异常");
                }
            }
        }

        /// <summary>
        /// 初始化全局参数，将文件中的值赋给全局参数
        /// </summary>
        public static void InitGlobalPara()
        {
            // Reads every SystemParaSetting element whatever its COL_UID and assigns matching
            // attributes to AsApplication.SystemSettingInfo; when there is none, SaveGlobalPara
            // writes the current values instead so the file gets a default element.
            lock (syncRoot)
            {
                try
                {
                    string nodeName = EnumAppConfigNodeType.SystemParaSetting.ToString();
                    var elements = app_xml.Root.Elements(nodeName);
                    if (elements == null || !elements.Any())
                    {
                        SaveGlobalPara();
                        return;
                    }

                    foreach (XElement xElement in elements)
                    {
                        // Each settings property is matched to an attribute by name, e.g. a
                        // property SystemParaSetting_AutoStart maps to attribute autostart;
                        // Replace removes every occurrence of the prefix, and properties with no
                        // matching attribute keep their current values.
                        Type type = AsApplication.SystemSettingInfo.GetType();
                        System.Reflection.PropertyInfo[] properties = type.GetProperties();
                        for (int i = 0; i < properties.Length; i++)
                        {
                            System.Reflection.PropertyInfo property = properties[i];
                            object value = property.GetValue(AsApplication.SystemSettingInfo, null);
                            XAttribute xa = xElement.Attribute(property.Name.Replace(nodeName + "_", "").ToLower());
                            if (xa == null)
                            {
                                continue;
                            }

                            string v = xa.Value;
                            // The conversion is chosen from the runtime type of the property's
                            // current value, not from the attribute text; only string, bool and
                            // int properties are set, through ToBool and ToInt, and other types
                            // are left alone.
                            if (value.GetType() == typeof(string))
                            {
                                property.SetValue(AsApplication.SystemSettingInfo, v, null);
                            }
                            else if (value.GetType() == typeof(bool))
                            {
                                property.SetValue(AsApplication.SystemSettingInfo, v.ToBool(), null);
                            }
                            else if (value.GetType() == typeof(int))
                            {
                                property.SetValue(AsApplication.SystemSettingInfo, v.ToInt(), null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "从配置文件初始化全局参数时发生异常");
                }
            }
        }

        /// <summary>
        /// 保存全局参数至文件
        /// </summary>
        public static void SaveGlobalPara()
        {
            // Writes each settings property whose name contains SystemParaSetting as an attribute
            // on every SystemParaSetting element, then saves the file once if anything was
            // written.
            lock (syncRoot)
            {
                try
                {
                    string nodeName = EnumAppConfigNodeType.SystemParaSetting.ToString();
                    var elements = app_xml.Root.Elements(nodeName);
                    bool dirty = false;
                    // The element added here carries no COL_UID; Elements returns a deferred
                    // query, so the loop below also visits this new element.
                    if (elements == null || !elements.Any())
                    {
                        XElement newElement = new(nodeName);
                        app_xml.Root.Add(newElement);
                        dirty = true;
                    }
                    foreach (XElement xElement in elements)
                    {
                        Type type = AsApplication.SystemSettingInfo.GetType();
                        System.Reflection.PropertyInfo[] properties = type.GetProperties();
                        for (int i = 0; i < properties.Length; i++)
                        {
                            System.Reflection.PropertyInfo property = properties[i];
                            object key = property.GetValue(AsApplication.SystemSettingInfo, null);
                            // Selection uses Contains, not a prefix test, and values are stored
                            // with ToString, so a bool true is written as True.
                            if (property.Name.Contains(nodeName))
                            {
                                string keyStr = property.Name.Replace(nodeName + "_", "").ToLower();
                                xElement.SetAttributeValue(keyStr, key.ToString());
                                dirty = true;
                            }
                        }
                    }
                    // dirty is set whenever an element was added or at least one matching property
                    // exists, so the file is rewritten on such calls even if no value changed.
                    if (dirty)
                    {
                        SaveDocument(xmlContent, app_xml);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "保存系统参数时发生异常");
                }
            }
        }

        /// <summary>
        /// 初始化系统设置为文件中的值
        /// </summary>
        public static void InitSystemSettingInfo()
        {
            // Loads four sections for the current user in this order; each section missing from
            // the file is seeded from current values, so a first run can rewrite the file once per
            // section.
            lock (syncRoot)
            {
                try
                {
                    InitSystemSettingInfoItem(EnumAppConfigNodeType.SessionFilter);
                    InitSystemSettingInfoItem(EnumAppConfigNodeType.SystemParaSetting);
                    InitSystemSettingInfoItem(EnumAppConfigNodeType.Others);
                    InitSystemSettingInfoItem(EnumAppConfigNodeType.ChatInputSetting);
                    WriteLog("初始化序列识别规则为上次选择");
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "初始化系统配置时发生异常");
                }
            }
        }

        /// <summary>
        /// 初始化系统设置中某一个类型的项为文件中的值
        /// </summary>
        /// <param name="appconfignodetype">父节点项</param>
        public static void InitSystemSettingInfoItem(EnumAppConfigNodeType appconfignodetype)
        {
            // Applies one section's attributes for the current user to SystemSettingInfo, or seeds
            // that section from current values when the file has none.
            lock (syncRoot)
            {
                try
                {
                    // With no user key there is nothing to match, so the method returns without
                    // touching settings, the file or the log.
                    string uid = GetRelationKey();
                    if (string.IsNullOrEmpty(uid))
                    {
                        return;
                    }

                    // Only elements whose COL_UID equals the key are read; the attribute-name
                    // mapping and type rules are the same as in InitGlobalPara, with this
                    // node-type name as the removed prefix.
                    var elements = app_xml.Root.Elements(appconfignodetype.ToString());
                    if (elements != null && elements.Any())
                    {
                        foreach (XElement xElement in elements)
                        {
                            if (xElement.Attribute(BaseProperty.COL_UID).Value != uid)
                            {
                                continue;
                            }

                            Type type = AsApplication.SystemSettingInfo.GetType();
                            System.Reflection.PropertyInfo[] properties = type.GetProperties();
                            for (int i = 0; i < properties.Length; i++)
                            {
                                System.Reflection.PropertyInfo property = properties[i];
                                object value = property.GetValue(AsApplication.SystemSettingInfo, null);

                                XAttribute xa = xElement.Attribute(property.Name.Replace(appconfignodetype + "_", "").ToLower());
                                if (xa == null)
                                {
                                    continue;
                                }

                                // 只处理最基本的类型
                                string v = xa.Value;
                                if (value.GetType() == typeof(string))
                                {
                                    property.SetValue(AsApplication.SystemSettingInfo, v, null);
                                }
                                else if (value.GetType() == typeof(bool))
                                {
                                    property.SetValue(AsApplication.SystemSettingInfo, v.ToBool(), null);
                                }
                                else if (value.GetType() == typeof(int))
                                {
                                    property.SetValue(AsApplication.SystemSettingInfo, v.ToInt(), null);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Seeding happens only when no element of this type exists for any user;
                        // if other users' elements exist but none for this key, nothing is loaded
                        // or written.
                        SaveSystemSettingInfoItem(appconfignodetype);
                        WriteNodeLog(string.Format("初始化系统配置，当前childnode {0} elements.Count() == 0", appconfignodetype), appconfignodetype);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "初始化系统配置时发生异常");
                }
            }
        }

        /// <summary>
        /// 判断指定ID用户是否第一次登录
        /// </summary>
        public static bool IsFirstLogin()
        {
            lock (syncRoot)
            {
                // Starts as true, so an empty key, a file without SessionFilter elements, or any
                // caught exception all report a first login.
                bool isFirstLogin = true;
                try
                {
                    string uid = GetRelationKey();
                    if (uid.IsEmpty())
                    {
                        return isFirstLogin;
                    }

                    var elements = app_xml.Root.Elements(EnumAppConfigNodeType.SessionFilter.ToString());
                    if (elements != null && elements.Any())
                    {
                        foreach (XElement xElement in elements)
                        {
                            // A SessionFilter element with this key marks an earlier session;
                            // SaveSystemSettingInfoItem creates it when the user's settings are
                            // saved.
                            if (xElement.Attribute(BaseProperty.COL_UID).Value == uid)
                            {
                                isFirstLogin = false;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "初始化系统配置时发生异常");
                }

                return isFirstLogin;
            }
        }

        /// <summary>
        /// 将系统配置的当前设置保存至文件
        /// </summary>
        public static void SaveSystemSettingInfo()
        {
            lock (syncRoot)
            {
                try
                {
                    // Saves four sections for the current user, each rewriting the file when
                    // dirty; each section call also forwards that section to AccountConfigClass.
                    SaveSystemSettingInfoItem(EnumAppConfigNodeType.SessionFilter);
                    SaveSystemSettingInfoItem(EnumAppConfigNodeType.Others);
                    SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemParaSetting);
                    SaveSystemSettingInfoItem(EnumAppConfigNodeType.ChatInputSetting);
                    WriteLog("保存序列识别规则为最近选择");
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "保存系统配置所有节点为当前设置时发生异常");
                }
            }

            // The account-level save runs after the lock is released, and any exception from it is
            // discarded without logging.
            try
            {
                AccountConfigClass.SaveSystemSettingInfo();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 保存系统配置中某一项的当前设置至文件
        /// </summary>
        /// <param name="appconfignodetype">父节点项</param>
        public static void SaveSystemSettingInfoItem(EnumAppConfigNodeType appconfignodetype)
        {
            // Copies one section's properties for the current user into the file: makes sure the
            // user's element exists, writes matching properties as attributes, saves once if
            // anything was written, then forwards the section to AccountConfigClass.
            lock (syncRoot)
            {
                try
                {
                    string uid = GetRelationKey();
                    if (string.IsNullOrEmpty(uid))
                    {
                        return;
                    }

                    var elements = app_xml.Root.Elements(appconfignodetype.ToString());
                    bool dirty = false;
                    // When the section has no element at all, one keyed to this user is added and
                    // marked dirty before the query is run again.
                    if (elements == null || !elements.Any())
                    {
                        XElement newElement = new(appconfignodetype.ToString());
                        newElement.SetAttributeValue(BaseProperty.COL_UID, uid);
                        app_xml.Root.Add(newElement);
                        dirty = true;
                        WriteNodeLog(string.Format("新用户 {0} 创建配置节中的元素 {0}", appconfignodetype), appconfignodetype);
                        elements = app_xml.Root.Elements(appconfignodetype.ToString());
                        if (elements == null || elements.Count() == 0)
                        {
                            WriteNodeLog(string.Format("配置节 {0} 中不存在任何用户元素", appconfignodetype), appconfignodetype);
                            return;
                        }
                    }

                    // Covers a section that exists for other users but not this one; Elements is
                    // deferred, so the loop below visits the new element.
                    if (!elements.Any(n => n.Attribute(BaseProperty.COL_UID).Value == uid))
                    {
                        XElement newElement = new(appconfignodetype.ToString());
                        newElement.SetAttributeValue(BaseProperty.COL_UID, uid);
                        app_xml.Root.Add(newElement);
                        dirty = true;
                    }

                    foreach (XElement xElement in elements)
                    {
                        if (xElement.Attribute(BaseProperty.COL_UID).Value != uid)
                        {
                            continue;
                        }

                        Type type = AsApplication.SystemSettingInfo.GetType();
                        System.Reflection.PropertyInfo[] properties = type.GetProperties();

                        for (int i = 0; i < properties.Length; i++)
                        {
                            System.Reflection.PropertyInfo property = properties[i];
                            object key = property.GetValue(AsApplication.SystemSettingInfo, null);

                            // Only properties whose name contains the node-type name are written,
                            // e.g. for ChatInputSetting a property ChatInputSetting_FontSize
                            // becomes attribute fontsize, with its value stored via ToString.
                            if (property.Name.Contains(appconfignodetype.ToString()))
                            {
                                string keyStr = property.Name.Replace(appconfignodetype + "_", "").ToLower();
                                xElement.SetAttributeValue(keyStr, key.ToString());
                                dirty = true;
                            }

                            // These two property names are logged with their current values, and
                            // WriteNodeLog drops the line unless the section is SystemParaSetting.
                            if (property.Name == DataPropertyChatInput.COL_LAST_INPUT_MSG ||
                                property.Name == BaseProperty.COL_UID)
                            {
                                WriteNodeLog(string.Format("无法找到属性名 {0}，新建一个，值为{1}", property.Name, key), appconfignodetype);
                            }
                        }
                    }

                    if (dirty)
                    {
                        SaveDocument(xmlContent, app_xml);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "保存系统配置所有节点为当前设置时发生异常" + Environment.NewLine + appconfignodetype);
                }
            }

            // Runs outside the lock with exceptions discarded; it follows a completed or caught
            // local save, but the early returns above skip it.
            try
            {
                AccountConfigClass.SaveSystemSettingInfoItem(appconfignodetype);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 判断节点是否包含指定名称的属性
        /// </summary>
        /// <param name="element">xml节点</param>
        /// <param name="attributeName">属性名</param>
        /// <returns></returns>
        private static bool HasAttribute(object element, object attributeName)
        {
            try
            {
                // Compares local names only, so a namespaced attribute matches by its local part;
                // a non-XElement argument throws on the cast, which is logged and yields false.
                if (((XElement)element).HasAttributes)
                {
                    foreach (var item in ((XElement)element).Attributes())
                    {
                        if (item.Name.LocalName.Equals((string)attributeName))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "r 方法xml判断异常");
            }

            return false;
        }

        /// <summary>
        /// 获取某个类型中指定属性的值
        /// </summary>
        /// <param name="strUserId">用户ID</param>
        /// <param name="propertyName">属性名</param>
        /// <param name="elName">父节点名</param>
        /// <returns>属性值</returns>
        public static string GetStringItemPropertyValue(string strUserId, string propertyName, EnumAppConfigNodeType elName = EnumAppConfigNodeType.Site)
        {
            // Returns an attribute's text from the first element of the section (Site by default)
            // whose COL_UID equals strUserId, or an empty string when the element, the attribute
            // or the arguments are missing.
            lock (syncRoot)
            {
                try
                {
                    // The argument checks throw inside the try, so the catch logs them and the
                    // caller just gets an empty string.
                    if (string.IsNullOrEmpty(strUserId))
                    {
                        throw new ArgumentNullException("strUserId", "参数strUserId不能为空");
                    }

                    if (string.IsNullOrEmpty(propertyName))
                    {
                        throw new ArgumentNullException("propertyName", "参数propertyName不能为空");
                    }

                    XElement target = (from el in app_xml.Root.Elements(elName.ToString())
                                       where el.Attribute(BaseProperty.COL_UID).Value.Equals(strUserId)
                                       select el).FirstOrDefault();
                    if (target == null)
                    {
                        return string.Empty;
                    }

                    // A missing attribute gives an empty string, not null, so callers cannot tell
                    // an absent value from an empty one.
                    if (!HasAttribute(target, propertyName))
                    {
                        return string.Empty;
                    }

                    return target.Attribute(propertyName).Value;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "获取配置项属性值时发生异常: " + strUserId + ", " + propertyName);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 获取指定IMUserId的指定属性的值
        /// </summary>
        /// <param name="strUserId">用户ID</param>
        /// <param name="propertyName">属性名</param>
        /// <param name="elName">父节点名</param>
        /// <returns>布尔型属性值</returns>
        public static bool GetBooleanItemPropertyValue(string strUserId, string propertyName, EnumAppConfigNodeType elName = EnumAppConfigNodeType.Site)
        {
            lock (syncRoot)
            {
                bool bFlag = false;
                try
                {
                    // Same argument checks as the string getter; on failure they are logged and
                    // the result stays false.
                    bool b = string.IsNullOrEmpty(strUserId);
                    if (b)
                    {
                        throw new ArgumentNullException("strUserId", "参数strUserId不能为空");
                    }

                    if (string.IsNullOrEmpty(propertyName))
                    {
                        throw new ArgumentNullException("propertyName", "参数propertyName不能为空");
                    }

                    // An empty or missing value yields false; otherwise the text is converted with
                    // ToBool.
                    string s = GetStringItemPropertyValue(strUserId, propertyName, elName);
                    b = s.IsNotEmpty();
                    if (b)
                    {
                        bFlag = s.ToBool();
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "获取配置项属性值时发生异常: ");
                }

                return bFlag;
            }
        }

        /// <summary>
        /// 群体切换时，将节点属性key由站点ID更新为关联key，并保存至程序运行设置xml文件
        /// </summary>
        public static void UpdateRelationKeyValue()
        {
            // Re-keys stored elements after a group switch and saves the file if any changed.
            lock (syncRoot)
            {
                try
                {
                    // Scans every direct child of the root, whatever its section, e.g. with site
                    // ID S and relation key R every element keyed S becomes keyed R, so lookups
                    // through GetRelationKey, which returns R when IsDB is true, still find them.
                    var elements = app_xml.Root.Elements();
                    if (elements == null || !elements.Any())
                    {
                        return;
                    }

                    bool everChanged = false;
                    foreach (XElement xElement in elements)
                    {
                        string val = xElement.Attribute(BaseProperty.COL_UID).Value;
                        if (val != AsApplication.UserInfo.AccountSiteID) continue;

                        xElement.SetAttributeValue(BaseProperty.COL_UID, AsApplication.UserInfo.AccountRelationKey);
                        everChanged = true;
                    }

                    // The file is written only if at least one element was re-keyed.
                    if (everChanged)
                    {
                        SaveDocument(xmlContent, app_xml);
                        WriteLog("UpdateRelationKeyValue done.");
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "群体切换时更新配置文件中群体ID时发生异常");
                }
            }
        }

        #region 静态辅助方法
        /// <summary>
        /// 写入运行日志
        /// </summary>
        /// <param name="message">日志内容</param>
        private static void WriteLog(string message)
        {
            try
            {
                // Every message is prefixed with the same fixed text before going to
                // ErrorLog.AddLog; a failure while logging is recorded as an error instead of
                // being thrown.
                ErrorLog.AddLog("开始删除程序运行设置xml文件" + message);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "删除配置文件时发生异常");
            }
        }

        /// <summary>
        /// 仅当配置节为系统参数时写入运行日志
        /// </summary>
        /// <param name="message">日志内容</param>
        /// <param name="nodeType">配置节类型</param>
        private static void WriteNodeLog(string message, EnumAppConfigNodeType nodeType)
        {
            try
            {
                // Only SystemParaSetting messages are logged; messages for other sections are
                // dropped.
                bool b = nodeType == EnumAppConfigNodeType.SystemParaSetting;
                if (!b)
                {
                    return;
                }

                WriteLog(message);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "保存指定配置节的系统配置到xml时发生异常(线程方法)");
            }
        }

        /// <summary>
        /// 保存系统配置文档到指定路径
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="document">系统配置文档对象</param>
        private static void SaveDocument(string path, XDocument document)
        {
            // FileMode.Create creates or truncates the file, and FileShare.None keeps other
            // openers out while the document is written.
            try
            {
                using FileStream f = new(path,
                    FileMode.Create,
                    FileAccess.Write,
                    FileShare.None);
                document.Save(f);
            }
            catch (IOException ex) when (ex.Message.Contains("sharing violation"))
            {
                // Reached only when the IOException message contains the literal text sharing
                // violation: waits 100 ms and tries exactly once more, while any other IOException
                // goes to the general handler below.
                Thread.Sleep(100); // 等待 100 毫秒后重试保存文件
                try
                {
                    using FileStream f = new(path,
                        FileMode.Create,
                        FileAccess.Write,
                        FileShare.None);
                    document.Save(f);
                }
                catch (IOException err)
                {
                    ErrorLog.AddErrorLog(err, "重试保存系统配置xml文件到指定目录时发生IOException");
                    // Retry failures are logged and rethrown, so the calling method's own catch
                    // logs them again and skips its remaining steps.
                    throw;
                }
                catch (UnauthorizedAccessException err)
                {
                    ErrorLog.AddErrorLog(err, "重试保存系统配置xml文件到指定目录时发生UnauthorizedAccessException");
                    throw;
                }
                catch (Exception err)
                {
                    ErrorLog.AddErrorLog(err, "重试保存系统配置xml文件到指定目录时发生异常");
                    throw;
                }
            }
            catch (IOException ex)
            {
                ErrorLog.AddErrorLog(ex, "保存系统配置xml文件到指定目录时发生IOException");
                throw;
            }
            catch (UnauthorizedAccessException ex)
            {
                ErrorLog.AddErrorLog(ex, "保存系统配置xml文件到指定目录时发生UnauthorizedAccessException");
                throw;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "保存系统配置xml文件到指定目录时发生异常");
                throw;
            }
        }
        #endregion

        static AppConfigClass()
        {
            // The static constructor runs before the class is first used, so localDataPath is set
            // by the time Load() is called without a path.
            localDataPath = System.IO.Path.Combine(EllaTec.Codes.Pool.SystemPara.LocalDataPath, "AppConfig.xml");
        }
    }
}
