/*
 * Loads and stores a pool sync item's cross-site list in a per-site file. InitCrossSite reads the
 * file, decodes it with LrPoint.DeString and appends the deserialized entries to SwtCrossSiteList.
 * SaveCrossSite takes the list, serializes it to JSON, encodes it with LrPoint.EnString and writes
 * it to the same path. Both derive the key argument from siteid without its first three
 * characters, so the two must change together or saved files stop loading. Errors in either method
 * are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 跨站设置
    /// </summary>
    public class DaoSwtCrossSite
    {
        #region 加载跨站
        /// <summary>
        /// 网站初始化跨站
        /// </summary>
        public static void InitCrossSite(object para)
        {
            try
            {
                // para must be a JObject carrying siteid and userid; anything else fails the cast
                // and is only logged.
                JObject jsonPara = (JObject)para;
                string siteid = jsonPara["siteid"].ToObjectString();
                string userid = jsonPara["userid"].ToObjectString();
                string file = SwtLRDataPathHelper.GetCrossSitePath(siteid);
                if (File.Exists(file))
                {
                    string content = FileUtil.DeserializeFileToObject(file).ToString();
                    //解密
                    string val = LrPoint.DeString(content, siteid.Remove(0, 3), EnumLrPointKey.CurrentSystemKey);
                    List<ModSwtCrossSiteItem> listcross = JsonConvert.DeserializeObject<List<ModSwtCrossSiteItem>>(val);
                    if (listcross != null && listcross.Count > 0)
                    {
                        ModSwtPoolSyncItem syncItem = AsApplication.SwtTaskList.Get(siteid, userid);
                        if (syncItem != null)
                        {
                            foreach (ModSwtCrossSiteItem item in listcross)
                            {
                                // Entries are appended to whatever the list already holds.
                                syncItem.SwtCrossSiteList.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "InitCrossSite:");
            }
        }
        #endregion
        #region 保存跨站

        /// <summary>
        /// 保存跨站
        /// </summary>
        public static void SaveCrossSite(string siteid, string userid)
        {
            try
            {
                ModSwtPoolSyncItem item = AsApplication.SwtTaskList.Get(siteid, userid);
                
                if (item != null)
                {
                    // The snapshot returned by GetList is what gets serialized, even when it is
                    // empty.
                    List<ModSwtCrossSiteItem> listcross = item.SwtCrossSiteList.GetList();
                    while (true)
                    {
                        string file = SwtLRDataPathHelper.GetCrossSitePath(siteid);
                        FileUtil.SerializeObjectToFile(file, LrPoint.EnString(JsonConvert.SerializeObject(listcross), siteid.Remove(0, 3), EnumLrPointKey.CurrentSystemKey));
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SaveCrossSite");
            }
        }
        #endregion
    }

}
