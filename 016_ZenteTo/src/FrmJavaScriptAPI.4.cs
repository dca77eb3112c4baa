/*
 * Handles calls from a JavaScript-facing form. Two methods show a save-file dialog and store the
 * chosen path, and three methods exchange automatic-reply data with a remote service. The three
 * service methods follow one flow: parse the JSON in args[1], pick the service domain from
 * PublicData.ConfigWeibo when the session names an account, and gzip the cleaned JSON into a post
 * field. They then post it through wwHttp to a URL formatted with that domain and unpack the
 * reply. Each returns a JObject holding a method-specific tag under one key and, under another,
 * either the service reply or a serialized error object.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using ZenteTo.Common;

namespace ZenteTo
{
    internal partial class FrmJavaScriptAPI
    {
        /// <summary>
        /// Seeds a save dialog with the given name and the extension string from ol99ukmDA(13120).
        /// The argument is cast to string, so any other object type throws InvalidCastException
        /// before the dialog opens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InvokeMethod(object objDefaultName)
        {
            string strFileName = (string)objDefaultName;
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.FileName = strFileName;
            saveDialog.DefaultExt = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13120);
            // Any dialog result other than OK, such as cancelling or closing the window, returns
            // early, so SaveExcelFilePath keeps whatever value it held before.
            bool confirmed = saveDialog.ShowDialog() == DialogResult.OK;
            if (!confirmed)
                return;
            SaveExcelFilePath = saveDialog.FileName;
        }

        /// <summary>
        /// Same pattern as InvokeMethod, but it uses the extension from ol99ukmDA(13210) and writes
        /// SaveHtmlFilePath only when the user confirms with OK.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OpenSaveHtmlDialog(object objDefaultName)
        {
            string strFileName = (string)objDefaultName;
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.FileName = strFileName;
            saveDialog.DefaultExt = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13210);
            bool confirmed = saveDialog.ShowDialog() == DialogResult.OK;
            if (!confirmed)
                return;
            SaveHtmlFilePath = (string)saveDialog.FileName;
        }

        /// <summary>
        /// Resolves the service domain, posts the session JSON to PublicData.AutoMsgRuleAPI and
        /// returns the reply tagged with ol99ukmDA(13252). Every path, including thrown exceptions,
        /// ends in a result object rather than propagating an error to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetAutoReplyList(List<string> args)
        {
            JObject result = new JObject();
            try
            {
                // Only the second list element is read. A list with fewer than two items throws
                // ArgumentOutOfRangeException, which the catch below turns into the error result
                // with the ol99ukmDA(1866) message.
                JObject jsessionmsg = JObject.Parse(args[1]);
                wwHttp handler = new wwHttp();
                string serviceDomain = (string)PublicData.MainServiceDomin;
                // If the session JSON lacks this field, the indexer yields null and ToString
                // throws, landing in the catch. An empty value skips the lookup and keeps
                // PublicData.MainServiceDomin as the domain.
                if (!string.IsNullOrEmpty(jsessionmsg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(10042)].ToString()))
                {
                    JObject config = null;
                    // Compares the string form of each ConfigWeibo entry's ol99ukmDA(10031) field
                    // with the session's ol99ukmDA(10042) value. Only the first match is used
                    // later, so entries that appear further down the list are ignored.
                    var matches = PublicData.ConfigWeibo.Where(item => item[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(10031)].ToString() == jsessionmsg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(10042)].ToString()).ToArray();
                    if (matches != null && matches.Length > 0)
                    {
                        config = matches[0];
                    }
                    // A match qualifies only if its ol99ukmDA(4064) field is non-empty, and the
                    // domain is then read from its ol99ukmDA(4032) field. For example, session
                    // value "a" matching an entry with "a" and a non-empty 4064 field yields that
                    // entry's 4032 value; with no match the method logs and returns.
                    if (config != null && !string.IsNullOrEmpty(ConvertTo.ToObjectString(config[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4064)])))
                    {
                        serviceDomain = config[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4032)].ToString();
                    }
                    else
                    {
                        // ConfigErrLog receives this method's tag and the whole session JSON. The
                        // early return means no HTTP request is made when no qualifying config is
                        // found.
                        ConfigErrLog(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13252), jsessionmsg.ToString());
                        JObject msg = new JObject();
                        msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1764)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1776);
                        msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1788)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4130);
                        result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13252);
                        // The error payload is msg serialized to text with every occurrence of the
                        // ol99ukmDA(1834) string removed. It goes under the same key that carries
                        // the service reply on success, so callers read one field either way.
                        result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = msg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1834), "");
                        return result;
                    }
                }
                string postData = System.Web.HttpUtility.UrlEncode(GzipHelper.GZipCompressString(jsessionmsg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2822), "").Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2828), "")));
                // A new wwHttp is built for each call, so the mode, timeout and post keys set here
                // cannot leak into other requests.
                handler.PostMode = 2;
                handler.KeepAlive = false;
                handler.Timeout = 300;
                handler.AddPostKey(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1564), "");
                handler.AddPostKey(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13288), postData);
                // PublicData.AutoMsgRuleAPI is used as a format string whose {0} placeholder
                // receives the resolved domain.
                string response = System.Web.HttpUtility.UrlDecode(handler.GetUrl(string.Format((string)PublicData.AutoMsgRuleAPI, (object)serviceDomain)));
                // After decompression the ol99ukmDA(13314) substring is removed. An empty string
                // after this step counts as failure and produces the ol99ukmDA(4158) message.
                response = GzipHelper.GZipDecompressString(response).Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13314), "");
                if (!string.IsNullOrEmpty(response))
                {
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13252);
                    // Non-empty replies pass through RestoreWBEmoji before being handed back to
                    // the caller.
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = common.WeiboEmoji.RestoreWBEmoji(response);
                }
                else
                {
                    JObject msg = new JObject();
                    msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1764)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1776);
                    msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1788)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4158);
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13252);
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = msg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1834), "");
                }
            }
            catch (Exception ex)
            {
                JObject msg = new JObject();
                msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1764)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1776);
                msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1788)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1866);
                result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13252);
                result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = msg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1834), "");
                // Only ex.Message is logged here, whereas SetAutoReplyList logs ex.ToString() with
                // the stack trace.
                Loger.ErrLog(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13322), ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Shares GetAutoReplyList's domain lookup, error shapes and messages, with
        /// ol99ukmDA(13400) as its tag, but posts to PublicData.GetAutoMsgArticlesAndImagesAPI with
        /// different transport settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetAutoMsgArticlesAndImages(List<string> args)
        {
            JObject result = new JObject();
            try
            {
                JObject jsessionmsg = JObject.Parse(args[1]);
                string serviceDomain = (string)PublicData.MainServiceDomin;
                if (!string.IsNullOrEmpty(jsessionmsg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(10042)].ToString()))
                {
                    JObject config = null;
                    var matches = PublicData.ConfigWeibo.Where(item => item[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(10031)].ToString() == jsessionmsg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(10042)].ToString()).ToArray();
                    if (matches != null && matches.Length > 0)
                    {
                        config = matches[0];
                    }
                    if (config != null && !string.IsNullOrEmpty(ConvertTo.ToObjectString(config[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4064)])))
                    {
                        serviceDomain = config[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4032)].ToString();
                    }
                    else
                    {
                        ConfigErrLog(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13400), jsessionmsg.ToString());
                        JObject msg = new JObject();
                        msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1764)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1776);
                        msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1788)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4130);
                        result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13400);
                        result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = msg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1834), "");
                        return result;
                    }
                }
                string postData = GzipHelper.GZipCompressString(jsessionmsg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2822), "").Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2828), ""));
                ((wwHttp)http).PostMode = 0;
                ((wwHttp)http).KeepAlive = false;
                ((wwHttp)http).Timeout = 90;
                ((wwHttp)http).AddPostKey(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1564), "");
                ((wwHttp)http).AddPostKey(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(3296), postData);
                string response = System.Web.HttpUtility.UrlDecode(((wwHttp)http).GetUrl(string.Format((string)PublicData.GetAutoMsgArticlesAndImagesAPI, (object)serviceDomain)));
                // Unpacks the reply the same way as GetAutoReplyList: decompress, then strip the
                // ol99ukmDA(13314) substring, with an empty result treated as failure.
                response = GzipHelper.GZipDecompressString(response).Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13314), "");
                if (!string.IsNullOrEmpty(response))
                {
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13400);
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = common.WeiboEmoji.RestoreWBEmoji(response);
                }
                else
                {
                    JObject msg = new JObject();
                    msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1764)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1776);
                    msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1788)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4158);
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13400);
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = msg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1834), "");
                }
            }
            catch (Exception ex)
            {
                JObject msg = new JObject();
                msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1764)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1776);
                msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1788)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1866);
                result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13400);
                result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = msg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1834), "");
                // Logs only the exception message under this method's own log tag.
                Loger.ErrLog(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13458), ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Sends an edited copy of the session JSON to PublicData.AutoMsgRuleAPI, tagged with
        /// ol99ukmDA(13558). Before serializing, it rewrites the nested items in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject SetAutoReplyList(List<string> args)
        {
            JObject result = new JObject();
            try
            {
                wwHttp handler = new wwHttp();
                JObject jsessionmsg = JObject.Parse(args[1]);
                JObject data = new JObject();
                data[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(3284)] = (string)PublicData.LrID;
                data[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4268)] = jsessionmsg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(10042)];
                string serviceDomain = (string)PublicData.MainServiceDomin;
                if (!string.IsNullOrEmpty(jsessionmsg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(10042)].ToString()))
                {
                    JObject config = null;
                    // Logs the number of ConfigWeibo entries under this method's tag before the
                    // lookup runs.
                    Loger.Debug(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13558), PublicData.ConfigWeibo.Count.ToString());
                    var matches = PublicData.ConfigWeibo.Where(item => item[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(10031)].ToString() == jsessionmsg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(10042)].ToString()).ToArray();
                    if (matches != null && matches.Length > 0)
                    {
                        config = matches[0];
                    }
                    if (config != null && !string.IsNullOrEmpty(ConvertTo.ToObjectString(config[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4064)])))
                    {
                        serviceDomain = config[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4032)].ToString();
                    }
                    else
                    {
                        ConfigErrLog(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13558), jsessionmsg.ToString());
                        JObject msg = new JObject();
                        msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1764)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1776);
                        msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1788)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4130);
                        result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13558);
                        result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = msg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1834), "");
                        return result;
                    }
                }
                handler.PostMode = 2;
                handler.KeepAlive = false;
                handler.Timeout = 300;
                handler.AddPostKey(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1564), "");
                foreach (JObject item in jsessionmsg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(5902)][btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13594)][btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13618)])
                {
                    AddImgToPostFile(item, handler);
                    ReplaceEmoji(item);
                }
                string content = jsessionmsg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2822), "").Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2828), "");
                // ReplaceHtmlTag with mode 0 runs on the whole JSON text after the two substrings
                // are removed and before compression.
                content = CommonClass.ReplaceHtmlTag(content, 0);
                string postData = System.Web.HttpUtility.UrlEncode(GzipHelper.GZipCompressString(content));
                // The payload key is added only after the loop, so it carries the fully edited
                // JSON.
                handler.AddPostKey(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13288), postData);
                string response = System.Web.HttpUtility.UrlDecode(handler.GetUrl(string.Format((string)PublicData.AutoMsgRuleAPI, (object)serviceDomain)));
                // Unlike the two getters, this reply is neither stripped of the ol99ukmDA(13314)
                // substring nor passed through RestoreWBEmoji. It is returned exactly as
                // decompressed.
                response = GzipHelper.GZipDecompressString(response);
                if (!string.IsNullOrEmpty(response))
                {
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13558);
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = response;
                }
                else
                {
                    JObject msg = new JObject();
                    msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1764)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1776);
                    msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1788)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(4158);
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13558);
                    result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = msg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1834), "");
                }
            }
            catch (Exception ex)
            {
                JObject msg = new JObject();
                msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1764)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1776);
                msg[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1788)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1866);
                result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1492)] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13558);
                result[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1822)] = msg.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1834), "");
                // ex.ToString() is logged here, so the stack trace is recorded along with the
                // message.
                Loger.ErrLog(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13638), ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Rewrites the ol99ukmDA(778) field through RestoreWBEmoji only when the ol99ukmDA(5058)
        /// field exactly equals the ol99ukmDA(2026) string, using an ordinal, case-sensitive
        /// comparison. A missing 5058 field, or a missing 778 field on a matching item, throws
        /// NullReferenceException, which reaches SetAutoReplyList's catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReplaceEmoji(JObject item)
        {
            if (string.Equals(item[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(5058)].ToString(), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2026)))
            {
                item[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(778)] = common.WeiboEmoji.RestoreWBEmoji(item[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(778)].ToString());
            }
        }
    }
}
