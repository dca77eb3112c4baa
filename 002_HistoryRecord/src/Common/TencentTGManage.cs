/*
 * Rewrites a chat message in place when its text is a JSON object: an unread-state field, if
 * present, sets the chat kind and a content field, if present, replaces the text. Any other text
 * is left as it was.
 */
using System;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;

using HistoryRecord.Common.Http;

namespace HistoryRecord.Common
{
    /// <summary>
    /// 腾讯推广管理
    /// </summary>
    public class TencentTGManage
    {
        /// <summary>
        /// 腾讯推广[访客身份码 前缀]
        /// </summary>
        public const string TXTGIdentityPrefix = "LRQQA_";

        #region 转换消息为未读消息
        /// <summary>
        /// 转换消息为未读消息
        /// </summary>
        /// <param name="kind">聊天种类</param>
        /// <param name="msgText">聊天内容</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConvertContentToSWT(ref int kind, ref string msgText)
        {
            bool jsonIsOK = false;
            try
            {
                // Null or empty text returns at once, leaving kind and text unchanged.
                if (string.IsNullOrEmpty(msgText))
                {
                    return;
                }
                JObject jsonData = null;

                // Text that is not JSON makes Parse throw; the inner catch swallows it so plain
                // messages pass through unchanged.
                try
                {
                    jsonData = JObject.Parse(msgText);
                }
                catch { }

                // An empty JSON object counts as not converted.
                if (jsonData != null && jsonData.Count > 0)
                {
                    jsonIsOK = true;
                }
                else
                {
                    jsonIsOK = false;
                }

                if (jsonIsOK)
                {
                    // The state maps 0 to 31, 1 to 2 and 2 to 3; any other value leaves kind as
                    // passed in.
                    if (jsonData.ContainsKey(_Param.MsgText未读消息))
                    {
                        int tempKind = CheckData.Check_Int(jsonData[_Param.MsgText未读消息]);
                        if (tempKind == 0)
                        {
                            kind = 31;
                        }
                        else if (tempKind == 1)
                        {
                            kind = 2;
                        }
                        else if (tempKind == 2)
                        {
                            kind = 3;
                        }
                    }

                    // Without a content key, msgText keeps the raw JSON even when kind has
                    // changed.
                    if (jsonData.ContainsKey(_Param.Content))
                    {
                        msgText = CheckData.Check_String(jsonData[_Param.Content]);
                    }
                }
            }
            catch (Exception exc)
            {
                // Other exceptions are logged, and changes already made to kind stay in place.
                Logger.debug(_Param.作用范围_聊天记录, exc);
            }
        }
        #endregion
    }
}
