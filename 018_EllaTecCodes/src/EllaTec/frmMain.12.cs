/*
 * Handles update downloads and calls from the main form's HTML page. _UpdateKit picks an update
 * archive from configuration, downloads it on a worker thread and writes the outcome into the page
 * through script. The API methods read named properties from the page's argument object and hand
 * their work to new threads.
 */
using Dapper;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes;
namespace EllaTec
{
    public partial class frmMain : HtmlUIForm
    {
        private void _UpdateKit(string Url, string GUID, string Model)
        {
            try
            {
                string fileName = @"WeekTools\WeekTools.zip";
                // The settings are checked in order, so when FileZone and isTest are both 1 the
                // test archive wins.
                if (BelnoRix.ToInt(System.Configuration.ConfigurationManager.AppSettings["FileZone"]) == 1)
                {
                    fileName = @"WeekTools\WeekTools88.zip";
                }
                if (BelnoRix.ToInt(System.Configuration.ConfigurationManager.AppSettings["isTest"]) == 1)
                {
                    fileName = @"WeekTools\WeekTools-Test.zip";
                }
                string sourceUrl = Url + "?Model=" + Model + "&GUID=" + GUID + "&fileName=" + fileName + "&down=down";

                new Thread(delegate ()
                {
                    if (string.IsNullOrEmpty(fileName))
                    {
                        return;
                    }
                    string tempFile;
                    bool dlResult = FileUtil.DownLoadFile(sourceUrl, fileName, out tempFile);

                    // The download result only chooses which status text is written into the page
                    // element updateTile.
                    if (dlResult)
                    {
                        ExecuteJavascript("updateTile.innerText = '系统自动更新成功';", "");
                    }
                    else
                    {
                        ExecuteJavascript("updateTile.innerText = '自动更新失败';", "");
                    }
                }).Start();
            }
            catch (Exception ex)
            {
                // Only failures while building the request and starting the thread reach this log,
                // because the download runs outside this try.
                ErrorLog.AddLog("更新异常" + ex.StackTrace);
            }
        }

        [ApiMethod]
        public void SendOthersTemplate(object obj)
        {
            // Appending an empty string turns the property value into text, and a null value
            // becomes empty text.
            string nid = obj.GetType().GetProperty("nid").GetValue(obj, null) + "";
            string data = obj.GetType().GetProperty("data").GetValue(obj, null) + "";
            bool isTest = BelnoRix.ToInt(System.Configuration.ConfigurationManager.AppSettings["isTest"]) == 1;
            {
                // The first send always runs with false as the last argument, and the switch item
                // is fetched again for each send.
                var swtItem = DaoServiceCenter.getZoosSwitchForArchiveKeeping();
                new Thread(() => DaoServiceCenter.SendOthersTemplate(swtItem, nid, data, isTest, false)).Start();
            }
            if (!isTest)
            {
                // Outside test mode a second send follows with true, and this sleep holds the
                // calling thread for three seconds first.
                Thread.Sleep(3000);
                var swtItem = DaoServiceCenter.getZoosSwitchForArchiveKeeping();
                new Thread(() => DaoServiceCenter.SendOthersTemplate(swtItem, nid, data, isTest, true)).Start();
            }
        }


        [ApiMethod]
        public void CpCidToClipboard(object obj)
        {
            string txt = obj.GetType().GetProperty("cid").GetValue(obj, null) + "";
            Thread thread = new Thread(delegate ()
            {
                Clipboard.SetText(txt);
            });
            // Clipboard access needs a single-threaded apartment, so the copy runs on its own STA
            // thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

    }
}
