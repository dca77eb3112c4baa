/*
 * Resolves a site id to a server base URL by decompressing a local server.xml into memory, loading
 * it into a typed dataset and matching the encrypted three-character prefix of the id.
 * GetSwtYiAiTao calls that lookup and, when it finds a URL other than the fixed login page,
 * replaces it with a login URL or a host built from the prefix. Exceptions in the lookup are
 * logged and an empty string is returned.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;



namespace EllaTec.Codes.Common.SwtHost
{
    /// <summary> 商户服务器帮助类 </summary>
    public class SwtServerHostUtil
    {
        /// <summary>
        /// The same key encrypts the lookup id and decrypts stored URLs, so it must match the one
        /// used to build server.xml.
        /// </summary>
        private const string ServerListKey = "SERVER_LIST_KEY_PLACEHOLDER";

        /// <summary> 检索商户线路地址 </summary>
        public static string ChecKServerUrl(string siteid)
        {
            string _url = "";
            try
            {
                siteid = siteid.ToUpper();
                if (siteid == "USALYS")//美国地址
                {
                    return "http://www.server-list.example/IPList/us.ash";
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    //首先检查是否存在本机文件
                    string path = System.Windows.Forms.Application.StartupPath + @"\server.xml";
                    // The copy beside the executable wins; the application data path is not
                    // checked and, if absent, ends in the catch.
                    if (File.Exists(path) == false)
                        path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\server.xml";
                    ZipClass.ExpandFile(ms, path);
                    // Rewind after decompressing so ReadXml reads from the start.
                    ms.Position = 0;
                    ServerKindDS ds = new ServerKindDS();
                    ds.ReadXml(ms);
                    ms.Close();
                    //检索线路库
                    siteid = siteid.Substring(0, 3);
                    // Stored site ids are encrypted, so the upper-cased prefix is encrypted the
                    // same way and quotes are doubled for filter syntax; "abcdef" is matched as
                    // "ABC".
                    DataRow[] dr = ds.ServerList.Select("siteid='" + LREncrypt.Encrypt(siteid, ServerListKey).Replace("'", "''") + "'");
                    bool bex = dr.Length != 0;
                    if (bex)
                    {
                        _url = "http" + ((bool)dr[0]["isHttps"] ? "s" : "") + "://" + LREncrypt.Decrypt(dr[0]["defaultWebUrl"].ToString(), ServerListKey) + "/";
                    }
                    if (_url.Length == 0)
                    {
                        ErrorLog.AddLog("SwtServerHostUtil.ChecKServerUrl->未找到线路:" + siteid);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SwtServerHostUtil.ChecKServerUrl->操作出错:" + siteid);
            }
            return _url;
        }

        /// <summary> 取商户url addroot参数配置url </summary>
        public static string GetSwtYiAiTao(string siteid)
        {
            string _url, _adr;
            bool b1, b2, b3;
            _url = ChecKServerUrl(siteid);
            _adr = siteid.Remove(3);
            // With no URL found, or the login page itself, the value is returned unchanged.
            b1 = _url.Length > 0 && _url.ToLower().IndexOf("http://login.site-host.example/ash/v8.11-1/Login.aspx", StringComparison.OrdinalIgnoreCase) == -1;
            //检查是主客户端地址
            if (b1)
            {
                b2 = siteid.ToLower() == "qll";
                b3 = b2 ? false : siteid.ToLower() == "llq";
                if (b2)
                {
                    _url = "http://login.site-host.example/ash/v8.11-1/Login.aspx";
                }
                else if (b3)
                {
                    _url = "http://login.site-host.example/ash/v8.11-1/Login.aspx";
                }
                else if (string.Compare(_adr, "ZA3", true) == 0)
                {
                    _url = "http://" + _adr + ".lines-a.example";
                }
                else
                {
                    _url = "http://" + _adr + ".lines-b.example";
                }
            }
            return _url;
        }
    }

}
