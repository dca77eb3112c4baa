/*
 * Handlers that pages hosted in Chromium call through V8 to reach the client. Each handler checks
 * its arguments first and returns early when they are missing. Some then work inline:
 * SaveChatInputSetting merges one key/value pair into the encrypted per-visitor input settings and
 * saves them, and ConvertWgs84ToBd09 returns a JSON string with the coordinates and an isTrue
 * flag. Others pass their first argument, as text, to a worker on the thread pool and set no
 * return value. ToggleChatMute looks up the chat by account number, needs a session ID, and then
 * runs script in the parent form.
 */
using System;
using System.Linq;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Properties;
using System.Web;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Management;
using System.Data;



namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// cef中，异步调用C#客户端的功能封装 （对象的方法调用都是用对象的本机封装实现）
    /// </summary>
    public partial class CefAsyncTalk : JSObject
    {
        #region 客服工作牌操作

        /// <summary>
        /// 保存会话输入设置
        /// </summary>
        void SaveChatInputSetting(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // Exactly three non-null arguments are needed: the account number, the setting key and
            // the setting value. Any other shape returns without setting a return value.
            if (c.Arguments == null || c.Arguments.Length != 3 || c.Arguments[0] == null || c.Arguments[1] == null || c.Arguments[2] == null)
            {
                return;
            }
            string accNo = c.Arguments[0].ToString();
            string settingKey = c.Arguments[1].ToString();
            string settingValue = c.Arguments[2].ToString();
            // An empty setting value is accepted; only the account number and the key must be
            // non-empty. This exit returns an empty string to the page, unlike the other early
            // exits.
            if (string.IsNullOrEmpty(accNo) || string.IsNullOrEmpty(settingKey))
            {
                c.SetReturnValue(CfrV8Value.CreateString(""));
                return;
            }
            try
            {
                // The stored settings are an encoded string tied to the current account user ID
                // and the current system key. They must be decoded with the same pair before they
                // parse as JSON. An empty store starts from an empty text.
                string storedText = (string)AsApplication.SystemSettingInfo.ChatInputSetting_ChatSettings;
                string settingText = string.IsNullOrEmpty(storedText)
                    ? ""
                    : LrPoint.DeString(storedText, (string)AsApplication.UserInfo.AccountUserID, EnumLrPointKey.CurrentSystemKey);

                // If no chat matches the account number, nothing is saved.
                ModChatItem chatItem = AsApplication.ChatList.GetChatItem(accNo);
                if (chatItem == null)
                {
                    return;
                }
                // The visitor ID of the chat identifies this chat's entry in the settings array.
                string chatId = (string)chatItem.SwtVisitorInfo.VisitorID;
                if (string.IsNullOrEmpty(chatId))
                {
                    return;
                }

                string idKey = (string)g29ZaMFKE0gw0UNyYBQI(250142);
                string dataKey = (string)g29ZaMFKE0gw0UNyYBQI(24260);
                // The array holds one entry per visitor: the visitor ID under idKey and an object
                // of settings under dataKey.
                JArray settings = BelnoRix.ToJArray(settingText, true);
                // When the visitor ID appears nowhere in the decoded text, a new entry is
                // appended. For example, chatId "v1", key "font" and value "14" add {idKey:"v1",
                // dataKey:{"font":"14"}}.
                if (!settingText.Contains(chatId))
                {
                    JObject item = new JObject();
                    item.Add(idKey, chatId);
                    JObject data = new JObject();
                    data.Add(settingKey, settingValue);
                    item.Add(dataKey, data);
                    settings.Add(item);
                }
                else
                {
                    // Otherwise only the first entry whose ID equals chatId is changed, and the
                    // loop stops there.
                    for (int index = 0; index < settings.Count; index++)
                    {
                        if (settings[index][idKey].ToString() != chatId)
                        {
                            continue;
                        }
                        // The entry's data is reparsed from its text form, and this copy is used
                        // only to check whether the key already exists.
                        JObject data = BelnoRix.ToJObject(settings[index][dataKey].ToString(), false);
                        if (data != null && data.Property(settingKey) != null)
                        {
                            // An existing key is overwritten in place inside the array entry.
                            settings[index][dataKey][settingKey] = settingValue;
                        }
                        else
                        {
                            // A new key is added to the reparsed object, which then replaces the
                            // entry's whole data object.
                            data[settingKey] = settingValue;
                            settings[index][dataKey] = data;
                        }
                        break;
                    }
                }

                // The whole array is serialised without indentation and encoded again with the
                // same user ID and key. It must be assigned before the save on the next line,
                // because the save writes the ChatInputSetting node from this value.
                AsApplication.SystemSettingInfo.ChatInputSetting_ChatSettings = LrPoint.EnString(settings.ToString(Formatting.None), (string)AsApplication.UserInfo.AccountUserID, EnumLrPointKey.CurrentSystemKey);
                AccountConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.ChatInputSetting);
            }
            catch (System.Exception ex)
            {
                // Any failure in decoding, parsing or saving is logged, and the page gets no
                // return value.
                ErrorLog.AddErrorLog(ex, (string)g29ZaMFKE0gw0UNyYBQI(635032));
            }
        }

        /// <summary>
        /// 获取工作牌素材
        /// </summary>
        void GetKyjMeterial(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // Only the first argument is used, as text. The work is queued on the pool so that the
            // V8 call returns at once with no value.
            if (e.Arguments == null || e.Arguments.Length == 0 || e.Arguments[0] == null)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetKyjMeterialFunc), e.Arguments[0].ToString());
        }

        /// <summary>
        /// 转接工作牌会话消息
        /// </summary>
        void TransferKyjChat(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // Same pattern: the first argument, as text, goes to the transfer worker on a pool
            // thread.
            if (e.Arguments == null || e.Arguments.Length == 0 || e.Arguments[0] == null)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncTransferKyjChatFunc), e.Arguments[0].ToString());
        }

        /// <summary>
        /// 修改工作牌客户备注
        /// </summary>
        void UpdateKyjVisitorRemarkName(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // Same pattern: the first argument, as text, goes to the remark-name worker on a pool
            // thread.
            if (e.Arguments == null || e.Arguments.Length == 0 || e.Arguments[0] == null)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncUpdateKyjVisitorRemarkNameFunc), e.Arguments[0].ToString());
        }

        #endregion


        #region 地图前端事件处理

        /// <summary>
        /// 分享地址
        /// </summary>
        void ShareAddress(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments == null || c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            string arguments = c.Arguments[0].ToString();
            // Only the first argument is passed on, as text. The work runs on a pool thread so the
            // page call returns at once.
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(JrR4X4Tsj0s), arguments);
        }

        /// <summary>
        /// 本日路线规划
        /// </summary>
        void PlanTodayRoute(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments == null || c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            string arguments = c.Arguments[0].ToString();
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(DQm4Y8SWV2J), arguments);
        }

        /// <summary>
        /// 一段式路线规划
        /// </summary>
        void PlanSingleRoute(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments == null || c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            string arguments = c.Arguments[0].ToString();
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(K274YZ4JuAV), arguments);
        }

        /// <summary>
        /// 坐标转换
        /// </summary>
        void ConvertCoordinate(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // job stands nowhere: uE0OtsFnqIk8ZuX4Ki6O();
        }

        /// <summary>
        /// 签到地图加载
        /// </summary>
        void LoadSignInMap(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments == null || c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            string strjson = c.Arguments[0].ToString();
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(reB4XoLwEKt), strjson);
        }



        #endregion 地图

        // 打开工号登录页面
        void OpenJobNumberLogin(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // Any exception is logged under a fixed label and is not passed back to the page.
            try
            {
                // job stands nowhere: OViSJpFnAy2vOE7qUZx1();
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "打开工号登录页面");
            }
        }

        void ConvertWgs84ToBd09(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // Without a first argument, the page gets no return value at all.
            if (e.Arguments == null || e.Arguments.Length == 0 || e.Arguments[0] == null)
            {
                return;
            }
            JObject coordinatesObj = new JObject();
            try
            {
                // A null parse result is turned into an exception so that it follows the same
                // failure path as bad numbers.
                JObject coordinates = BelnoRix.ToJObject(e.Arguments[0].ToString(), false);
                if (coordinates == null)
                {
                    throw new Exception();
                }

                //转换百度坐标
                double latitude = Double.Parse(coordinates.Value<string>("latitude"));
                // Double.Parse uses the current culture. A missing property gives null, and that,
                // like non-numeric text, throws and leads to isTrue false.
                double longitude = Double.Parse(coordinates.Value<string>("longitude"));

                // The same variables are passed in and out, so the input values are overwritten by
                // the converted ones.
                // MapConverter stands nowhere: MapConverter.WGS84ToBD09(latitude, longitude, out latitude, out longitude);

                coordinatesObj["latitude"] = latitude;
                // On success the result looks like
                // {"latitude":39.9,"longitude":116.4,"isTrue":true}.
                coordinatesObj["longitude"] = longitude;
                coordinatesObj["isTrue"] = true;
            }
            catch
            {
                // A failure during parsing leaves only the flag, giving {"isTrue":false}.
                coordinatesObj["isTrue"] = false;
            }
            finally
            {
                // Once the argument check passes, the finally block makes sure the page always
                // receives a JSON string, whether parsing succeeded or not.
                e.SetReturnValue(CfrV8Value.CreateString(coordinatesObj.ToString(Formatting.None)));
            }
        }

        #region 状态修改

        #region 工作牌右键修改禁言

        /// <summary>
        /// 工作牌右键修改禁言
        /// </summary>
        void ToggleChatMute(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments == null || c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            string accNo = c.Arguments[0].ToString();

            // If no chat matches the account number, nothing changes and no script runs.
            ModChatItem mChatItem = AsApplication.ChatList.GetChatItem(accNo);
            if (mChatItem == null)
            {
                return;
            }
            // Returns when the chat has no session ID, so only chats with a session reach the
            // script call.
            if (!!string.IsNullOrEmpty(mChatItem.SessionID))
            {
                return;
            }

            //反选禁言
            // job stands nowhere: HCsUcDFnalkAMJH9VlO8(mChatItem, !JG4ZaTFnmjySuqC4Bbg5(mChatItem));

            //修改本地内存禁言（通知）
            // job stands nowhere: AsApplication.ChatList.SetChatMessageMute(accNo, JG4ZaTFnmjySuqC4Bbg5(mChatItem));

            _parentForm.ExecuteJavascript(g29ZaMFKE0gw0UNyYBQI(17824), g29ZaMFKE0gw0UNyYBQI(5848));
        }

        #endregion 工作牌右键修改禁言

        #endregion 状态修改
    }
}
