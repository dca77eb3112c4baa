/*
 * Serves the HTML page's requests about the keyword customer columns, starts a data sync with
 * another window through WM_COPYDATA, and reports progress, errors and sync state back to the page
 * through jsexecuter. The column setting is one string of two groups: column numbers, then talk
 * types, with a one-byte separator between groups and another between items.
 * GetKeywordCustomerColumn reads this setting and EditKeywordCustomerColumn overwrites it with
 * whatever the page sends. Sync status replies use the "save_date_control_result" channel with a
 * text prefix or keyword that the page tells apart.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium.Event;
using Chromium.Remote.Event;
using Chromium.Remote;
using Newtonsoft.Json;
using CymeRia.Code;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Drawing;
using System.Text;
using System.Data;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetKeywordCustomerColumn(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Talk types from the second group; they are handed to GetChatKindItem for every chat
            // kind.
            List<int> listTalkType = new List<int>();
            byte[] btByte = new byte[1];
            btByte[0] = 8;
            // Both separators are single characters decoded from one byte each with code page
            // 1252.
            string strItemSplit = System.Text.Encoding.GetEncoding(1252).GetString(btByte);
            btByte[0] = 27;
            string strGroupSplit = System.Text.Encoding.GetEncoding(1252).GetString(btByte);
            List<int> list = new List<int>();
            Dictionary<int, string> dicResult = new Dictionary<int, string>();

            string strColumn = Properties.Settings.Default.KeywordCustomerColumn;
            if (!string.IsNullOrEmpty(strColumn))
            {
                // Only a value with exactly two groups is parsed; any other shape leaves both
                // lists empty, since defaults apply only to an empty setting.
                string[] arrGroup = strColumn.Split(strGroupSplit.ToCharArray());
                if (arrGroup.Length == 2)
                {
                    string[] arrColumn = arrGroup[0].Split(strItemSplit.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    foreach (string strValue in arrColumn)
                    {
                        int intValue;
                        if (!int.TryParse(strValue, out intValue))
                        {
                            continue;
                        }
                        // Keeps columns 1 to 16 and drops repeats, so items "3", "3", "20" give
                        // just [3].
                        if (intValue > 0 && intValue < 17 && !list.Contains(intValue))
                        {
                            list.Add(intValue);
                        }
                    }

                    string[] arrTalkType = arrGroup[1].Split(strItemSplit.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (arrTalkType.Length != 0)
                    {
                        foreach (string strTalkType in arrTalkType)
                        {
                            int intTalkType;
                            // A talk type that fails to parse is still added, as 0, because
                            // TryParse leaves the out value at 0.
                            int.TryParse(strTalkType, out intTalkType);
                            listTalkType.Add(intTalkType);
                        }
                    }
                }
            }
            else
            {
                // An empty setting falls back to columns 1 through 10.
                list.Add(1);
                list.Add(2);
                list.Add(3);
                list.Add(4);
                list.Add(5);
                list.Add(6);
                list.Add(7);
                list.Add(8);
                list.Add(9);
                list.Add(10);
            }

            if (PublicClass.chatkinds.Length > 0)
            {
                // Entries look like "key,name" joined by '|'; entries with fewer than two fields
                // are skipped, an unparsable key becomes 0, and the first entry for a key wins.
                string[] chatkindsarr = PublicClass.chatkinds.Split('|');
                if (chatkindsarr.Length != 0)
                {
                    foreach (string strChatKind in chatkindsarr)
                    {
                        string[] tssp = strChatKind.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (tssp.Length >= 2)
                        {
                            int intKey;
                            int.TryParse(tssp[0], out intKey);
                            string strName = tssp[1].Trim();
                            if (!dicResult.ContainsKey(intKey))
                            {
                                dicResult.Add(intKey, strName);
                            }
                        }
                    }
                }
            }

            // Reply shape is "keywordcustomercolumn/" + chat kinds joined by '|' + "&" + columns
            // sorted ascending, so columns {5,2} end as "2|5".
            string chatKindsStr = String.Join("|", dicResult.Select(hh => GetChatKindItem(hh, listTalkType)));
            string strJson = "keywordcustomercolumn/" + chatKindsStr + "&" + String.Join("|", list.OrderBy(p => p).Select(p => p.ToString()));
            jsexecuter("get_column_result", strJson);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EditKeywordCustomerColumn(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string strValue = "";
            // With no argument an empty string is saved, which makes the next read fall back to
            // the default columns.
            var isExistsValue = e.Arguments.Length != 0;
            if (isExistsValue)
            {
                strValue = e.Arguments[0].ToString();
            }
            // The value is saved to local settings and then to the user config for the current
            // website id.
            Properties.Settings.Default.KeywordCustomerColumn = strValue;
            Properties.Settings.Default.Save();
            PublicClass.SaveUserConfig(PublicClass.websiteid);
        }
        #region 执行查询任务
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncLRData(DateTime dtStart, DateTime dtEnd)
        {
            int hWnd = 0;
            // An empty application name or a window that is not found leaves hWnd at 0, and the
            // sync is finished at once.
            if (PublicClass.LRApplicationName.Length > 0)
            {
                hWnd = FindWindow(null, PublicClass.LRApplicationName);
            }
            if (hWnd == 0)
            {
                FinishSyncLRData();
            }
            else
            {
                // Message text is "Start/" + start ticks + "|" + end ticks.
                string strMsg = $"Start/{dtStart.Ticks.ToString()}|{dtEnd.Ticks.ToString()}";
                byte[] btByte = Encoding.Default.GetBytes(strMsg);
                COPYDATASTRUCT cds;
                cds.dwData = (IntPtr)100;
                cds.lpData = strMsg;
                // Byte count uses Encoding.Default plus one for a terminating zero.
                cds.cbData = btByte.Length + 1;
                SendMessage(hWnd, WM_COPYDATA, 0, ref cds);
            }
            // Sent in both branches, so when no window is found the page gets "FinishSyncLRData"
            // before "SyncLRData".
            jsexecuter("save_date_control_result", "SyncLRData");
        }

        /// <summary>
        /// 同步完成之后调用
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FinishSyncLRData()
        {
            // Clears m_bIsSyncLRData before telling the page the sync has ended.
            m_bIsSyncLRData = false;
            jsexecuter("save_date_control_result", "FinishSyncLRData");
        }
        /// <summary>
        /// 刷新进度信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshProgressBar(int nFileCount, int nDownloadFileCount,string strDate)
        {
            // Percentage of downloaded files: 30 of 120 gives 25, sent as "25.00"; it is capped at
            // 100, and a zero count on either side sends "0".
            double per = 0;
            if (nFileCount > 0 && nDownloadFileCount > 0)
            {
                per = Convert.ToDouble(nDownloadFileCount) / nFileCount * 100;
            }
            if (per > 100)
            {
                per = 100;
            }
            string strPer = per > 0 ? per.ToString("0.00") : "0";
            // Downloaded count comes first, so the reply reads "refreshprogressbar/25.00|30/120|"
            // + date.
            string strFormat = "{1}/{0}|{2}";
            string strper = string.Format(strFormat, nFileCount.ToString(), nDownloadFileCount.ToString(), strDate);
            jsexecuter("save_date_control_result", $"refreshprogressbar/{strPer}|{strper}");
        }
        #endregion
        /// <summary>
        /// 释放资源
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Releases the designer components container before the base form's cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region HtmlUI生成的代码

        /// <summary>
        /// HtmlUI Initialize Component
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLRReport));
            this.bgw_analysis = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            this.bgw_analysis.WorkerReportsProgress = true;
            this.bgw_analysis.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgw_fluxAnalysis_DoWork);
            this.bgw_analysis.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgw_fluxAnalysis_RunWorkerCompleted);
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1312, 872);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Size = new System.Drawing.Size(1327, 738);
            this.Name = "frmLRReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "接待数据查询工具";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frmLRReport_Load);
            this.ResumeLayout(false);
        }
        #endregion
        #region 钩子事件
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowErrorMessage(string strErrorMsg)
        {
            // Error text is appended unchanged after the "exceptionmsg/" prefix.
            jsexecuter("save_date_control_result", $"exceptionmsg/{strErrorMsg}");
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StopHook()
        {
            // Any exception from stopping the hook is swallowed, and AfterHookStopped is then not
            // queued.
            try
            {
                PublicClass.StopHook();
                // BeginInvoke queues AfterHookStopped on the form's UI thread without waiting for
                // it to run.
                this.BeginInvoke(new Action(AfterHookStopped));
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
