/*
 * Exposes two JavaScript functions to the embedded Chromium page for reading and saving a list of
 * environment pictures kept in the site parameter "logopath". InitLogoFrm fetches that parameter
 * from the service and passes the raw JSON reply to the iframe's InitPhoto. SetEnvironmentPic
 * takes a JSON string array from the page and uploads each data-URL entry through UploadImg. It
 * keeps other entries as existing URLs and writes the pipe-joined result back. Both handlers hide
 * the page controls first and show them again in a finally block, so every exit restores them,
 * including early returns and exceptions.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model.Jsons.SetCompanyInfo;
using IxreDor.Model.Jsons.UploadImage;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace IxreDor.BusinessLogic
{
    /// <summary>
    /// A JSObject, so its registered functions can be called from page script; results reach the
    /// page only through ExecuteJavascript calls.
    /// </summary>
    public class SetEnvironmentPictures : JSObject
    {
        /// <summary>
        /// The owning form, whose Chromium control carries every script call back into the page and
        /// into the frame named iframe1.
        /// </summary>
        private frmMain pForm;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SetEnvironmentPictures(frmMain parentForm)
        {
            pForm = parentForm;
            // These strings are the function names that page script calls, so renaming one breaks
            // the caller.
            base.AddFunction("SetEnvironmentPic").Execute += new CfrV8HandlerExecuteEventHandler(SetEnvironmentPic);
            base.AddFunction("InitLogoFrm").Execute += InitFrm;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                pForm.Chromium.ExecuteJavascript("SetCtrlValue('hide');");
                string[] p_strTypes = new string[] { "logopath" };
                // Asks the service for the "logopath" value of the current site; the reply is JSON
                // text with a "success" flag.
                string parameter =ServiceHelper.GetParameter(PublicData.Instance.InitData.WebSiteID,p_strTypes);
                JObject json = (JObject)JsonConvert.DeserializeObject(parameter);
                if (Convert.ToBoolean(json["success"]))
                {
                    // The whole reply text is spliced in as the argument, so InitPhoto receives
                    // the parsed object, not a string. On a false flag nothing is sent.
                    pForm.Chromium.Browser.GetFrame("iframe1").ExecuteJavaScript("InitPhoto("+ parameter + ");");
                }
            }
            catch (Exception eex)
            {
                ErrorLog.AddDebug("InitLogoFrm",eex);
            }
            finally
            {
                pForm.Chromium.ExecuteJavascript("SetCtrlValue('show');");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetEnvironmentPic(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            pForm.Chromium.ExecuteJavascript("SetCtrlValue('hide');");
            // These default to five null slots. With no argument the loop writes five empty
            // entries, "||||" trims to "", and logopath is saved empty.
            string[] strBase64 = new string[5];
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                string strParseJson =((object)e.Arguments[0]).ToString();
                // Expects a JSON array of strings; each entry is either a data URL or an existing
                // URL, and both end in a "^" suffix.
                strBase64 = JsonConvert.DeserializeObject<string[]>(strParseJson);
            }
            string paths = string.Empty;
            // There is one output slot per input position, so empty inputs still keep their place
            // in the saved list.
            string[] imgurl =new string[5];
            try
            {

                for (int i = 0; i < strBase64.Count(); i++)
                {
                    if (!string.IsNullOrWhiteSpace(strBase64[i]))
                    {
                        // Only the first four characters choose the branch; an entry shorter than
                        // that throws and ends in the catch below.
                        string strsubstring = strBase64[i].Substring(0, 4);

                        if (strsubstring.Equals("data"))
                        {
                            string serverPath = string.Empty;
                            string fileex = "";
                            int it = strBase64[i].LastIndexOf("^");

                            // The suffix is cut from the last "^" to the end and keeps the caret.
                            // For example, "data:image/png;base64,AAAA^.png" gives fileex "^.png"
                            // and leaves "data:image/png;base64,AAAA".
                            fileex = strBase64[i].Substring(it, strBase64[i].Length - it);
                            strBase64[i] = strBase64[i].Substring(0, it);

                        int eqIndex = strBase64[i].IndexOf(",");
                            // Everything after the first comma is the base64 payload, "AAAA" in
                            // the example; the data-URL header is dropped.
                            string strHeader = strBase64[i].Substring(eqIndex+1);
                            bool result = UploadImg(strHeader, fileex, out serverPath);
                            if (result)
                            {
                                imgurl[i] = serverPath;
                            }
                            else
                            {
                                // One failed upload abandons the whole save: logopath is not
                                // written, the iframe gets an empty result, and the finally block
                                // still shows the controls.
                                pForm.Chromium.Browser.GetFrame("iframe1").ExecuteJavaScript("InitPhoto(" + JsonConvert.SerializeObject("" )+ ");");
                                return;
                            }
                        }
                        else
                        {
                            // Existing entries carry the same "^" suffix, which is cut off so that
                            // only the URL is stored; an entry without "^" makes Substring throw
                            // and is reported by the catch.
                            int it = strBase64[i].LastIndexOf("^");
                            strBase64[i] = strBase64[i].Substring(0, it);
                            imgurl[i] = strBase64[i];
                        }
                    }
                    else
                    {
                        imgurl[i] = "";
                    }
                }

                if (imgurl.Count() > 0)
                {
                    foreach (string p in imgurl)
                    {
                        if (string.IsNullOrWhiteSpace(p))
                        {
                            // Empty slots still add a separator to keep positions. For example,
                            // "u1","","u3","","" builds "u1||u3|||".
                            paths = paths +"" + "|";
                        }
                        else
                        {
                            paths = paths + p + "|";
                        }

                    }

                    // TrimEnd strips every trailing separator, so the example is saved as
                    // "u1||u3": inner empty slots survive, trailing ones are lost.
                    var list = new List<SetParameterInfoTypeAndValue>();
                    list.Add(
                        new SetParameterInfoTypeAndValue()
                        {
                            key = "logopath",
                            value = paths.TrimEnd('|'),
                        }
                        );

                    var SetParameterRquestModels = new SetParameterRquestModel()
                    {
                        siteid = PublicData.Instance.InitData.WebSiteID,
                        settings = list
                    };

                    // Saves the joined list under "logopath" for the current site; the page learns
                    // the outcome only from the InitPhoto argument.
                    var models = ServiceHelper.SetParameter(SetParameterRquestModels);
                    if (models.success)
                    {
                        pForm.Chromium.Browser.GetFrame("iframe1").ExecuteJavaScript("InitPhoto(" + JsonConvert.SerializeObject("success") + ");");
                    }
                    else
                    {
                        pForm.Chromium.Browser.GetFrame("iframe1").ExecuteJavaScript("InitPhoto(" + JsonConvert.SerializeObject("" )+ ");");

                    }
                }
            }
            catch (Exception eex)
            {
                ErrorLog.AddDebug("SetEnvironmentPic", eex);
                // Any exception in parsing, uploading or saving is logged and reported to the
                // iframe the same way as a failed save.
                pForm.Chromium.Browser.GetFrame("iframe1").ExecuteJavaScript("InitPhoto(" + JsonConvert.SerializeObject("" )+ ");");

            }
            finally
            {
                pForm.Chromium.ExecuteJavascript("SetCtrlValue('show');");

            }
        }

        /// <summary>
        /// Uploads one base64 payload for the current site and turns the returned relative path
        /// into a URL under the QuickApp server. It returns false with an empty serverPath on a
        /// failed result or on a logged exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UploadImg(string imgBase64, string fileex, out string serverPath)
        {
            try
            {
                // fileex arrives exactly as cut by SetEnvironmentPic, caret included.
                var result = ServiceHelper.UploadImg(fileex, PublicData.Instance.InitData.WebSiteID, imgBase64);
                // Each upload call that returns blocks this thread for 500 ms before its result is
                // checked, so several data URLs add that delay once each.
                System.Threading.Thread.Sleep(500);
                if (result.success)
                {
                    // The path is made one level deeper and then prefixed: "../house/a.png"
                    // becomes QuickApp_Server_URL + "/QuickAppServices/../../house/a.png".
                    result.imgurl = result.imgurl.Replace("../house", "../../house");
                    serverPath = PublicData.Instance.InitData.QuickApp_Server_URL+"/QuickAppServices/" + result.imgurl;
                    return true;
                }
                else
                {
                    serverPath = "";
                    return false;
                }

            }
            catch (Exception ex)
            {
                serverPath = "";
                ErrorLog.AddDebug("SaveImg", ex);
                return false;
            }

            finally
            {
            }
        }

        /// <summary>
        /// Lets the user pick several image files and encodes each one to base64. It always returns
        /// true, whether or not the dialog was confirmed, and disposes the dialog after it closes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChooseImgFile(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Multiselect = true;
            dlg.Filter = "image file(*.bmp,*.jpg,*.jpeg,*.gif,*.png)|*.bmp;*.jpg;*.jpeg;*.gif;*.png";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string[] f = dlg.FileNames;
                string[] paths = new string[f.Length];
                string[] paths64 = new string[f.Length];
                JObject result = new JObject(new JProperty("result", "OK"),
                    new JProperty("msg", ""));
                for (int i = 0; i < paths.Count(); i++)
                {
                    string fileName = Path.GetFullPath(f[i]);
                    FileInfo info = new FileInfo(fileName);
                    long length = info.Length;
                    // The size is checked before reading; an oversize file sends an empty
                    // InitPhoto result to the iframe and is skipped while the rest are still
                    // processed.
                    if (length > 30721111)
                    {
                        pForm.Chromium.Browser.GetFrame("iframe1").ExecuteJavaScript("InitPhoto(" + JsonConvert.SerializeObject(""  )+ ");");
                        continue;
                    }
                    string base64pic = FileToBase64(fileName);
                    paths64[i] = base64pic;
                }
            }
            dlg.Dispose();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FileToBase64(string filepath)
        {
            string s = "";
            FileStream fs = null;
            //创建文件流   
            try
            {
                FileInfo info = new FileInfo(filepath);
                fs = new FileStream(filepath, FileMode.Open);
                byte[] bytes = new byte[info.Length];
                //读入字节   
                int n1 = fs.Read(bytes, 0, bytes.Length);
                fs.Flush();
                if (n1 > 0)
                    s = Convert.ToBase64String(bytes);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("FileToBase64", ex);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            return s;
        }

    }
}
