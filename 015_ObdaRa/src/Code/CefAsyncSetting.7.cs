/*
 * Bridges calls from the embedded browser's JavaScript into the desktop application: each handler
 * receives a V8 execute event, checks its first argument and either parses it into a JObject or
 * casts it to a string. The work itself is then wrapped in a lambda and passed to Invoke with the
 * application's main form. Failed checks stop before Invoke and report a message through
 * attention. The handlers share only the instance, and closeWechatQrcode compares an incoming
 * value with the instance's state field.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using System;
using System.Windows.Forms;
using Chromium.Remote.Event;

namespace ObdaRa.Code
{
    public partial class CefAsyncSetting : JSObject
    {
        /// <summary>
        /// Four guards run in order (no argument array, empty array, null first argument,
        /// unparsable JSON), and each ends the handler before any work is queued.
        /// </summary>
        private void getLrToken(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null)
            {
                attention("缺少参数");
                return;
            }

            if (e.Arguments.Length == 0)
            {
                attention("缺少参数");
                return;
            }

            if (IsNull(e.Arguments[0]))
            {
                attention("缺少参数");
                return;
            }

            // The argument is turned into text and parsed by ToJObject; a null result counts as
            // missing input.
            JObject data = e.Arguments[0].ToString().ToJObject();

            if (data == null)
            {
                attention("缺少参数");
                return;
            }

            // The parsed object is captured by the lambda, so GetLrToken receives exactly the data
            // validated above.
            this.Invoke(GetApp().MainForm, () => {
                GetLrToken(data);
            });

        }

        private void toLogin(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null)
            {
                attention("参数错误");
                return;
            }

            if (e.Arguments.Length == 0)
            {
                attention("参数错误");
                return;
            }

            if (IsNull(e.Arguments[0]))
            {
                attention("参数错误");
                return;
            }

            JObject data = e.Arguments[0].ToString().ToJObject();
            if (data == null)
            {
                attention("参数错误");
                return;
            }

            // The order inside the lambda is ToLogin, a log entry, CloseWaiting, then
            // ShowDmsOrder, so the login step runs before any waiting layer is removed.
            this.Invoke(GetApp().MainForm, () =>
            {
                ToLogin(data);

                // Records whether a waiting layer existed just before it is closed.
                Log("KF:是否显示等待层"+ HtmlUI.ExistsCurrentWaiting());

                HtmlUI.CloseWaiting();

                ShowDmsOrder();
            });
        }

        private void getAppId(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null)
            {
                attention("参数错误");
                return;
            }

            if (e.Arguments.Length == 0)
            {
                attention("参数错误");
                return;
            }

            if (IsNull(e.Arguments[0]))
            {
                attention("参数错误");
                return;
            }
            // Unlike the JSON handlers, the first argument is cast straight to a string with no
            // parsing, so any non-null value reaches GetKFList.
            string appId = (string)e.Arguments[0];
            this.Invoke(GetApp().MainForm, () =>
            {
                GetKFList(appId);
            });
        }

        /// <summary>
        /// Takes no arguments and does no validation; every call goes straight to GetAuthPage.
        /// </summary>
        private void refreshKFList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            this.Invoke(GetApp().MainForm, () =>
            {
                GetAuthPage();
            });
        }

        private void setLrToken(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null)
            {
                attention("参数错误");
                return;
            }

            if (e.Arguments.Length == 0)
            {
                attention("参数错误");
                return;
            }

            if (IsNull(e.Arguments[0]))
            {
                attention("参数错误");
                return;
            }

            // The token goes to SetLrToken as a raw string, without JSON parsing or trimming.
            string strToken = (string)e.Arguments[0];
            this.Invoke(GetApp().MainForm, () =>
            {
                this.SetLrToken(strToken);
            });
        }

        /// <summary>
        /// Any arguments sent from the page are ignored.
        /// </summary>
        private void toConfirm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            this.Invoke(GetApp().MainForm, () =>
            {
                GetKFAccountList();
            });
        }

        private void showWechatQrcode(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null)
            {
                attention("参数错误");
                return;
            }

            if (e.Arguments.Length == 0)
            {
                attention("参数错误");
                return;
            }

            if (IsNull(e.Arguments[0]))
            {
                attention("参数错误");
                return;
            }

            JObject data = e.Arguments[0].ToString().ToJObject();
            if (data == null)
            {
                attention("参数错误");
                return;
            }

            this.Invoke(GetApp().MainForm, () => {
                GetQrcodeKF(data);
            });
        }

        private void closeWechatQrcode(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null)
            {
                attention("参数错误");
                return;
            }

            if (e.Arguments.Length == 0)
            {
                attention("参数错误");
                return;
            }

            if (IsNull(e.Arguments[0]))
            {
                attention("参数错误");
                return;
            }

            JObject data = e.Arguments[0].ToString().ToJObject();
            if (data == null)
            {
                attention("参数错误");
                return;
            }

            // The waiting layer closes only when the message carries a non-blank state equal to
            // this.state; any other message does nothing.
            this.Invoke(GetApp().MainForm, () => {
                if (data != null)
                {
                    if (data["state"] != null)
                    {
                        // The state value is normalised by util.NPara before it is checked.
                        string strState = util.NPara(data["state"].ToString());

                        // Trim is used only for the blank test; the comparison below uses strState
                        // as NPara returned it, with ordinal, case-sensitive equality. For
                        // example, if NPara returns "a1 ", it matches only a state of "a1 ", not
                        // "a1".
                        if (strState.Trim().Length > 0)
                        {
                            if (this.state == strState)
                            {
                                // Closing is skipped when no waiting layer is present.
                                if (HtmlUI.ExistsCurrentWaiting())
                                {
                                    HtmlUI.CloseWaiting();
                                }
                            }
                        }

                    }
                }
            });
        }

        private void testCopy(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null)
            {
                attention("参数错误");
                return;
            }

            if (e.Arguments.Length == 0)
            {
                attention("参数错误");
                return;
            }

            if (IsNull(e.Arguments[0]))
            {
                attention("参数错误");
                return;
            }

            // IsNull guards only against a null argument; Clipboard.SetText itself throws
            // ArgumentNullException for null or empty text.
            string strCopy = (string)e.Arguments[0];
            this.Invoke(GetApp().MainForm, () =>
            {
                // WinForms Clipboard calls throw on a non-STA thread; here the call runs inside
                // the Invoke lambda.
                Clipboard.SetText(strCopy);
                attention("复制成功");
            });
        }

        private void selectAccount(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null)
            {
                attention("参数错误");
                return;
            }

            if (e.Arguments.Length == 0)
            {
                attention("参数错误");
                return;
            }

            if (IsNull(e.Arguments[0]))
            {
                attention("参数错误");
                return;
            }

            JObject data = e.Arguments[0].ToString().ToJObject();
            if (data == null)
            {
                attention("参数错误");
                return;
            }

            this.Invoke(GetApp().MainForm, () =>
            {
                // A missing or blank id ends silently, with no message, unlike the outer checks.
                // For example, {"id":"  "} trims to "" and returns.
                if (data["id"] == null)
                {
                    return;
                }
                string strId = data["id"].ToString().Trim();
                if(strId.Length == 0)
                {
                    return;
                }
                // The trimmed id is what SelectAccount receives.
                SelectAccount(strId);
            });

        }

        /// <summary>
        /// Ignores its arguments and calls Logout through the same main-form Invoke as the other
        /// handlers.
        /// </summary>
        private void LogoutAuth(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            this.Invoke(GetApp().MainForm, () =>
            {
                Logout();
            });
        }
    }
}
