/*
 * Handlers for calls from script in a Chromium page; most of them answer through SetReturnValue.
 * Three handlers share one chat folder under SystemPara.LocalDataPath, built from the current chat
 * item's id and deeplinkid. One writes page text into a file named by a new GUID, one returns the
 * files a page at a time with their contents, and one deletes the file whose base name matches its
 * argument. The rest return a JSON object or a boolean, or queue work on the main form through a
 * nested od object. Exceptions are logged with ErrorLog and reported back as values, not thrown
 * into the page.
 */
using Chromium.Event;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using EllaTec.Codes.Bal;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// 删除当前会话目录中的图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Lr14aasdE3W(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Any exception below, including a missing folder or a failed delete, is logged and
            // turned into a fixed error string for the page.
            try
            {
                // Exactly one non-null string argument is required: the base name of the file to
                // delete, without folder or suffix.
                if (e.Arguments.Length != 1 || e.Arguments[0].StringValue == null)
                {
                    e.SetReturnValue(CfrV8Value.CreateString((string)g29ZaMFKE0gw0UNyYBQI(23618)));
                    return;
                }
                // The folder is built the same way as in the save and list handlers. If no chat
                // item matches the current session, reading mi.id throws and the catch block
                // answers.
                ModChatItem mi = AsApplication.ChatList.GetChatItem(AsApplication.CurrentChatInfo.SessionID);
                string folderName = string.Concat(mi.id, g29ZaMFKE0gw0UNyYBQI(6106), mi.deeplinkid, g29ZaMFKE0gw0UNyYBQI(96092));
                string folderPath = string.Concat(SystemPara.LocalDataPath, g29ZaMFKE0gw0UNyYBQI(27296), folderName);
                string fileName = e.Arguments[0].StringValue;
                // GetFiles throws when the folder does not exist. This handler does not create it,
                // so that case ends in the catch block.
                string[] files = Directory.GetFiles(folderPath);
                if (files.Length != 0)
                {
                    foreach (string file in files)
                    {
                        // Only files with one of these four suffixes can be deleted. Other files
                        // are ignored even if their base name matches.
                        if (file.EndsWith((string)g29ZaMFKE0gw0UNyYBQI(238398))
                            || file.EndsWith((string)g29ZaMFKE0gw0UNyYBQI(152642))
                            || file.EndsWith((string)g29ZaMFKE0gw0UNyYBQI(638488))
                            || file.EndsWith((string)g29ZaMFKE0gw0UNyYBQI(335988)))
                        {
                            // The path is cut after the last separator, then everything from the
                            // last suffix marker is dropped. If the marker is absent, LastIndexOf
                            // returns -1, Substring(0, -1) throws and the catch block answers.
                            string name = file.Substring(file.LastIndexOf((string)g29ZaMFKE0gw0UNyYBQI(27296)) + 1);
                            name = name.Substring(0, name.LastIndexOf((string)g29ZaMFKE0gw0UNyYBQI(150676)));
                            // The match is exact and case-sensitive, and the loop stops at the
                            // first delete, so at most one file goes per call.
                            if (fileName == name)
                            {
                                File.Delete(file);
                                break;
                            }
                        }
                    }
                }
                // An empty string means success, also when no file matched and nothing was
                // deleted.
                e.SetReturnValue(CfrV8Value.CreateString(""));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, (string)g29ZaMFKE0gw0UNyYBQI(635626));
                e.SetReturnValue(CfrV8Value.CreateString((string)g29ZaMFKE0gw0UNyYBQI(638502)));
            }
        }

        /// <summary>
        /// Answers with a JSON string of success, msg and result. The first argument is a code that
        /// LrCommonHelper.VerifyChatAndSite turns into a chat item and a site item through out
        /// parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void jGR4aYofyZK(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool success = false;
            string msg = "";
            string result = "";
            JObject response;
            // With no argument, or an empty first argument, the handler sets no return value at
            // all.
            if (e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].StringValue))
            {
                string code = e.Arguments[0].StringValue;
                try
                {
                    ModChatItem chatItemTypePostSite;
                    ModSwtPoolSyncItem siteItem;
                    LrCommonHelper.VerifyChatAndSite(code, out chatItemTypePostSite, out siteItem);

                    var interfaceUrl = "";
                    var siteUrls = "";
                    // The crmsync value 13 and whether the site is a distribution site together
                    // choose one of four interface and site-URL key pairs.
                    // ModChatItem.crmsync/LrCommonHelper.IsDistributionSite stands nowhere: if (chatItemTypePostSite.crmsync == 13)
                    // {
                        // if (LrCommonHelper.IsDistributionSite(chatItemTypePostSite))
                        // {
                            // interfaceUrl = "route_orderno_susi";
                            // siteUrls = "siteurls_susi";
                        // }
                        // else
                        // {
                            // interfaceUrl = "route_orderno";
                            // siteUrls = "siteurls";
                        // }
                    // }
                    // else
                    // {
                        // if (LrCommonHelper.IsDistributionSite(chatItemTypePostSite))
                        // {
                            // interfaceUrl = "route_orderno_zhima";
                            // siteUrls = "siteurls_zhima";
                        // }
                        // else
                        // {
                            // interfaceUrl = "route_orderno_beidou";
                            // siteUrls = "siteurls_beidou";
                        // }

                    // }

                    // LrCommonHelper.GetSiteUrl stands nowhere: result = LrCommonHelper.GetSiteUrl(siteItem, siteUrls, chatItemTypePostSite.AppID.ToString());

                    if (string.IsNullOrEmpty(result))
                    {
                        // LrCommonHelper.CheckRouteSite stands nowhere: LrCommonHelper.CheckRouteSite(string.Concat(g29ZaMFKE0gw0UNyYBQI(638618), interfaceUrl, g29ZaMFKE0gw0UNyYBQI(638628)));
                        LrException.ThrowException(string.Concat(g29ZaMFKE0gw0UNyYBQI(638618), interfaceUrl, g29ZaMFKE0gw0UNyYBQI(638628)));
                    }

                    // The URL is encoded twice before being handed back to the page.
                    // StringExtend stands nowhere: result = StringExtend.Encode(StringExtend.Encode(result));
                    success = true;

                }
                catch (LrException ex)
                {
                    // LrException text reaches the page as msg and is not logged, unlike other
                    // exceptions.
                    msg = ex.ToString();
                }
                catch (Exception ex)
                {
                    // Unexpected exceptions are logged, and the page sees only the generic
                    // LrErrorMsg.Error text.
                    ErrorLog.AddErrorLog(ex, "Htmljs GetRouteUrlForShenGp获取LastMile路单查询接口异常");
                    msg = LrErrorMsg.Error;
                }

                // The object is built after the try block, so the page gets the same three keys on
                // success and on failure, for example success false, msg text, result empty.
                response = new JObject
                {
                    {"success", success },
                    {"msg", new JValue(msg) },
                    {"result", new JValue(result) }
                };
                // Formatting.None gives one compact line, which the page receives as a plain
                // string.
                e.SetReturnValue(CfrV8Value.CreateString(response.ToString(Formatting.None)));
            }
        }

        /// <summary>
        /// （异步回调）查询验证URL所需要的值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void wI54aXGWKiq(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The parameter object gets a reference back to this instance through bkc before it is
            // queued.
            CefAsyncTalk.od o = new CefAsyncTalk.od(); //创建线程参数对象
            o.bkc = this;
            // Without a session id the handler returns with no return value, and nothing is
            // queued.
            if (e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].StringValue))
            {
                return;
            }
            o.sessionid = e.Arguments[0].StringValue;
            // Indexing here assumes the page passes at least three arguments; only the first is
            // checked.
            o.xuniid = e.Arguments[1].StringValue;//设置虚拟ID，线程从这个里面取值
            int timeOut = e.Arguments[2].IntValue;
            // BeginInvoke posts o.bkd to the main form's UI thread and returns at once. This
            // handler ends before bkd runs and sets no return value.
            AsApplication.MainForm.BeginInvoke(new Action(o.bkd));
        }

        /// <summary>
        /// 收件计费器：查询服务商，渠道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void aaM4aUkXv9j(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The page always receives a boolean: false when no chat item has the given session id
            // or when an exception occurs.
            bool result = false;
            try
            {
                // Unlike the folder handlers, the chat is chosen by the session id in the first
                // argument, not by the current chat.
                ModChatItem mi = AsApplication.ChatList.GetChatItem(e.Arguments[0].StringValue);
                if (mi != null)
                {
                    // LrCommonHelper.IsWaybillRecipient_BYElements stands nowhere: result = LrCommonHelper.IsWaybillRecipient_BYElements(mi);

                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "Htmljs查询服务商，渠道异常");
            }
            e.SetReturnValue(CfrV8Value.CreateBool(result));
        }

        /// <summary>
        /// 保存图片到当前会话目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void U2Y4aNrJ5Zx(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Exactly one non-null string argument is required: the text to store.
                if (e.Arguments.Length != 1 || e.Arguments[0].StringValue == null)
                {
                    e.SetReturnValue(CfrV8Value.CreateString((string)g29ZaMFKE0gw0UNyYBQI(23618)));
                    return;
                }

                // The folder rule is the same as in the list and delete handlers. This handler
                // does not create the folder, so WriteAllText throws if no listing has created it
                // yet, and the catch block answers.
                ModChatItem currentChatObj = AsApplication.ChatList.GetChatItem(AsApplication.CurrentChatInfo.SessionID);
                string folderName = string.Concat(currentChatObj.id, g29ZaMFKE0gw0UNyYBQI(6106), currentChatObj.deeplinkid, g29ZaMFKE0gw0UNyYBQI(96092));
                string folderPath = string.Concat(SystemPara.LocalDataPath, g29ZaMFKE0gw0UNyYBQI(27296), folderName);
                string content = e.Arguments[0].StringValue;
                // Format "N" gives 32 hex digits without hyphens. This value becomes the file's
                // base name, and the delete handler compares against it after stripping folder and
                // suffix.
                string fileName = (string)Guid.NewGuid().ToString("N");

                // The text is written only when it contains both markers. Otherwise no file is
                // created, but the new name is still returned.
                if (content.Contains((string)g29ZaMFKE0gw0UNyYBQI(335946)) && content.Contains((string)g29ZaMFKE0gw0UNyYBQI(335972)))
                {
                    // The suffix is the fourth one accepted by the list and delete handlers, so
                    // saved files appear in listings and can be deleted.
                    File.WriteAllText(string.Concat(folderPath, g29ZaMFKE0gw0UNyYBQI(27296), fileName, g29ZaMFKE0gw0UNyYBQI(335988)), content);
                }

                e.SetReturnValue(CfrV8Value.CreateString(fileName));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, (string)g29ZaMFKE0gw0UNyYBQI(635518));
                e.SetReturnValue(CfrV8Value.CreateString((string)g29ZaMFKE0gw0UNyYBQI(638454)));
            }
        }

        /// <summary>
        /// 分页读取当前会话目录中的图片列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void w5T4aR82LQK(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Created before the try block, so a partly built or empty object is still returned
            // after an exception.
            JArray ja = new JArray();
            JObject response = new JObject();
            try
            {
                int pageIndex = e.Arguments[0].IntValue;

                ModChatItem currentChatObj = AsApplication.ChatList.GetChatItem(AsApplication.CurrentChatInfo.SessionID);
                string folderName = string.Concat(currentChatObj.id, g29ZaMFKE0gw0UNyYBQI(6106), currentChatObj.deeplinkid, g29ZaMFKE0gw0UNyYBQI(96092));
                string folderPath = string.Concat(SystemPara.LocalDataPath, g29ZaMFKE0gw0UNyYBQI(27296), folderName);

                response[(string)g29ZaMFKE0gw0UNyYBQI(638470)] = new JValue(folderName);
                response[(string)g29ZaMFKE0gw0UNyYBQI(245366)] = ja;

                // Creating the folder here stops GetFiles from throwing for a chat with no saved
                // files, and lets later saves into it succeed.
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                string[] files = Directory.GetFiles(folderPath);
                if (files.Length != 0)
                {
                    // The skip counts raw folder entries, while the page size counts matching
                    // files. Page 0 stops at 27 items; page n skips indices below 28n-1 and then
                    // takes up to 28. With only matching files, page 0 holds indices 0 to 26, page
                    // 1 starts at 27 (28*1-1) and holds 27 to 54, and page 2 starts at 55.
                    // Non-matching files shift these boundaries.
                    for (int i = 0; i < files.Length; i++)
                    {
                        string file = files[i];
                        if (pageIndex == 0)
                        {
                            if (ja.Count == 27)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (i < pageIndex * 28 - 1)
                            {
                                continue;
                            }
                            if (ja.Count == 28)
                            {
                                break;
                            }
                        }

                        // Only the four suffixes the delete handler accepts are listed. Other
                        // files are skipped but still count toward the skip index.
                        if (file.EndsWith((string)g29ZaMFKE0gw0UNyYBQI(238398))
                            || file.EndsWith((string)g29ZaMFKE0gw0UNyYBQI(152642))
                            || file.EndsWith((string)g29ZaMFKE0gw0UNyYBQI(638488))
                            || file.EndsWith((string)g29ZaMFKE0gw0UNyYBQI(335988)))
                        {
                            string name = file.Substring(file.LastIndexOf((string)g29ZaMFKE0gw0UNyYBQI(27296)) + 1);
                            // The name is stripped the same way as in the delete handler, so a
                            // name the page sends back matches there.
                            name = name.Substring(0, name.LastIndexOf((string)g29ZaMFKE0gw0UNyYBQI(150676)));
                            JObject item = new JObject();
                            item.Add((string)g29ZaMFKE0gw0UNyYBQI(5728), new JValue(name));
                            // Each item carries the name and the whole text of the file, which is
                            // read from disk again on every call.
                            item.Add((string)g29ZaMFKE0gw0UNyYBQI(24260), new JValue((string)File.ReadAllText(file)));
                            ja.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On error, the response keeps whatever was added so far. It stays an empty object
                // if the failure came before the two keys were set.
                ErrorLog.AddErrorLog(ex, (string)g29ZaMFKE0gw0UNyYBQI(635408));
            }
            e.SetReturnValue(CfrV8Value.CreateString(response.ToString(Formatting.None)));
        }
    }
    #region CefAsyncTalk的线程实例类

    public partial class CefAsyncTalk
    {
        /// <summary>
        /// 这个类是传递给异步方法一个实参，格式固定，不能自定义类型。
        /// </summary>
        public class od
        {
            /// <summary>
            /// The handler in this file fills only bkc, sessionid and xuniid; all other string
            /// fields stay null.
            /// </summary>
            public string path;//页面ID
            public string sessionkey;
            public string xuniid;//从页面接收过来的虚拟ID
            public string current_site_id;
            public string sessionid;
            public string order_number;
            public string order_type;
            public string route_code;
            public string route_custid;
            public string bag_code;
            public string codeBizcode;
            public string inputletter_no;
            public string inputweight;
            public string pound_fee;
            public string collect_fee;
            public string compute_fee;
            public string addmony_fee;
            public string jd_fee;
            public string insurance_fee;
            public string longitudelatitude;
            public string nearsitelongitude;
            public string route_orderno;

            /// <summary>   
            /// 这个是线程回调方法的调用类。
            /// </summary>
            public CefAsyncTalk bkc;

            /// <summary>
            /// mvalue and type are not set anywhere in this file and keep their default of 0.
            /// </summary>
            public int mvalue;

            public int type;

            /// <summary>
            /// 这个方法是线程方案要执行的方法体。
            /// </summary>
            public void bkd()
            {
                // worker stands nowhere: bkc.asyncFunCallback(this);
            }
        }
    }
    #endregion
}
