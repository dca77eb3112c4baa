/*
 * Fills a missing per-site robot setting from the site's stored config file. TryRevision asks
 * GetSiteSwtConfig for the config, which reads the file located by GetSiteSwtConfigFile, passes
 * its text through LrPoint.DeString and parses it as JSON. Each step logs exceptions and returns
 * null, so any failure leaves the setting unchanged.
 */
namespace EllaTec.Codes.Dal
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json.Linq;
    using EllaTec.Codes.Common;
    using EllaTec.Codes.Model.Enum;
    using EllaTec.Codes.Model.Mod;
    using EllaTec.Codes.Pool;

    public class DaoSiteSettingRevision
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FileInfo GetSiteSwtConfigFile(object swtItem)
        {
            FileInfo fileInfo;
            FileInfo result;
            try
            {
                // Plain concatenation, so LocalDataPath must end with a path separator for SiteId
                // to become a folder name.
                var filePath = SystemPara.LocalDataPath + ((ModSwtPoolSyncItem)swtItem).SiteId + "/sitesetinfo.db";
                // A missing file yields null rather than an exception, which callers treat as "no
                // config".
                if (File.Exists(filePath))
                {
                    fileInfo = new FileInfo(filePath);
                    result = fileInfo;
                }
                else { result = null; }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetSiteSwtConfigFile");
                result = null;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static JObject GetSiteSwtConfig(object swtItem)
        {
            string content;
            string json;
            JObject config;
            JObject result;
            try
            {
                var configFile = GetSiteSwtConfigFile(swtItem);
                if (configFile != null)
                {
                    using (var reader = configFile.OpenText())
                    {
                        content = reader.ReadToEnd();
                    }
                    // DeString is given the site id and the current system key as inputs.
                    json = LrPoint.DeString(content, (string)((ModSwtPoolSyncItem)swtItem).SiteId, EnumLrPointKey.CurrentSystemKey);
                    config = JObject.Parse(json);
                    result = config;
                }
                else { result = null; }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetSiteSwtConfig");
                result = null;
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TryRevision(ModSwtPoolSyncItem swtItem, EnumSwtSettingParaKey key)
        {
            bool isEmpty;
            try
            {
                var config = GetSiteSwtConfig(swtItem);
                // A missing file or a failed read or parse ends the revision quietly.
                if (config == null) return;

                // Only this key is handled; any other key does nothing.
                if (key == EnumSwtSettingParaKey.RobotGlobalTrusteeship)
                {
                    isEmpty = string.IsNullOrEmpty(swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.RobotGlobalTrusteeship));
                    // A non-empty existing value is kept; the file only fills a gap.
                    if (isEmpty)
                    {
                        // If the JSON lacks this property, the indexer yields null and ToString
                        // throws, which the catch below logs.
                        swtItem.SwtSettingInfo.SetSwtKeySettingsInfo(EnumSwtSettingParaKey.RobotGlobalTrusteeship, config["RobotGlobalTrusteeship"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers never see a failure.
                ErrorLog.AddErrorLog(ex, "TryRevision");
            }
        }
    }
}
