/*
 * Implements browser-side JavaScript callbacks for customer tags, plus one deprecated window
 * opener. Each handler reads its inputs from the V8 argument array and replies through
 * SetReturnValue, except the tag update, which replies nothing and hands its work to a thread-pool
 * task. Tags are read from a local JSON file, compared as comma-separated lists and sent to the
 * robot server. Every failure is logged through MyDebug and turned into an empty or false reply
 * instead of an exception reaching the script.
 */
using Chromium;
using Chromium.Event;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    public partial class GetChat : JSObject
    {
        #region 获取标记数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetTagInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Starts as an empty object, so "{}" is what the script receives when no argument is
            // passed or when reading or parsing fails.
            JObject objectsResult = new JObject();
            // The argument values are never read; at least one must be present for the file to be
            // loaded.
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                e.SetReturnValue(objectsResult.ToString());//键值对形式
                return;
            }

            try
            {
                // The path is relative to the current working directory; a missing file, invalid
                // JSON or a root that is an array rather than an object lands in the catch below.
                objectsResult = (JObject)JToken.Parse(File.ReadAllText("ChromeData\\TagList.md"));
                e.SetReturnValue(objectsResult.ToString());//键值对形式
            }
            catch (Exception ex)
            {
                MyDebug.debug("GetTagInfo", ex);
                e.SetReturnValue(objectsResult.ToString());//键值对形式
            }
        }
        #endregion
        #region 对比标记数据是否重复
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareTag(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string tagIndexStr = "";
            List<String> TagIndiexidnew11old, TagIndiexidnew11, TagIndiexidnew12old, TagIndiexidnew12;
            bool comparerds = false;
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                e.SetReturnValue(false);
                return;
            }
            try
            {
                // Reading Arguments[1] throws when only one argument is passed, which the catch
                // turns into false.
                string tagIndexStr1 = e.Arguments[0] == null ? "" : e.Arguments[0].ToString();
                tagIndexStr = e.Arguments[1] == null ? "" : e.Arguments[1].ToString();
                // When exactly one list is empty the result is true without comparing anything.
                if ((tagIndexStr1 != "" && tagIndexStr == "") || (tagIndexStr1 == "" && tagIndexStr != ""))
                {
                    e.SetReturnValue(true);
                    return;
                }

                TagIndiexidnew11old = tagIndexStr1.Split(',').ToList();

                // Both lists are sorted so that order does not matter: "3,1,2" and "1,2,3" both
                // become "1,2,3" and compare equal. Sorting is by string, so "10" comes before
                // "2", but this happens the same way on both sides.
                TagIndiexidnew11 = TagIndiexidnew11old.OrderBy(index => index).ToList();

                TagIndiexidnew12old = tagIndexStr.Split(',').ToList();
                TagIndiexidnew12 = TagIndiexidnew12old.OrderBy(index => index).ToList();
                // Duplicates still count: "1,1,2" joins differently from "1,2", so those compare
                // unequal. Two empty strings each split to one empty entry and compare equal.
                comparerds = string.Join(",", TagIndiexidnew11) == string.Join(",", TagIndiexidnew12);
                if (!comparerds)
                {
                    e.SetReturnValue(false);
                    return;
                }
                e.SetReturnValue(true);
            }

            catch (Exception ex)
            {
                MyDebug.debug("CompareTag", ex);
                e.SetReturnValue(false);
            }
        }

        /// <summary>
        /// 判断用户标签是否需要更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdataCustomerType(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JArray objectsResult = new JArray();
            // Both arguments must be non-blank JSON objects; otherwise an empty array is still
            // queued and posted.
            if (e.Arguments != null && e.Arguments.Length != 0
                && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString())
                && !string.IsNullOrWhiteSpace(e.Arguments[1].ToString()))
            {
                objectsResult.Add(JObject.Parse(e.Arguments[0].ToString()));
                objectsResult.Add(JObject.Parse(e.Arguments[1].ToString()));
            }

            // The script call returns at once, with no return value set, while the post runs on
            // the thread pool.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncUpdataCustomerType), objectsResult);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        ///<summary>
        /// 异步添加用户标签
        /// </summary>
        /// <param name="para"></param>
        private async void AsyncUpdataCustomerType(object para)
        {
            await Task.Run(async () =>
            {
                try
                {
                    // The payload is the two-element array built by UpdataCustomerType, sent as
                    // its JSON text.
                    var objRet = (JArray)para;
                    // The tags go to the robot server (AddClientSign); the channel lookup that gated them is not in
                    // the first commit.
                    if (objRet != null)
                    {
                        // The result of the post is ignored; any exception it raises is only
                        // logged.
                        HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "AddClientSign", objRet.ToString(), 30000);
                    }
                }
                catch (Exception ex)
                {
                    MyDebug.debug("AsyncUpdataCustomerType", ex);
                }
            });
        }
        #endregion
        #region 另开窗口查看聊天信息(废弃)
        /// <summary>
        /// 另开窗口查看聊天信息(废弃)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OpenBrowser(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            await Task.Run(() =>
            {
                try
                {
                    // The first argument is used directly as the page URL; a missing argument
                    // throws and is logged.
                    string url = e.Arguments[0].ToString();
                    var htmlUI = new HtmlUIForm(url) { Text = "Html Test browser", Left = 0, Top = 0, Width = 600, Height = 500, StartPosition = FormStartPosition.CenterScreen };
                    htmlUI.ShowInTaskbar = false;
                    // Maximizing overrides the position and size set above; those apply only when
                    // the window is restored.
                    htmlUI.WindowState = FormWindowState.Maximized;
                    htmlUI.Show();
                }
                catch (Exception ex)
                {
                    MyDebug.debug("OpenBrowser", ex);
                }
            });
        }
        #endregion
    }
}
