/*
 * Exposes a set of named functions to script running in the Chromium page hosted by frmMain, so
 * that page code can drive the window and reach host-side data. The constructor registers every
 * handler under a script-visible name, and each handler reads its V8 arguments, calls a helper,
 * the form or the static PublicData state, then sets a V8 return value. Window handlers act on the
 * stored parent form. The data handlers translate PublicData fields into strings, booleans or JSON
 * text, and most of them catch exceptions so that the page gets a fallback value.
 */
using System;

using System.Windows.Forms;
using Chromium.Remote;
using ObviNo.Codes.Common;
using Net.HtmlUI;
using Chromium.Remote.Event;
using System.Web;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using static DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Bal
{
    internal class JsFrmMainObject : JSObject
    {
        /// <summary>
        /// Parent form whose WindowState the window handlers change and which supplies local image
        /// selection; maxWindow and minWindow return quietly when it is null.
        /// </summary>
        private frmMain pForm;
        internal JsFrmMainObject(frmMain parentForm)
        {
            pForm = parentForm;
            {
                // Each string is the name page script calls on this object, and the attached
                // handler runs on that call; handlers that never call SetReturnValue give script
                // no explicit result.
                AddFunction("closeWindow").Execute += closeWindow;
                AddFunction("maxWindow").Execute += maxWindow;
                AddFunction("minWindow").Execute += minWindow;
                AddFunction("SelectLocalImageFile").Execute += SelectLocalImageFile;
                AddFunction("OpenBrowser").Execute += OpenBrowser;
                AddFunction("ImageToWxFace").Execute += ImageToWxFace;
                AddFunction("WxFaceToImage").Execute += WxFaceToImage;
                AddFunction("SendOpenFunction").Execute += SendOpenFunction;
                AddFunction("IsAuth").Execute += IsAuth;
                AddFunction("GetTagInfo").Execute += GetTagInfo;
                AddFunction("CompareTag").Execute += CompareTag;
                AddFunction("OpenBroser_Execute").Execute += OpenBroser_Execute;
                AddFunction("IsSeeHistory").Execute += IsSeeHistory;
                AddFunction("GetDateTimeString").Execute += GetDateTimeString;
            }
        }

        private void GetDateTimeString(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Takes no arguments and returns the current local time as text, formatted by the
            // ToDateTimeFormat_YMDHMS_String extension method.
            e.SetReturnValue(CfrV8Value.CreateString(DateTime.Now.ToDateTimeFormat_YMDHMS_String()));
        }


        private void ImageToWxFace(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // With no argument, it returns before setting any value.
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }

            try
            {
                var s2 = e.Arguments[0].ToString();
                // The first argument is converted with ToString rather than StringValue, so
                // non-string script values are accepted; on any exception the error is logged and
                // script receives an empty string.
                e.SetReturnValue(CfrV8Value.CreateString(WXFaceHelper.ReplaceHtmlToWXFace(s2)));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ImageToWxFace");
                e.SetReturnValue(CfrV8Value.CreateString(""));
            }
        }

        private void WxFaceToImage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }

            try
            {
                var s2 = e.Arguments[0].ToString();
                // This is the reverse of ImageToWxFace, and the 22 is passed straight through to
                // the helper.
                e.SetReturnValue(CfrV8Value.CreateString(WXFaceHelper.ReplaceWXFaceToHtml(s2, 22)));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ImageToWxFace");
                e.SetReturnValue(CfrV8Value.CreateString(""));
            }
        }

        private void OpenBroser_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            // Returns silently when there is no argument or its string value is null; the text is
            // URL-decoded before opening, so the page may pass an encoded address.
            if (e.Arguments.Length == 0) return;
            if (e.Arguments[0].StringValue == null) return;

            try
            {
                NetUtil.OpenBrowser(System.Web.HttpUtility.UrlDecode(e.Arguments[0].StringValue));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "OpenBroser_Execute");
            }
        }

        /// <summary>
        /// 比较标签
        /// </summary>
        private void CompareTag(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments == null || e.Arguments.Length == 0)
                {
                    e.SetReturnValue(CfrV8Value.CreateBool(false));
                    return;
                }

                var wxTag = e.Arguments[0].StringValue;
                var tag = e.Arguments[1].StringValue;

                // When exactly one side is empty the tags differ, for example "" against "a"
                // returns true; when both are empty, each split yields [""], the joins match and
                // the result is false.
                if ((wxTag == "" && tag != "") || (wxTag != "" && tag == ""))
                {
                    e.SetReturnValue(CfrV8Value.CreateBool(true));
                    return;
                }

                // Sorting makes the comparison ignore order, for example "b,a" and "a,b" both
                // become "ab", so the method returns false.
                var newWxTag = wxTag.Split(',').ToList().OrderBy(o => o).ToList();

                var newTag = tag.Split(',').ToList().OrderBy(o => o).ToList();


                // Returns true when the sorted tag sets differ and false when they match.
                e.SetReturnValue(CfrV8Value.CreateBool(string.Join("", newWxTag) !=
                                                       string.Join("", newTag)));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CompareTag");
                // Any error is reported to script as "no difference".
                e.SetReturnValue(CfrV8Value.CreateBool(false));
                return;
            }

        }

        private void GetTagInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // A missing TagInfo, or any error while serializing it, yields the empty JSON
                // array "[]"; otherwise the token is written compactly on one line.
                if (PublicData.TagInfo == null)
                {
                    e.SetReturnValue(CfrV8Value.CreateString("[]"));
                    return;
                }

                e.SetReturnValue(CfrV8Value.CreateString(PublicData.TagInfo.ToString(Formatting.None)));
                return;
            }
            catch
            {
                e.SetReturnValue(CfrV8Value.CreateString("[]"));
            }
        }

        private void IsAuth(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jsonObj = new JObject();
            try
            {
                // The site being past due is checked first and wins over admin status, giving
                // IsSuccess 1, then 0 for an admin and 2 otherwise; IsOpen copies
                // PublicData.IsSuccessOpenFunction.
                bool isSitePastDue = PublicData.isSitePastDue;

                if (isSitePastDue)
                {
                    jsonObj.Add("IsSuccess", 1);
                }
                else if (PublicData.IsAdmin)
                {
                    jsonObj.Add("IsSuccess", 0);
                }
                else
                {
                    jsonObj.Add("IsSuccess", 2);
                }
                jsonObj.Add("IsOpen", PublicData.IsSuccessOpenFunction);
            }
            catch
            {
                // The exception path reports the past-due code 1 and IsOpen 0.
                jsonObj.Add("IsSuccess", 1);
                jsonObj.Add("IsOpen", 0);
            }

            e.SetReturnValue(CfrV8Value.CreateString(jsonObj.ToString()));
        }

        private void IsSeeHistory(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string IsSeeHis = PublicData.IsSeeHistory;
            // The result is inverted, so a stored "1" returns false and any other value, including
            // null, returns true.
            if (string.Equals(IsSeeHis, "1"))
            {
                e.SetReturnValue(CfrV8Value.CreateBool(false));
                return;
            }
            else
            {
                e.SetReturnValue(CfrV8Value.CreateBool(true));
            }
        }

        /// <summary>
        /// 获取打开窗口中的图片文件地址
        /// </summary>
        private void SelectLocalImageFile(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Whatever SelectLocalImage returns is passed back as text through its ToString.
            e.SetReturnValue(CfrV8Value.CreateString(pForm.SelectLocalImage().ToString()));
        }

        private void OpenBrowser(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }
            try
            {
                // Behaves like OpenBroser_Execute but also guards against a null argument array,
                // and it logs failures with an empty context string.
                NetUtil.OpenBrowser(System.Web.HttpUtility.UrlDecode(e.Arguments[0].StringValue));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "");
            }
        }

        private void maxWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm == null)
            {
                return;
            }

            // Toggles the window: a maximized window is restored to normal, and any other state is
            // maximized.
            if (pForm.WindowState == FormWindowState.Maximized)
            {
                pForm.WindowState = FormWindowState.Normal;
            }
            else
            {
                pForm.WindowState = FormWindowState.Maximized;
            }
        }

        private void closeWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Application.Exit ends the whole application, not only this form.
            Application.Exit();
        }

        private void minWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                pForm.WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// 发送打开功能
        /// </summary>
        private void SendOpenFunction(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Exactly two arguments are required, the module first and the data second; otherwise
            // an empty string is returned and nothing is sent.
            if (e.Arguments == null || e.Arguments.Length != 2)
            {
                e.SetReturnValue(CfrV8Value.CreateString(""));
                return;
            }

            JObject jsonObj = new JObject();

            // The message combines site and user from PublicData with operation type "3001", and
            // the same code is also passed as the last argument of the send call.
            jsonObj.Add("SiteId", PublicData.SiteID);
            jsonObj.Add("UserID", PublicData.UserID);
            jsonObj.Add("OprtationType", "3001");
            jsonObj.Add("OpenFunctionModule", e.Arguments[0].StringValue);
            jsonObj.Add("OpenFunctionData", e.Arguments[1].StringValue);

            // The compact JSON is sent to the app identified by PublicData.SendAppid under
            // "send_memgroup_selected"; script gets an empty string whatever the send does.
            AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "send_memgroup_selected", jsonObj.ToString(Formatting.None), "3001");

            e.SetReturnValue(CfrV8Value.CreateString(""));
        }
    }
}
