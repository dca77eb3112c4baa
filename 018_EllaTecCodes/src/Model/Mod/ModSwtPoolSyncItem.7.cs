/*
 * Builds the JSON payloads and strings that one logged-in site account hands to its page and to
 * settings lookups, and starts and stops that account's background work. StartTask raises a
 * running flag, starts the Run thread once, adds a chat-record polling thread for matching sites,
 * and launches a history download when auto-sync is on. Exit clears that flag, sends a series of
 * ExecuteJavaScript calls to the page, drops the account from the quick list, then joins both
 * threads and nulls them. After that, a later StartTask can start new threads. Settings lookups
 * retry with the "S" language key when the requested one is blank.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Threading;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Xml;
using System.Web.Security;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi.ZENNETEC;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Data.SQLite;
using System.IO.Compression;
using Dapper;
using Color = System.Drawing.Color;
using System.Data.SqlTypes;


namespace EllaTec.Codes.Model.Mod
{
   public partial class ModSwtPoolSyncItem
   {
      /// <summary>
      /// The online time uses the short form, for example "2天" for two days and some hours.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public JObject GetLeftTipJson()
      {
         JObject result = new JObject();
         result.Add("sitID", SiteId);
         result.Add("userId", UserID);
         result.Add("onLineTime", GetOnLineTimes(isOnlyTime: true));
         result.Add("state", State);
         result.Add("authTime", SwtLoginResult.AuthTime);
         return result;
      }

      /// <summary>
      /// Returns true only when FormSystem is authorized, the decoded strAutoExecute value splits
      /// into at least three pieces, and BelnoRix.ToBool accepts the third piece. Any exception is
      /// logged and yields false.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool IsShowForm(string lng)
      {
         bool result = false;

         try
         {
            if (SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.FormSystem))
            {
               JObject setting = BelnoRix.ToJObject(SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.Form), true);
               string json = (string)setting["strAutoExecute" + lng];
               // A blank value for a non-"S" language is looked up again under "S". When lng is
               // already "S", there is no second lookup.
               if (string.IsNullOrWhiteSpace(json) && lng != "S")
               {
                  lng = "S";
                  json = (string)setting["strAutoExecute" + lng];
               }

               if (!string.IsNullOrWhiteSpace(json))
               {
                  json = BelnoRix.DecodeSetting(json);
                  // Empty segments are dropped, so "a^^^^b^^x" still gives three pieces and arr[2]
                  // is "x".
                  string[] arr = json.Split(new string[] { "^^" }, StringSplitOptions.RemoveEmptyEntries);
                  bool bMaybeCFormat = arr.Length >= 3;
                  if (bMaybeCFormat)
                  {
                     result = BelnoRix.ToBool(arr[2]);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            ErrorLog.AddErrorLog(ex, "返回设置信息异常!");
         }

         return result;
      }

      /// <summary>
      /// The key is the literal text "str{SwtSettingForm}" plus chatType, "_lng" and lng, because
      /// string.Concat does not interpolate. For chatType "1" and lng "E" the key is
      /// "str{SwtSettingForm}1_lngE". A key missing under both languages yields null, and an
      /// exception leaves "".
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public string GetFormContent(string chatType, string lng)
      {
         string result = "";
         try
         {
            JObject setting = BelnoRix.ToJObject(SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.Form), true);
            result = (string)setting[string.Concat("str{SwtSettingForm}", chatType, "_lng", lng)];
            if (string.IsNullOrWhiteSpace(result) && lng != "S")
            {
               lng = "S";
               result = (string)setting[string.Concat("str{SwtSettingForm}", chatType, "_lng", lng)];
            }
         }
         catch (Exception ex)
         {
            ErrorLog.AddErrorLog(ex, "返回设置信息异常!");
         }

         return result;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public string GetCdnQuery()
      {
         string result = "";
         // Logins with IsCdnHttp get "C=" + SN + "**". All others get "S=S".
         result = SwtLoginResult.IsCdnHttp ? string.Concat("C=", SN, "**") : "S=S";
         return result;
      }

      /// <summary>
      /// Measures the time since SiteLoginTime and returns "" while that time is still
      /// DateTime.MinValue or lies in the future. The short form keeps only the largest nonzero
      /// unit, and the long form adds the next smaller unit. Example: 1 day 3 hours 20 minutes
      /// gives "1天" short and "1天3小时" long, while 5 minutes 7 seconds gives "5分7秒" long.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public string GetOnLineTimes(bool isOnlyTime)
      {
         string result = "";
         if (SiteLoginTime > DateTime.MinValue)
         {
            TimeSpan timeSpan = DateTime.Now - SiteLoginTime;
            if (isOnlyTime)
            {
               if (timeSpan.Days > 0)
               {
                  result = result + timeSpan.Days + "天";
               }
               else if (timeSpan.Hours > 0)
               {
                  result = result + timeSpan.Hours + "小时";
               }
               else if (timeSpan.Minutes > 0)
               {
                  result = result + timeSpan.Minutes + "分";
               }
               else if (timeSpan.Seconds > 0)
               {
                  result = result + "秒";
               }
            }
            else
            {
               if (timeSpan.Days > 0)
               {
                  result = result + timeSpan.Days + "天" + timeSpan.Hours + "小时";
               }
               else if (timeSpan.Hours > 0)
               {
                  result = result + timeSpan.Hours + "小时" + timeSpan.Minutes + "分";
               }
               else if (timeSpan.Minutes > 0)
               {
                  result = result + timeSpan.Minutes + "分" + timeSpan.Seconds + "秒";
               }
               else if (timeSpan.Seconds > 0)
               {
                  result = result + timeSpan.Seconds + "秒";
               }
            }
         }

         return result ?? "";
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public string GetAuthFormatInfo()
      {
         // Serialized without indentation. authAccount joins AuthAccount and AuthSn, and desKey
         // joins DesKey followed by DesIv, with no separator in either.
         JObject obj = new JObject();
         obj.Add("authSn", SwtAuthInfo.AuthSn);
         obj.Add("authMode", SwtAuthInfo.AuthMode);
         obj.Add("authAccount", SwtAuthInfo.AuthAccount + SwtAuthInfo.AuthSn);
         obj.Add("authPassword", Password);
         obj.Add("desKey", string.Concat(SwtAuthInfo.DesKey, SwtAuthInfo.DesIv));
         obj.Add("tuoGuanTime", TuoGuanTime);
         return obj.ToString(Newtonsoft.Json.Formatting.None);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetParentWindow(frmMain parent)
      {
         this.parentWindow = parent;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public frmMain GetParentWindow()
      {
         return this.parentWindow == null ? (frmMain)null : this.parentWindow;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void StartTask()
      {
         SwpqVZpKy0 = true;

         // The null checks keep repeated calls from starting a second Run or polling thread. The
         // delay queue is still replaced, and the download is still started, on every call.
         if (lS9qF7uuQp == null)
         {
            lS9qF7uuQp = new Thread(Run);
            lS9qF7uuQp.Start();
            UserLogInfo($"开始启动任务，{SiteId}{UserID}");
            OneSiteLogin.BiaoJiFile(SiteId, UserID, true);
         }

         if (EllaTec.Codes.DingZhi.DRAVONIA.DRAVONIABusinessUtil.IsSiteMatch(SiteId) && UPyqMCMdh1 == null)
         {
            UPyqMCMdh1 = new Thread(PollingSyncSiteChatRecord);
            UPyqMCMdh1.Start();
         }

         if (ZENNETECBusinessUtil.IsLvChongChong(SiteId))
         {
            m_DelayRequestQueue = new ZENNETECDelayRequestQueue();
         }

         if (AsApplication.SystemSettingInfo.AutoSyncData)
         {
            // In debug mode the download runs on the calling thread and blocks StartTask.
            // Otherwise it runs as a task.
            bool isTestMode = SystemPara.IsDebug;
            if (isTestMode)
            {
               ModSwtDownHistory.StartDownload(EnumDownHistoryType.LRMainAutoSyncLRData, DateTime.MinValue, DateTime.Now, this);
            }
            else
            {
               System.Threading.Tasks.Task.Factory.StartNew(() => ModSwtDownHistory.StartDownload(EnumDownHistoryType.LRMainAutoSyncLRData, DateTime.MinValue, DateTime.Now, this));
            }
         }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Exit(string ret = "")
      {
         try
         {
            // The marker file is cleared first, and the lost-connection time is stamped before the
            // page is told to hide the site.
            OneSiteLogin.BiaoJiFile(SiteId, UserID, false);
            SwpqVZpKy0 = false;
            SiteLostConnectionTime = DateTime.Now;
            SwtLoginResult.SetExit(ret);
            JObject result = GetLoginJson();
            result.Add("success", SwtLoginResult.AuthTime);
            // Left empty while authorization is still valid. Otherwise it holds the current time
            // as yyyyMMddHHmmss, e.g. 20240102030405 for 03:04:05 on 2 January 2024.
            result.Add("authOverTime", SwtLoginResult.IsAuthValid ? "" : DateTime.Now.ToString("yyyyMMddHHmmss"));
            ExecuteJavaScript($"hideSwtQuick({result.ToString(Newtonsoft.Json.Formatting.None)})", "", null);
            ExecuteJavaScript(($"') " + Environment.NewLine + "')" + Environment.NewLine + "')" + Environment.NewLine + "')" + Environment.NewLine + ""), "", null);
            AsApplication.SwtQuickList.RemoveBySiteId(SiteId, "" + Environment.NewLine + "");
            // Counts the chats that belong to this site and user. Only when at least one exists is
            // the current chat's form closed.
            string res = AsApplication.ChatList.GetCountByWhere((Func<ModChatItem, bool>)(x => x.AppID == SiteId && x.AppUserId == UserID)).ToString();
            if (BelnoRix.ToInt(res) > 0)
            {
               ExecuteJavaScript($"callBCSCloseFormA({AsApplication.CurrentChatInfo.SessionID})", "", null);
            }

            ExecuteJavaScript($"delBySiteId({result.ToString(Newtonsoft.Json.Formatting.None)})", "", null);
            ExecuteJavaScript(($"' ')"), "", null);
            // RefreshQuickList stands nowhere: RefreshQuickList();
            if (lS9qF7uuQp != null && lS9qF7uuQp.IsAlive)
            {
               lS9qF7uuQp.Join();
            }

            if (UPyqMCMdh1 != null && UPyqMCMdh1.IsAlive)
            {
               UPyqMCMdh1.Join();
            }
         }
         catch
         {
         }
         finally
         {
            lS9qF7uuQp = null;
            UPyqMCMdh1 = null;
         }
      }

      /// <summary>
      /// Admins pass without a purview check. For everyone else the purview result is returned, or
      /// its negation when isJinzhi is true. An exception is logged and returns false.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool IsHasRight(EnumOperatorPurview key, bool isJinzhi = false)
      {
         bool result;
         try
         {
            result = IsAdmin;
            if (!result)
            {
               if (!isJinzhi)
               {
                  result = EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(this, key);
               }
               else
               {
                  result = !EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(this, key);
               }
            }
         }
         catch (Exception ex)
         {
            ErrorLog.AddErrorLog(ex, "检测权限异常");
            result = false;
         }

         return result;
      }
   }
}
