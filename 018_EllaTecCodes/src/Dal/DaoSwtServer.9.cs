/*
 * Sends one URL-encoded command text to a remote server as a form POST and reports whether the
 * reply's "Result" header equals the success string. The signing fields come from the pool sync
 * item, transport errors are retried, and every failure is logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {
        #region 广播发指令
        /// <summary>
        /// Returns false on empty content, repeated HTTP errors, a non-success header or any
        /// exception.
        /// </summary>
        public static bool SendBroadcastCommandMsg(ModSwtPoolSyncItem swtitem, string msgContent)
        {
            bool flag = false;
            int countfail = 0;
            try
            {
                if (string.IsNullOrEmpty(msgContent))
                {
                    ErrorLog.AddLog(string.Format("广播发送指令->{0}<-{1}", msgContent, "内容为空"));
                    return flag;
                }
                msgContent = string.Format("{0}", HttpUtility.UrlEncode(msgContent));

                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;

                string rs2;
                // Allows three attempts at most: countfail goes 0, 1, 2, and the third error logs
                // and returns false.
                while (true)
                {
                    if (countfail > 0)
                    {
                        // The retry marker is posted only on attempts after the first.
                        http.AddPostKey("retry", "");
                    }
                    http.AddPostKey("stringdate", swtitem.StringDateTime);
                    // Drops the first three characters of Signstr; a shorter or null value throws,
                    // and the catch below logs it.
                    http.AddPostKey("signstr", swtitem.Signstr.Remove(0, 3));
                    http.AddPostKey("msid", swtitem.Msid);
                    http.AddPostKey("Action", "msgcontent");
                    http.AddPostKey("dwlrmsgcontent", msgContent);

                    // Domain is appended straight after the page path.
                    rs2 = http.GetUrl(swtitem.SwtIP + "/Aro/ArobotContent.aspx" + swtitem.Domain);
                    if (!http.Error)
                    {
                        break;
                    }
                    if (countfail < 2)
                    {
                        countfail++;
                        continue;
                    }
                    ErrorLog.AddLog(string.Format("解释密文{0}, 获取错误{1}", msgContent, http.ErrorMsg));
                    return flag;
                }

                // Success is judged only by this header, not by the body.
                string rsnew = Convert.ToString(http.Headers["Result"]);
                if (rsnew == "更新成功")
                {
                    flag = true;
                }
                else if (!string.IsNullOrEmpty(rs2) || !string.IsNullOrEmpty(rsnew))
                {
                    // Logged only when the body or the header is non-empty, so a failure where
                    // both are empty returns false without a log entry.
                    ErrorLog.AddLog(string.Format("亲,SWT执行指令失败，返回:{0}->{2}->{1}", msgContent, rsnew, rs2));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(string.Format("广播发送指令->{0}<-首次出错->{1}",
                  msgContent,
                    ex.ToString()));
            }
            return flag;
        }

        #endregion
    }
}
