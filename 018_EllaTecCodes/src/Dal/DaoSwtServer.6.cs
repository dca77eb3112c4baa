/*
 * Talks to an operator server over HTTP on behalf of one pooled sync item: it relays an
 * operator-to-operator chat request, sends a file either by server path or as an upload, and
 * reloads the operator's file list into the item. Each call builds a new wwHttp client with a
 * timeout of 2 and redirects enabled, posts the item's SN as token and a three-character ssid, and
 * targets Host plus an endpoint name plus UrlParams. The chat and send calls read success from a
 * JSON "result" field, while the file-list load reads it from a "result" response header, and only
 * "success" counts. Failures never propagate: they are caught, logged through ErrorLog, and turned
 * into false or an early return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Web;
using EllaTec.Codes.Pool;
using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool OperatoToOperatoChat(ModSwtPoolSyncItem swtitem, string oname, string lng)
        {
            bool issucc = false; string requesturl; string status;
            bool issendsucc = false;
            try
            {
                wwHttp client = new wwHttp();
                client.Timeout = 2;
                client.EnableRedirect = true;
                client.AddPostKey("token", swtitem.SN);
                client.AddPostKey("ouid", swtitem.UserID);
                client.AddPostKey("oname", oname);
                // Substring(0, 3) throws when SiteId is shorter than three characters. The exception
                // is caught below, so the call just returns false.
                client.AddPostKey("ssid", swtitem.SiteId.Substring(0, 3));
                client.AddPostKey("lng", lng);
                requesturl = swtitem.Host + "/OperatoToOperato?" + swtitem.UrlParams;
                string resText = client.GetUrl(requesturl);
                // A transport failure is turned into an exception so it reaches the same
                // log-and-return-false path as a parse failure.
                if (client.Error) { throw new Exception(client.ErrorMsg); }
                status = BelnoRix.ToJObject(resText, true).Value<string>("result");
                // Any result other than exactly "success" (case-sensitive) leaves issucc false.
                issendsucc = status == "success";
                if (!issendsucc) { return issucc; }
                issucc = true;
            }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, "DaoSwtServer.OperatoToOperatoChat"); }
            return issucc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SendFile(ModSwtPoolSyncItem swtitem, string sessionid, string note, string filepath, bool isserverfile, ref string resultSendFile)
        {
            bool issucc = false; wwHttp client = null; StringBuilder sb = null; string requesturl = string.Empty; string status = string.Empty;
            // sb collects a trace of the call; it is written out only on failure or when
            // SystemPara.IsDebug is set.
            sb = new StringBuilder("[SendFile]");
            sb.Append(string.Format("[sessionid][{0}] [filepath][{1}] [isserverfile][{2}]", sessionid, filepath, isserverfile));
            try
            {
                // Cleared first so the caller never sees a value it passed in if the call fails
                // before a response arrives.
                resultSendFile = string.Empty;
                FileInfo fileInfo = new FileInfo(filepath);
                // Only the file name is kept, so sources from different folders with the same name
                // map to one local path.
                // LrCommonHelper.GetUploadCacheDir stands nowhere: string localfile = LrCommonHelper.GetUploadCacheDir(swtitem.Ouid, swtitem.Ssid) + fileInfo.Name;
                // The copy is made only when the operator folder has no file of that name. A
                // different file with the same name is never overwritten, and the stale copy
                // stays.
                // LrCommonHelper.GetUploadCacheDir stands nowhere: if (!File.Exists(localfile))
                // {
                //     File.Copy(filepath, localfile, true);
                // }
                client = new wwHttp();
                client.Timeout = 2;
                client.EnableRedirect = true;
                client.AddPostKey("token", swtitem.SN);
                // Server-file mode posts only the path string as a form field; no file content is
                // uploaded.
                if (isserverfile)
                {
                    client.AddPostKey("sessionid", sessionid);
                    client.AddPostKey("oname", swtitem.UserID);
                    client.AddPostKey("note", note);
                    // Remove(3) keeps the first three characters, the same prefix the chat call
                    // sends; a SiteId too short for it throws and the call returns false.
                    client.AddPostKey("ssid", swtitem.SiteId.Remove(3));
                    client.AddPostKey("filepath", filepath);
                    requesturl = swtitem.Host + "/SendFile?" + swtitem.UrlParams;
                    resultSendFile = client.GetUrl(requesturl);
                }
                else
                {
                    // Local-file mode attaches the file under the field briretro_file, and the
                    // other values travel in the query string instead of form fields.
                    client.PostMode = 2;
                    bool sendsucc = client.AddPostFile("briretro_file", filepath);
                    // A false return from AddPostFile aborts before any request is made.
                    if (!sendsucc) { throw new Exception(client.ErrorMsg); }
                    // The tick count makes each upload URL distinct.
                    requesturl = swtitem.Host + "/SendFile?" + swtitem.UrlParams
                        + "&t=" + DateTime.Now.Ticks.ToString()
                        + "&ouid=" + swtitem.UserID
                        + "&ssid=" + swtitem.SiteId.Remove(3)
                        + "&note=" + note
                        + "&sessionid=" + sessionid;
                    resultSendFile = client.GetUrl(requesturl);
                }
                // Appended before the error check so the trace holds the URL and raw response even
                // when the client reports an error.
                sb.Append("[requesturl]" + requesturl);
                sb.Append("[resultSendFile]" + resultSendFile);
                if (client.Error) { throw new Exception(client.ErrorMsg); }
                status = BelnoRix.ToJObject(resultSendFile, true).Value<string>("result");
                if (status == "success")
                {
                    issucc = true;
                }
                else
                {
                    sb.Append("[status]" + status);
                }
            }
            catch (Exception e)
            {
                sb.Append("[exception]" + e.ToString());
                ErrorLog.AddErrorLog(e, "DaoSwtServer.SendFile");
            }
            // Successful calls stay silent unless debug is on; failures log the whole trace,
            // including exception text.
            if (!issucc || SystemPara.IsDebug)
            {
                ErrorLog.AddLog(sb.ToString());
            }
            return issucc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadOperatorFiles(object para)
        {
            try
            {
                // para must be a JObject carrying ssid and usessionid; any other type throws
                // InvalidCastException, which is only logged.
                JObject json = (JObject)para;
                string sessionid = BelnoRix.ToObjectString(json["ssid"]);
                string usessionid = BelnoRix.ToObjectString(json["usessionid"]);
                // With no matching pooled item nothing is requested and no list is touched.
                ModSwtPoolSyncItem item = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(sessionid, usessionid);
                if (item == null)
                {
                    return;
                }
                wwHttp client = new wwHttp();
                client.Timeout = 2;
                client.EnableRedirect = true;
                // Here ssid is cut from the session id rather than from SiteId, and oname carries
                // usessionid.
                client.AddPostKey("ssid", sessionid.Remove(3));
                client.AddPostKey("oname", usessionid);
                client.AddPostKey("token", item.SN);
                StreamReader reader = client.GetUrlStream(item.Host + "/LoadOperatorFiles?" + item.UrlParams);
                if (client.Error) { return; }
                // Success is read from a response header, not from the body, because the body is
                // the list itself and is read through jieya_Stream.
                string status = client.Headers["result"];
                if (status != "success") { return; }
                // Cleared only after success is confirmed, so a failed request keeps the old
                // entries; an exception while parsing leaves the list partly filled.
                item.SwtChangYongFileList.Clear();
                MemoryStream stream = client.jieya_Stream(reader, false);
                StreamReader sr = new StreamReader(stream);
                string line;
                string[] array;
                string filesize;
                while ((line = sr.ReadLine()) != null)
                {
                    // Each line holds space-separated Base64 fields: name, size in bytes, remote
                    // flag. Lines with fewer than three fields are skipped.
                    array = line.Split(' ');
                    if (array.Length <= 2)
                    {
                        continue;
                    }
                    filesize = StringUtil.Base64Decode(array[1]);
                    // More than three characters switches to KB with two decimals. For example,
                    // "512" gives "512B" and "1536" gives 1536/1024 = 1.5, so "1.5KB". "1000"
                    // gives 0.98KB, so 1000 to 1023 bytes show as under 1 KB.
                    if (filesize.Length > 3)
                    {
                        decimal size = Convert.ToDecimal(filesize) / 1024;
                        size = Math.Round(size, 2);
                        filesize = size.ToString() + "KB";
                    }
                    else
                    {
                        filesize = filesize + "B";
                    }
                    ModSwtChangYongFileItem fileitem = new ModSwtChangYongFileItem() { FileName = StringUtil.Base64Decode(array[0]), FileSizeString = filesize, IsRemote = BelnoRix.ToBool(StringUtil.Base64Decode(array[2])) };
                    item.SwtChangYongFileList.Add(fileitem);
                }
                sr.Close();
                stream.Close();
            }
            catch (Exception e)
            {
                // The log entry includes the whole para text, so the failing session ids appear in
                // it.
                ErrorLog.AddErrorLog(e, "LoadOperatorFiles.LoadOperatorFiles," + BelnoRix.ToObjectString(para));
            }
        }
    }
}
