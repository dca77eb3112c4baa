/*
 * Holds the state of one sync-pool item. The constructor sets defaults and builds two DataTables
 * that share the same five leading columns. Helpers read a tag name from a JSON tag list, read and
 * write robot settings in a string dictionary keyed by enum name, and read system settings. The
 * item also runs JavaScript in its parent window after optional filtering, and builds a login JSON
 * snapshot. The tag and robot-setting helpers catch exceptions, so their callers get a default
 * value instead of a thrown error.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using System.Runtime.InteropServices;
using EllaTec.Codes.Model;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Socket同步池的项对象
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
        public ModSwtPoolSyncItem()
        {
            // Each new item gets a fresh GUID as its ID, which GetLoginJson later reports.
            ID = Guid.NewGuid().ToString();
            // DateTime.MinValue stands for a bind time that has not been set yet.
            BindAccountTime = DateTime.MinValue;
            ChatlistNode_Show = new List<string>();
            Lng = "Lng";
            MaxChatCid = -1;
            IsAutoLevelState = false;

            try
            {
                m_IsLoaded = false;
                m_DataSet = new DataSet();

                // Table1 inside m_DataSet and the standalone m_DataTable list the same five
                // columns in the same order, and m_DataTable adds an int Column6 at the end.
                DataTable table = new DataTable("Table1");
                table.Columns.Add("Column4", typeof(int));
                table.Columns.Add("Column3", typeof(string));
                table.Columns.Add("Column2", typeof(int));
                table.Columns.Add("ID", typeof(string));
                table.Columns.Add("Column5", typeof(DateTime));
                m_DataSet.Tables.Add(table);

                m_DataTable = new DataTable();
                m_DataTable.Columns.Add("Column4", typeof(int));
                m_DataTable.Columns.Add("Column3", typeof(string));
                m_DataTable.Columns.Add("Column2", typeof(int));
                m_DataTable.Columns.Add("ID", typeof(string));
                m_DataTable.Columns.Add("Column5", typeof(DateTime));
                m_DataTable.Columns.Add("Column6", typeof(int));
            }
            catch (Exception ex)
            {
                // The error is only logged and the constructor still returns, so m_DataSet or
                // m_DataTable may be left partly built.
                ErrorLog.AddErrorLog(ex, "初始化同步池项");
            }
        }

        #region --标签

        public string GetTagNameByTagID(string tagID)
        {
            string tagName = string.Empty;
            try
            {
                // TagInfo and its tag-list entry must both be present, or the method returns
                // string.Empty.
                if (this.TagInfo != null && this.TagInfo[ReplyTagKey.TagList] != null)
                {
                    // Each entry's id is compared as a string, so a numeric id 5 matches tagID
                    // "5", and the first match wins.
                    JToken JTag = this.TagInfo[ReplyTagKey.TagList].FirstOrDefault((x) => {
                                        return Convert.ToString(x[ReplyTagKey.tagID]) == tagID;
                                    });

                    // With no match the result is null, not empty, so callers see three outcomes:
                    // empty (no tag data or an exception), null (not found) or the tag name.
                    tagName = (JTag == null) ? null : JTag[ReplyTagKey.TagName].ToString();
                }
            }
            catch (Exception)
            {
            }
            return tagName;
        }

        #endregion

        #region --机器人配置

        /// <summary>
        /// 获取机器人配置，不需要加锁
        /// </summary>
        /// <returns></returns>
        
        public String GetRobotSettingInfo(
                     EnumRobotSettingKey enumKey)
        {
            String value = string.Empty;
            try
            {
                String key = enumKey.ToString();

                // The setting is stored under the enum member's name, so a key that was never
                // added returns string.Empty.
                if (this.SwtRobotSettingInfo.ContainsKey(key))
                {
                    value = this.SwtRobotSettingInfo[key];
                }

            }
            catch (Exception)
            {

            }

            // Any exception, such as a null settings dictionary, also leaves the result as
            // string.Empty.
            return value;
        }

        /// <summary>
        /// 更新信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public bool UpdateRobotSettingInfo(
                     EnumRobotSettingKey enumKey,
                     string value)
        {
            bool re = false;

            try
            {
                String key = enumKey.ToString();

                //已经添加
                if (this.SwtRobotSettingInfo.ContainsKey(key))
                {
                    //编辑之前的机器人配置信息
                    string oldRobotSettingJson = SwtRobotSettingInfo[key];

                    // re becomes true only when an existing key is overwritten and the value read
                    // back equals the one passed in.
                    SwtRobotSettingInfo[key] = value;

                    string newRobotSettingJson = SwtRobotSettingInfo[key];
                    re = string.Equals(newRobotSettingJson, value);

                    Console.WriteLine("KEY:" + key + "-----OldValue" + oldRobotSettingJson + "-----NewValue" + newRobotSettingJson);
                }
                else//没有时添加
                {
                    // Adding a new key leaves re false, so false does not by itself mean the write
                    // failed.
                    SwtRobotSettingInfo.Add(key, value);

                    Console.WriteLine("KEY:" + key + "-----Value" + value);
                }
            }
            catch (Exception ex)
            {
                // After an exception the error is logged and false is returned.
                ErrorLog.AddErrorLog(ex, "更新机器人配置");
            }
            return re;
        }

        #endregion

        #region --系统配置

        /// <summary>
        /// 获取系统配置信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        
        public String GetSwtKeySettingsInfo(EnumSwtSettingParaKey key)
        {
            // This only passes the call on to SwtSettingInfo, which does the actual lookup.
            return SwtSettingInfo.GetSwtKeySettingsInfo(key);
        }

        /// <summary>
        /// 设置值：机器人状态
        /// </summary>
        /// <returns></returns>
        
        public Boolean GetSettingValue_RobotGlobalTrusteeship()
        {
            String value = SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.RobotGlobalTrusteeship);
            return value.ToBool();
        }

        #endregion

        /// <summary>
        /// 最后一次同步腾讯Tokens时间
        /// </summary>
        public DateTime LastSyncTecentTokensTime { get; set; }
        /// <summary>
        /// 腾讯授权的账号（Token）
        /// </summary>
        public List<Token> TecentTokens { get; set; }

        /// <summary>
        /// 腾讯开放平台授权状态
        /// </summary>
        public Boolean TecentOpenPlatformIsEnabled { get; set; }

        public void ExecuteJavaScript(string execjs,string iframename="",EnumDefenseInjectionType? injectionType = null)
        {
            // Without a parent window the script is dropped with no error.
            if (this.parentWindow == null)
            {
                return;
            }
            if (injectionType != null)
            {
                // The script is filtered or has its sensitive words isolated, depending on the
                // injection type; any other type passes it through unchanged.
                switch (injectionType)
                {
                    case EnumDefenseInjectionType.JS_FilterKeyWord:  execjs = SwtAntiInjectionUtil.FilterCefSensitiveWords(execjs); break;
                    case EnumDefenseInjectionType.JS_ReplaceKeyWord:  execjs = SwtAntiInjectionUtil.IsolateCefSensitiveWords(execjs); break;
                    default:break;
                }
            }
            // An empty iframe name runs the script in the main frame; otherwise the overload that
            // takes a frame name is used.
            if (iframename == "")
            {
                this.parentWindow.ExecuteJavascript(execjs);
                return;
            }
            this.parentWindow.ExecuteJavascript(execjs, iframename);
        }

        /// <summary>
        /// 获取登录信息
        /// </summary>
        /// <returns></returns>
        public JObject GetLoginJson()
        {
            JObject json = new JObject();
            json.Add("SiteId", SiteId);
            json.Add("UserID", UserID);
            json.Add("ID", ID);
            json.Add("AuthInfo", GetAuthFormatInfo());
            json.Add("OnLineTimes", GetOnLineTimes(false));
            // State is written as its integer value.
            json.Add("State", (int)State);
            // A null or empty error message becomes "", so the field is always a string.
            json.Add("LoginMsg", string.IsNullOrEmpty(SwtLoginResult.ResultErrorMsg) ? "" : SwtLoginResult.ResultErrorMsg);
            // IsLogin is sent as 1 or 0 rather than as a boolean.
            json.Add("IsLogin", SwtLoginResult.IsResultOK ? 1 : 0);
            return json;
        }
    }//Cls_End
}//Nmsp_End
