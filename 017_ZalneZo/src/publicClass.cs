using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using System.Reflection;
using Microsoft.Win32;
using Chromium;
using System.IO;
using System.Xml;
using ZalneZo.Model;
using ZalneZo.Common;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;
using System.Web;
using Newtonsoft.Json;
using Net.HtmlUI;
using System.Globalization;
using System.Security.Cryptography;
using System.Data.SQLite;

namespace ZalneZo
{
    /// <summary>
    /// 全局公共类
    /// </summary>
    public partial class PublicClass
    {
        static PublicClass()
        {
#if DEBUG
            EncryptKey = "smartclient201710";
#endif
        }


        /// <summary>
        /// ID
        /// </summary>
        public static string currentSiteId;

        public static string appTitle="";

        public static string EncryptKey;

        /// <summary>
        /// CDN模式
        /// </summary>
        public static bool CDNMode
        {
            get
            {
                if (cdnhttp)
                {
                    return true;
                }
                return false;
            }
        }

        public static bool cdnhttp = false;


        public static string GetRobotDataPath(string webSiteId, string dbFileFullName) 
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format(@"\{0}\{1}", ((PublicData)PublicData.Instance).LRDataName, @"RobotData"), webSiteId, dbFileFullName);
        }


        /// <summary>
        /// 返回域名，防止相对地址。
        /// </summary>
        /// <param name="_url"></param>
        /// <returns></returns>
        public static string Getdomain(string _url)
        {
            try
            {
                var str = _url.ToLower().Trim();
                if (str.StartsWith("http"))
                {
                    var urlIndex = _url.IndexOf("://");
                    if (urlIndex == -1)
                        return "";
                    string urlString = null;

                    var path = _url.IndexOf("/", urlIndex + 3);
                    if (path != -1)
                        urlString = _url.Substring(0, path);
                    else
                        urlString = _url;//直接输入域名，没有路径
                    urlString = urlString.Replace("http://", "").Replace("https://", "");
                    return urlString;
                }
                else
                {
                    return str;
                }
            }
            catch (Exception e)
            {               
                return "";
            }
        }



        #region 泛型数据转换
        /// <summary>
        /// DataTable转换成List
        /// </summary>
        /// <typeparam name="T">对象实体</typeparam>
        /// <param name="table">DataTable</param>
        /// <returns>返回List集合</returns>
        public static IList<T> ConvertTo<T>(DataTable table)
        {
            if (table == null)
                return null;

            List<DataRow> rows = new List<DataRow>();

            foreach (DataRow row in table.Rows)
            {
                rows.Add(row);
            }

            return ConvertTo<T>(rows);
        }

        /// <summary>
        /// DataTable转换成List
        /// </summary>
        /// <typeparam name="T">对象实体</typeparam>
        /// <param name="rows">DataRow数组</param>
        /// <returns>返回List集合</returns>
        private static IList<T> ConvertTo<T>(IList<DataRow> rows)
        {
            IList<T> list = null;

            if (rows != null)
            {
                list = new List<T>();

                foreach (DataRow row in rows)
                {
                    T item = CreateItem<T>(row);
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// DataTable转换成List
        /// </summary>
        /// <typeparam name="T">对象实体</typeparam>
        /// <param name="row">DataRow数组</param>
        /// <returns>返回List集合</returns>
        private static T CreateItem<T>(object row)
        {
            T item = default(T);
            if (row != null)
            {
                item = Activator.CreateInstance<T>();

                foreach (DataColumn column in ((DataRow)row).Table.Columns)
                {
                    PropertyInfo prop = item.GetType().GetProperty(column.ColumnName);
                    try
                    {
                        object value = ((DataRow)row)[column.ColumnName];
                        prop.SetValue(item, value, null);
                    }
                    catch
                    { } 
                }
            }
            return item;
        }
        #endregion




        /// <summary>
        /// 检查数据库文件.
        /// </summary>
        /// <param name="websiteid"></param>
        /// <param name="fileName"></param>
        /// <param name="sql"></param>
        public static bool CheckDbFile(string websiteid,string fileName, string sql)
        {
            string olddatafile = "";
            try
            {
                string lrDataPath = PublicClass.GetRobotDataPath(websiteid, @"LRData");
                lrDataPath = Path.Combine(lrDataPath, fileName);
                if (!File.Exists(lrDataPath))
                {
                    olddatafile = Path.Combine(PublicClass.GetRobotDataPath(websiteid, "LRData"), "");
                    if (!Directory.Exists(olddatafile))
                    {
                       Directory.CreateDirectory(olddatafile);
                    }
                    CreateDbFile(lrDataPath);
                    NewTable(lrDataPath, sql);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 新建本地数据表.
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="sql"></param>
        public static void NewTable(string dbPath, string sql)
        {
            try
            {
                SQLiteConnection conn = new SQLiteConnection(@"data source=" + dbPath);
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = conn;
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (Exception err)
            {
                MyDebug.debug(err);
                throw;
            }
        }

        /// <summary>
        /// 创建数据库文件
        /// </summary>
        /// <param name="dbPath"></param>
        /// <returns></returns>
        public static bool CreateDbFile(string dbPath)
        {
            try
            {
                LockHistoryClass.LockFlagEnter();
                SQLiteConnection.CreateFile(dbPath);
                return true;
            }
            catch (System.Exception ex)
            {
                throw new Exception("创建DB文件" + dbPath + "错误," + ex.Message);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// 格式转化string
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToObjectString(object obj)
        {
            if (obj == null)
                return "";
            return obj.ToString();
        }
        #region 日期格式转换
        /// <summary>
        /// 日期常用的格式
        /// </summary>
        public const string DateTimeFormat_long = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// 完整到月
        /// </summary>
        public const string DateTimeFormat_bymonth = "MM-dd HH:mm:ss";
        public const string DateTimeFormat_date = "yyyy-MM-dd";
        public const string DateTimeFormat_time = "HH:mm:ss";
        #endregion


        #region 发送消息给客户端
        /// <summary>
        /// 发送消息给橙子窗口提示用户
        /// </summary>
        /// <param name="strAction">action的字符串表达式，在Action表中定义的ActionCode</param>
        /// <param name="content">请安要求的格式传入json字符串，潇洒key值统一</param>
        public static void NotificationEllaTec(string strAction, string content)
        {
            try
            {
                JObject jobject = new JObject();

                JObject jcontent = new JObject();
                jcontent.Add("action", JToken.FromObject(Process.GetCurrentProcess().MainWindowHandle.ToInt32()));         //发送方窗口进程句柄
                jcontent.Add("type", JToken.FromObject(Transaltion.Masteruser));                    //消息角色
                jcontent.Add("content", JToken.FromObject(((PublicData)PublicData.Instance).InitData.Siteid));             //店铺号
                jcontent.Add("contentid", JToken.FromObject(((PublicData)PublicData.Instance).InitData.Userid));           //编辑

                jobject.Add("action", JToken.FromObject(strAction));            //Action表中的Code或ID

                //判断content是不是json，如果是，转成JObject,不是用JToken转
                JObject jctest;
                try
                {
                    jctest = JObject.Parse(content);
                }
                catch (Exception)
                { jctest = null; }

                if (jctest == null)
                    jobject.Add("content", JToken.FromObject(content));				//消息内容
                else
                    jobject.Add("content", jctest);

                jobject.Add("contentinit", JsonConvert.SerializeObject(jcontent));

                ProcessMessage message = new ProcessMessage();
                message.msgtext = JsonConvert.SerializeObject(jobject, Newtonsoft.Json.Formatting.None);//JSON格式
                message.msgtype = "LRPage";		//发送类型，为LRPage
                message.sendid = Process.GetCurrentProcess().Id.ToString();		//发送id硬核盒子IE窗口进程
                SendProcessMessage.Send(message);
            }
            catch (Exception error)
            {
                MyDebug.debug(Transaltion.SendMessageFail + error);
            }
        }
        #endregion



        /// <summary>
        /// 时间格式化
        /// 配合motiondevUI跨平台使用时
        /// 日期格式不能用中文
        /// </summary>
        /// <param name="t"></param>
        public static string DateTime_ToString(DateTime t, string kind)
        {
            string str = DateTime.MinValue.ToString();
            if (kind == "text")
            {
                str = t.ToString("G",DateTimeFormatInfo.InvariantInfo);
            }
            else if (kind == "date")
            {
                str = validity.date(t);
            }
            else if (kind == "time")
            {
                str = validity.time(t);//2016.8.12 15:14:25
            }

            else if (kind == "timestamp")
            {
                str = TimeHelper.ConvertIso8601String(t);
            }
            else if (kind == "hour")
            {
                str = t.ToString("HH");//16
            }
            else if (kind == "minute")
            {
                str = t.ToString("mm:ss");//25
            }
            else if (kind == "second")
            {
                str = t.ToString("ss");//13
            }
            else if (kind == "weekday")
            {
                str = validity.weekday(t);
            }
            else if (kind == "d")
            {
                str = validity.d(t);
            }
            else if (kind == "dd")
            {
                str = validity.dd(t);
            }
            else if (kind == "M")
            {
                str = validity.M(t);
            }
            else if (kind == "MM")
            {
                str = validity.MM(t);
            }
            else if (kind == "yy")
            {
                str = validity.yy(t);
            }
            else if (kind == "yyyy")
            {
                str = validity.yyyy(t);
            }
            else if (kind == "h")
            {
                str = validity.h(t);
            }
            else if (kind == "hh")
            {
                str = validity.hh(t);
            }
            else
            {
                str = t.ToString(CultureInfo.CurrentCulture);
            }
            return str;
        }

        /// <summary>
        /// 转换成Datetime类型
        /// </summary>
        /// <param name="_o"></param>
        public static DateTime Check_DateTime(object _o)
        {
            try
            {
                DateTime d = DateTime.MinValue;
                if (_o == null || string.IsNullOrEmpty(_o.ToString()))//遇到null时间通配值
                {
                    return DateTime.MinValue;
                }
                if (typeof(DateTime) != _o.GetType())
                {
                    d = DateTime.Parse(_o.ToString(), CultureInfo.CurrentCulture.DateTimeFormat, DateTimeStyles.None);
                    return d;
                }
                else
                {
                    d = Convert.ToDateTime(_o);
                    if (d != DateTime.MinValue)
                    {
                        return (DateTime)_o;
                    }
                    else
                    {
                        return DateTime.MinValue;
                    }
                }

            }
            catch (Exception err)
            {
                Debug.WriteLine(err.ToString() + @"类型=" + _o.GetType().ToString() + @",值=" + _o.ToString());
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 转换为数字类型,如果失败,返回0
        /// </summary>
        /// <param name="_o"></param>
        public static Int32 Check_Int(object _o)
        {
            string str;
            Int32 i;
            if ((_o == null) || string.IsNullOrEmpty(_o.ToString()))
            {
                return 0;
            }
            if (typeof(Int32) == _o.GetType())
            {
                return (Int32)_o;
            }
            else
            {
                str = _o.ToString();
                var bo = Int32.TryParse(str, out i);
                if (bo == false)
                {
                    return 0;
                }
                else
                {
                    return i;
                }
            }
        }

        /// <summary>
        /// 转化系统可以识别的语言类型
        /// </summary>
        /// <param name="lng"></param>
        /// <returns></returns>
        public static string CheckLngKey(string lng)
        {
            string strReturn = null;
            string tempLng;
            if (lng != null)
            {
                tempLng = lng.ToLower();
            }
            else
            {
                return "zh";
            }
            switch (tempLng)
            {
                case "zh-hans":
                case "zh-cn":
                case "zh-sg":
                case "zh-chs":
                case "zh":
                    strReturn = "zh";
                    break;
                case "zh-hant":
                case "zh-tw":
                case "zh-mo":
                case "zh-hk":
                case "zh-cht":
                    strReturn = "zh-Hant";
                    break;
                default:
                    break;
            }
            if (strReturn != null)
            {
                return strReturn;
            }
            else
            {
                return "zh";
            }

        }

        /// <summary>
        /// 依次尝试用已安装的浏览器打开网址
        /// </summary>
        /// <param name="sUrl"></param>
        /// <returns></returns>
        public static bool OpenBrowser(string sUrl)
        {
            bool result = false;
            try
            {
                string userPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).Replace("Documents", "");
                try
                {
                    if (File.Exists(userPath + @"AppData\Local\Google\Chrome\Application\chrome.exe"))
                    {
                        Process.Start("chrome.exe", sUrl);
                        result = true;
                        return result;
                    }
                }
                catch
                {
                }
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe", false))
                    {
                        if (key != null)
                        {
                            string valueName = string.Empty;
                            if (key.GetValueKind(valueName) == RegistryValueKind.String)
                            {
                                Process.Start("chrome", sUrl);
                                result = true;
                                return result;
                            }
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (File.Exists(userPath + @"AppData\Roaming\360se6\Application\360se.exe"))
                    {
                        Process.Start("360se.exe", sUrl);
                        result = true;
                        return result;
                    }
                }
                catch
                {
                }
                try
                {
                    if (File.Exists(userPath + @"AppData\Local\Microsoft\Edge\Application\msedge.exe"))
                    {
                        Process.Start("msedge.exe", sUrl);
                        result = true;
                        return result;
                    }
                }
                catch
                {
                }
                try
                {
                    if (File.Exists(userPath + @"AppData\Local\360Chrome\Chrome\Application\360chrome.exe"))
                    {
                        Process.Start(userPath + @"AppData\Local\360Chrome\Chrome\Application\360chrome.exe", sUrl);
                        result = true;
                        return result;
                    }
                }
                catch
                {
                }
                try
                {
                    if (File.Exists(userPath + @"AppData\Roaming\SogouExplorer\SogouExplorer.exe"))
                    {
                        Process.Start(userPath + @"AppData\Roaming\SogouExplorer\SogouExplorer.exe", sUrl);
                        result = true;
                        return result;
                    }
                }
                catch
                {
                }
                try
                {
                    if (File.Exists(userPath + @"AppData\Local\Tencent\QQBrowser\QQBrowser.exe"))
                    {
                        Process.Start(userPath + @"AppData\Local\Tencent\QQBrowser\QQBrowser.exe", sUrl);
                        result = true;
                        return result;
                    }
                }
                catch
                {
                }
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mozilla\Mozilla Firefox", false))
                    {
                        if (key != null)
                        {
                            if (File.Exists(@"C:\Program Files\Mozilla Firefox\firefox.exe"))
                            {
                                Process.Start(@"C:\Program Files\Mozilla Firefox\firefox.exe", sUrl);
                                result = true;
                                return result;
                            }
                            if (File.Exists(@"C:\Program Files (x86)\Mozilla Firefox\firefox.exe"))
                            {
                                Process.Start(@"C:\Program Files (x86)\Mozilla Firefox\firefox.exe", sUrl);
                                result = true;
                                return result;
                            }
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (sUrl.Contains("https://"))
                    {
                        sUrl = sUrl.Replace("https://", "http://");
                        Process.Start("iexplore.exe", sUrl);
                    }
                    else
                    {
                        OpenNewIEUrl(sUrl);
                    }
                }
                catch
                {
                    Clipboard.SetDataObject(sUrl);
                }
                result = false;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 用IE或默认浏览器打开网址，失败时复制到剪贴板
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool OpenNewIEUrl(string url)
        {
            bool result = false;
            if (url.IndexOf("localhost") != -1)
            {
                try
                {
                    Process.Start("iexplore.exe", url);
                    result = true;
                }
                catch
                {
                    try
                    {
                        Process.Start(url);
                        result = true;
                    }
                    catch
                    {
                        Clipboard.SetDataObject(url);
                    }
                }
            }
            else
            {
                try
                {
                    Process.Start(url);
                    result = true;
                }
                catch
                {
                    try
                    {
                        Process.Start("iexplore.exe", url);
                        result = true;
                    }
                    catch
                    {
                        Clipboard.SetDataObject(url);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// ACTION访客类型通知窗口操作
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static String GetVisitorTypeColorByIndex(string index)
        {

            string strReturn = "#4F5459";
            string tempIndex = index;
            switch (tempIndex)
            {
                case "Outbound":
                    strReturn = "#C565FF";
                    break;
                case "VisitorInvite":
                    strReturn = "#e020ff";
                    break;
                case @"OutBound":
                    strReturn = "#C565FF";
                    break;
                case @"VisitorBrowse":
                    strReturn = "#333";
                    break;
                case @"Reminder":
                    strReturn = "#FF0000";
                    break;
                case @"Bounce":
                    strReturn = "#666666";
                    break;
                case @"SelfInvite":
                    strReturn = "#72B9FF";
                    break;
                case @"PostChat":
                    strReturn = "#FA5FD0";
                    break;
                case @"Voice":
                    strReturn = "#EA6200";
                    break;
                case @"QueueChat":
                    strReturn = "#B7E8BE";
                    break;
                case @"DirectChat":
                    strReturn = "#31B704";
                    break;
                case @"PreChat":
                    strReturn = "#f84343";
                    break;
                case @"InChat":
                    strReturn = "#1343f8";
                    break;
                case @"Host":
                    strReturn = "#B2B2B2";
                    break;
                case @"Robot":
                    strReturn = "#888888";
                    break;
                case @"ActiveInvite":
                    strReturn = "#3CEAAD";
                    break;
                case @"OuterInvite":
                    strReturn = "#B5782F";
                    break;
                case @"Invitation":
                    strReturn = "#B5782F";
                    break;
                case @"PageViewed":
                    strReturn = "#FC8791";
                    break;
                case @"Pending":
                    strReturn = "#D5D5D5";
                    break;
                case @"Offline":
                    strReturn = "#CCCCCC";
                    break;
                case @"ManualQueue":
                    strReturn = "#B5782F";
                    break;
                case @"AutoQueue":
                    strReturn = "#66C233";
                    break;
                case @"NewWindow":
                    strReturn = "#ff00aa";
                    break;
                case @"Question":
                    strReturn = "#568CFF";
                    break;
                case @"AgentChat":
                    strReturn = "#A06AD1";
                    break;
                case @"StaffMessage":
                    strReturn = "#C3CFEC";
                    break;
                case @"Distribute":
                    strReturn = "#E08F2A";
                    break;
                case @"InnerInvited":
                    strReturn = "#B5782F";
                    break;
                case @"VisitorsViewing":
                    strReturn = "#9EB1CF";
                    break;
                case @"CountryChanged":
                    strReturn = "#0e47f4";
                    break;
                case @"Inviting":
                    strReturn = "#B5782F";
                    break;
                case @"RobotInviting":
                    strReturn = "#CBDEA5";
                    break;
                case @"CityChanged":
                    strReturn = "#81bfff";
                    break;
                case @"KeyChanged":
                    strReturn = "#FFA0A0";
                    break;
                case @"Transfered":
                    strReturn = "#E08F2A";
                    break;
            }
            return strReturn;
        }
        #region 宽松转换
        /// <summary>
        /// 转换成long类型
        /// </summary>
        /// <param name="_o"></param>
        public static long Check_Long(object _o)
        {
            try
            {
                if (_o == null || string.IsNullOrEmpty(_o.ToString()))
                {
                    return 0;
                }
                if (typeof(long) != _o.GetType())
                {
                    return long.Parse(_o.ToString());
                }
                else
                {
                    if (((long)_o) != 0)
                    {
                        return (long)_o;
                    }
                    else
                    {
                        return 0;
                    }
                }

            }
            catch (Exception err)
            {
                Debug.WriteLine(err.ToString() + @" 类型=" + _o.GetType().ToString() + @",值=" + _o.ToString());
                return 0;
            }
        }
        #endregion


        /// <summary>
        /// 查看EncryptKey的源码。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="mykey"></param>
        /// <param name="lrpointkey"></param>
        /// <returns></returns>
        public static string DeString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.CurrentSystemKey)
        {
            byte[] key;
            byte[] xml;
            key = Encoding.UTF8.GetBytes(mykey);
            xml = Encoding.UTF8.GetBytes(GetKey(lrpointkey));
            string strResult = Encoding.UTF8.GetString(DESCodex.Decrypt(key, xml, Base64Codex.Decode(str)));
            return strResult;
        }
        /// <summary>
        /// 查看EncryptKey的源码。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="mykey"></param>
        /// <param name="lrpointkey"></param>
        /// <returns></returns>
        public static string EnString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.CurrentSystemKey)
        {
            byte[] key;
            byte[] value;
            byte[] xml;
            key = Encoding.UTF8.GetBytes(mykey);
            value = Encoding.UTF8.GetBytes(str);
            xml = Encoding.UTF8.GetBytes(GetKey(lrpointkey));
            string strResult = Base64Codex.Encode(DESCodex.Encrypt(key, xml, value));
            return strResult;
        }
        /// <summary>
        /// 用方法计算
        /// </summary>
        /// <param name="pointkey">采用SWT的EncryptKey</param> 
        /// <returns></returns>
        static string GetKey(EnumLrPointKey pointkey)
        {
            string returnStr = "";
            EnumLrPointKey temppointKey = pointkey;
            switch (temppointKey)
            {
                case EnumLrPointKey.ArchivesServer:
                    returnStr = "k(@a^(&#)17";
                    break;
                case EnumLrPointKey.CurrentSystemKey:
                    returnStr = "a1231B3455YDHrfgf";
                    break;
                case EnumLrPointKey.OldSwtKey:
                    returnStr = "(4890w=,%$)`d&";
                    break;
                case EnumLrPointKey.KyjKey:
                    returnStr = "a1231B3455YDHrfgf";
                    break;
                default:
                    returnStr = "a1231B3455YDHrfgf";
                    break;
            }
            return returnStr;
        }

        /// <summary>
        /// 获得数据服务器数组(CDN)
        /// </summary>
        /// <returns></returns>
        public static String CdnQurey()
        {
            string returnStr;
            if (CDNMode == true)
            {
                returnStr = Transaltion.CdnQurey + ("/" + ((PublicData)PublicData.Instance).sn + "/json.ashx");
            }
            else
            {
                returnStr = "https://api.cloudcc.net/json.ashx";
            }
            return returnStr;
        }

        /// <summary>
        /// 获得程序员自定义硬核盒子8位siteid
        /// </summary>
        public static string GetShortSiteid
        {
            get {
                return ((PublicData)PublicData.Instance).InitData.Siteid.Substring(3, 8);
            }
        }

        /// <summary>
        /// 给分析报表创建硬核盒子版的数据表字段
        /// </summary>
        public static void InitDefaultReport()
        {
            try
            {

                var versionklj = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                if (versionklj == "2.2.4.6913")
                {
                    ZalneZo.Properties.Settings.Default.DynamicCols = null;
                    ZalneZo.Properties.Settings.Default.Save();
                }

                StringCollection tempCollection = new StringCollection();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Application.StartupPath + "//" + "statn.xml");
                XmlNodeList xn = xmlDoc.SelectNodes("/data/item");

                if (ZalneZo.Properties.Settings.Default.DynamicCols == null)
                {
                    foreach (XmlElement xx in xn)
                    {
                        tempCollection.Add(xx.OuterXml);
                    }
                    ZalneZo.Properties.Settings.Default.DynamicCols = tempCollection;
                    ZalneZo.Properties.Settings.Default.Save();
                }
                else
                {
                    for (int i = 0; i < ZalneZo.Properties.Settings.Default.DynamicCols.Count; i++)
                    {
                        ZalneZo.Model.ReportXMLModel dynamictemp = ZalneZo.Common.XmlSerializeHelper.DESerializer<ZalneZo.Model.ReportXMLModel>(ZalneZo.Properties.Settings.Default.DynamicCols[i]);//读配置文件的时候需要用到

                        for (int j = 0; j < xn.Count; j++)
                        {
                            ZalneZo.Model.ReportXMLModel newtemp = ZalneZo.Common.XmlSerializeHelper.DESerializer<ZalneZo.Model.ReportXMLModel>(xn[j].OuterXml);//取得硬核盒子的
                            if (dynamictemp.id == newtemp.id)
                            {
                                for (int k = 0; k < newtemp.ColumnList.Count; k++)//新增加的字段补全
                                {
                                    bool flag = false;

                                    for (int h = 0; h < dynamictemp.ColumnList.Count; h++)///新增加的字段补全
                                    {
                                        if (dynamictemp.ColumnList[h].name.Equals(newtemp.ColumnList[k].name))
                                        {
                                            flag = true;
                                        }
                                    }
                                    if (!flag)
                                    {
                                        dynamictemp.ColumnList.Add(newtemp.ColumnList[k]);//可能需要按照硬核盒子分析的xml修正字表顺序
                                    }
                                }
                            }
                        }

                        ZalneZo.Properties.Settings.Default.DynamicCols[i] = ZalneZo.Common.XmlSerializeHelper.XmlSerialize<ZalneZo.Model.ReportXMLModel>(dynamictemp);
                    }
                    ZalneZo.Properties.Settings.Default.Save();
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// 1.获得本地的分析报表样式
        /// 2.做升级用户动态升级方案
        /// </summary>
        /// <returns></returns>
        public static List<ZalneZo.Model.ReportXMLModel> GetAllReport()
        {
            //每次取得当前用户目录的报表模板 


            List<ZalneZo.Model.ReportXMLModel> reportxmllist = new List<ZalneZo.Model.ReportXMLModel>();


            foreach (var str in ZalneZo.Properties.Settings.Default.DynamicCols)
            {
                reportxmllist.Add(ZalneZo.Common.XmlSerializeHelper.DESerializer<ZalneZo.Model.ReportXMLModel>(str));
            }



            return reportxmllist;
        }



        /// <summary>
        /// 取得指定的报表样式
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ZalneZo.Model.ReportXMLModel GetReportById(int id)
        {
            InitDefaultReport();
            ZalneZo.Model.ReportXMLModel r = null;
            foreach (var str in ZalneZo.Properties.Settings.Default.DynamicCols)
            {
                var model = ZalneZo.Common.XmlSerializeHelper.DESerializer<ZalneZo.Model.ReportXMLModel>(str);
                if (model.id == id)
                {
                    r = model;
                    break;
                }
            }
            return r;
        }

        /// <summary>
        /// 检查任务的进度
        /// </summary>
        /// <param name="parentForm"></param>
        public static void ReportProcessSuccess(frmMain parentForm)
        {
            ((PublicData)PublicData.Instance).totalDataCount = 0;

            parentForm.Chromium.Browser.GetFrame("context-true").ExecuteJavaScript("Final('200||||||1')");
        }
        public static void ReportProcess(frmMain parentForm,string process)
        {
            parentForm.Chromium.Browser.GetFrame("context-true").ExecuteJavaScript("Final('" + process + "')");
        }
    }

}
