using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec
{
    public class frmMessageNotice : Form
    {
        private int lastLocationX;
        private int lastLocationY;
        private frmMain frmMain_1;
        /// <summary>
        ///代码组件设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        ///检查位置的定时器
        /// </summary>
        private Timer timer1;
        private Panel form;
        private Panel pnlTitle;
        private Label label1;
        private FlowLayoutPanel LayoutPanel;
        private Panel dlPanel;
        private LinkLabel lblPromptBox;

        [DllImport("user32", EntryPoint = "AnimateWindow")]
        private static extern bool AnimateWindow(IntPtr hwnd, int dwTime, int dwFlags);

        public frmMessageNotice(frmMain frmmain)
        {
            InitializeComponent();
            frmMain_1 = frmmain;
            Visible = false;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Rebuilds the list first so Height is final before the vertical position is computed
            // from it.
            IsHaveNew();
            Point point = Cursor.Position;
            int x = point.X - Width / 2;
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            int y = workingArea.Bottom - Height;
            Location = new Point(x, y);
        }

        public void ShowPosition()
        {
            try
            {
                // Records where the pointer was when the pop-up was requested. The timer only
                // tests an axis after the pointer has moved along it, so the pop-up does not hide
                // at once when the pointer starts outside it.
                lastLocationX = Cursor.Position.X;
                lastLocationY = Cursor.Position.Y;
                // IsHaveNew rebuilds the list, so a visible pop-up is not rebuilt or moved under
                // the pointer.
                if (!Visible)
                {
                    if (IsHaveNew())
                    {
                        Point point = Cursor.Position;
                        // Centres the pop-up horizontally on the pointer and rests its bottom edge
                        // on the primary screen's working area, above the taskbar.
                        int x = point.X - Width / 2;
                        Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
                        int y = workingArea.Bottom - Height;
                        Location = new Point(x, y);
                        Visible = true;
                        Show();
                    }
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "frmMessageNotice.ShowPosition");
            }
        }

        private bool IsHaveNew()
        {
            bool isHaveNew;
            try
            {
                LayoutPanel.Controls.Clear();
                int totalCount = 0;
                // Newest first: the shared list is reversed before taking three, so the pop-up
                // shows the three most recent notices marked IsNew, not the oldest.
                List<ModSwtNoticeMsgItem> noticeList = AsApplication.NoticeMsgList.GetList().Where(o => o.IsNew).Reverse().Take(3).ToList();
                for (int i = 0; i < noticeList.Count; i++)
                {
                    // Redundant with Take(3) while the list is capped at three, but it keeps the
                    // panel at no more than three items if the cap above is ever raised.
                    if (LayoutPanel.Controls.Count == 3)
                    {
                        break;
                    }
                    ModSwtNoticeMsgItem notice = noticeList[i];
                    ModChatItem chatItem = AsApplication.ChatList.GetChatItem(notice.SessionID);
                    // Notices whose chat is gone or has no session are skipped silently; they stay
                    // in the shared list and are not counted in the title total.
                    if (chatItem == null || string.IsNullOrEmpty(chatItem.SessionID))
                    {
                        continue;
                    }
                    ModSwtPoolSyncItem syncItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId);
                    // A notice shows only when its task still exists and the chat passes
                    // IsShowChat for it; otherwise it is dropped without being removed from the
                    // list.
                    if (syncItem == null || !chatItem.IsShowChat(syncItem, true, false))
                    {
                        continue;
                    }

                    // Each notice type is gated by its own per-account notify-icon flash setting,
                    // so turning the setting off hides that kind of notice here too. Types with no
                    // branch pass through ungated.
                    if (notice.NoticeType == EnumSwtNoticeMsgType.NewVisitors)
                    {
                        if (!syncItem.SwtSettingInfo.Remind_NewVisitor_NotifyIconFlash)
                        {
                            continue;
                        }
                    }
                    else if (notice.NoticeType == EnumSwtNoticeMsgType.NewChats)
                    {
                        if (!syncItem.SwtSettingInfo.Remind_NewChat_NotifyIconFlash)
                        {
                            continue;
                        }
                    }
                    else if (notice.NoticeType == EnumSwtNoticeMsgType.NewClientInfos)
                    {
                        if (!syncItem.SwtSettingInfo.Remind_GuestMsg_NotifyIconFlash)
                        {
                            continue;
                        }
                    }
                    else if (notice.NoticeType == EnumSwtNoticeMsgType.NewTransfers || notice.NoticeType == EnumSwtNoticeMsgType.NewooChats)
                    {
                        if (!syncItem.SwtSettingInfo.Remind_Transfer_NotifyIconFlash)
                        {
                            continue;
                        }
                    }

                    int noReadCount = chatItem.MsgList.GetNoReadCount();
                    // The title total adds unread counts only from notices that survive every
                    // filter, so it can be lower than the true unread count of all chats.
                    totalCount += noReadCount;

                    string lastMsg;
                    string lastTime;
                    chatItem.GetLastInfo(out lastMsg, out lastTime, 1, false);
                    // WeChat bodies that begin with a media tag are replaced by a short bracketed
                    // label before truncation, so the tag text is never shown cut off.
                    if (chatItem.AppType == EnumAppType.WeChat)
                    {
                        if (lastMsg.StartsWith("[img]"))
                        {
                            lastMsg = "[图片]";
                        }
                        else if (lastMsg.StartsWith("[voice]") || lastMsg.StartsWith("[audio]"))
                        {
                            lastMsg = "[语音]";
                        }
                        else if (lastMsg.StartsWith("[video]"))
                        {
                            lastMsg = "[视频]";
                        }
                        else if (lastMsg.StartsWith("[file]") || lastMsg.StartsWith("[doc]"))
                        {
                            lastMsg = "[文件]";
                        }
                        else if (lastMsg.StartsWith("[location]"))
                        {
                            lastMsg = "[位置]";
                        }
                        else if (lastMsg.StartsWith("[link]"))
                        {
                            lastMsg = "[链接]";
                        }
                    }
                    // Caps the preview at 8 characters plus "...", for example a 12-character
                    // message becomes its first 8 characters followed by "...". This runs before
                    // the type-specific labels below, which are not truncated.
                    if (lastMsg.Length > 8)
                    {
                        lastMsg = lastMsg.Substring(0, 8) + "...";
                    }

                    // For new chats, transfers and visitors the preview is replaced by a status
                    // line, for example "新对话：3条未读", or the no-unread text when the count is 0.
                    if (notice.NoticeType == EnumSwtNoticeMsgType.NewChats)
                    {
                        lastMsg = "新对话：" + (noReadCount == 0 ? "无未读消息" : noReadCount.ToString() + "条未读");
                    }
                    else if (notice.NoticeType == EnumSwtNoticeMsgType.NewooChats)
                    {
                        lastMsg = "新转接：" + (noReadCount == 0 ? "无未读消息" : noReadCount.ToString() + "条未读");
                    }
                    else if (notice.NoticeType == EnumSwtNoticeMsgType.NewVisitors)
                    {
                        lastMsg = "新访客：" + (noReadCount == 0 ? "无未读消息" : noReadCount.ToString() + "条未读");
                    }
                    // An empty preview only reaches this point for types that are not relabelled
                    // above; such notices are skipped.
                    if (string.IsNullOrEmpty(lastMsg))
                    {
                        continue;
                    }

                    string sourceName = chatItem.GetSourceType();
                    // Logs the raw source name once per day before the switch overrides it for
                    // known app types. Unknown types keep the GetSourceType value.
                    EllaTec.Codes.Common.ErrorLog.AddLogOneDay(string.Format("消息提醒来源：{0}，AppType：{1}", sourceName, chatItem.AppType));
                    switch (chatItem.AppType)
                    {
                        case EnumAppType.LKB:
                            sourceName = "LKB";
                            break;
                        case EnumAppType.WKB:
                            sourceName = "WKB";
                            break;
                        case EnumAppType.WB:
                            sourceName = "WB";
                            break;
                        case EnumAppType.BDMA:
                            sourceName = "百度MA";
                            break;
                        case EnumAppType.BDTG:
                            sourceName = "百度推广";
                            break;
                        case EnumAppType.WeChat:
                            sourceName = "微信";
                            break;
                        case EnumAppType.ByteDanceTG:
                            sourceName = "巨量推广";
                            break;
                        case EnumAppType.SouGouTG:
                            sourceName = "搜狗推广";
                            break;
                        case EnumAppType.ALiOcpcTG:
                            sourceName = "阿里推广";
                            break;
                        case EnumAppType.TG360:
                            sourceName = "360推广";
                            break;
                    }

                    string visitorName;
                    if (chatItem.AppType == EnumAppType.WeChat)
                    {
                        visitorName = chatItem.GetCName();
                    }
                    else
                    {
                        visitorName = chatItem.SwtVisitorInfo.CName;
                    }

                    // Badge text is capped, so 150 unread shows as "99+". The chat item is kept in
                    // Tag so the click handler can open it.
                    MessageNoticeItem messageNoticeItem = new MessageNoticeItem(visitorName, sourceName, lastMsg, noReadCount > 99 ? "99+" : noReadCount.ToString());
                    messageNoticeItem.Tag = chatItem;
                    messageNoticeItem.Click += item_Click;
                    messageNoticeItem.MouseEnter += item_MouseEnter;
                    messageNoticeItem.MouseLeave += item_MouseLeave;
                    LayoutPanel.Controls.Add(messageNoticeItem);
                    // The first item resets the form to its base height of 110 and the list to 41.
                    // Each later item grows both by its own height, so the pop-up fits one to
                    // three rows.
                    if (LayoutPanel.Controls.Count == 1)
                    {
                        Height = 110;
                        LayoutPanel.Height = 41;
                    }
                    else
                    {
                        Height = Height + messageNoticeItem.Height;
                        LayoutPanel.Height = LayoutPanel.Height + messageNoticeItem.Height;
                    }
                }
                label1.Text = string.Format("消息({0})", totalCount);
                isHaveNew = LayoutPanel.Controls.Count > 0;
            }
            catch (Exception ex2)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex2, "frmMessageNotice.IsHaveNew");
                isHaveNew = false;
            }
            return isHaveNew;
        }

        private void item_Click(object object_0, EventArgs eventArgs_0)
        {
            try
            {
                MessageNoticeItem messageNoticeItem = object_0 as MessageNoticeItem;
                ModChatItem chatItem = messageNoticeItem.Tag as ModChatItem;
                this.frmMain_1.ShowForm();
                JObject jobject = new JObject();
                jobject.Add("AppType", (int)chatItem.AppType);
                jobject.Add("AppID", chatItem.AppID);
                jobject.Add("Operator", chatItem.Operator);
                jobject.Add("Status", (int)chatItem.Status);
                jobject.Add("SessionID", chatItem.SessionID);
                // Notices for this session are cleared before the chat opens, so the same notice
                // does not appear again on the next rebuild.
                AsApplication.NoticeMsgList.ClearBySessionID(chatItem.SessionID, "");
                // Opens the chat in the main window's page, passing the chat identifiers as a JSON
                // object argument.
                this.frmMain_1.ExecuteJavascript("openChat(" + jobject.ToString() + ");");
                Hide();
            }
            catch (Exception tg)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(tg, "XavItem.CkClickDataChatMessageNotice");
            }
        }

        private void item_MouseLeave(object object_0, EventArgs eventArgs_0)
        {
            MessageNoticeItem messageNoticeItem = object_0 as MessageNoticeItem;
            messageNoticeItem.BackColor = Color.White;
        }

        private void item_MouseEnter(object object_0, EventArgs eventArgs_0)
        {
            MessageNoticeItem messageNoticeItem = object_0 as MessageNoticeItem;
            messageNoticeItem.BackColor = Color.FromArgb(226, 226, 226);
        }

        /// <summary>
        /// 定时器Tick事件 - 鼠标移出窗体范围时隐藏
        /// </summary>
        private void timer1_Tick(object object_0, EventArgs eventArgs_0)
        {
            // Runs every 300 ms. Each axis is checked only after the pointer has left the X or Y
            // it had when shown, and the pop-up hides once the pointer is outside the form's
            // bounds on that axis.
            Point point = Cursor.Position;
            if (point.X != this.lastLocationX)
            {
                if (Cursor.Position.X < Location.X || Cursor.Position.X > Location.X + Width)
                {
                    Visible = false;
                    Hide();
                }
            }
            point = Cursor.Position;
            if (point.Y != this.lastLocationY)
            {
                if (Cursor.Position.Y < Location.Y || Cursor.Position.Y > Location.Y + Height)
                {
                    Visible = false;
                    Hide();
                }
            }
        }

        private void form_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, form.ClientRectangle, Color.FromArgb(200, 200, 200), 1, ButtonBorderStyle.Solid,
                Color.FromArgb(200, 200, 200), 1, ButtonBorderStyle.Solid, Color.FromArgb(200, 200, 200), 1, ButtonBorderStyle.Solid,
                Color.FromArgb(200, 200, 200), 1, ButtonBorderStyle.Solid);
        }

        private void dlPanel_Paint(object sender, PaintEventArgs e)
        {
            // Draws only a one-pixel grey top edge, separating the link bar from the list; the
            // other sides have width 0.
            ControlPaint.DrawBorder(e.Graphics, dlPanel.ClientRectangle, Color.LightSeaGreen, 0, ButtonBorderStyle.Solid,
                Color.FromArgb(200, 200, 200), 1, ButtonBorderStyle.Solid, Color.LightSeaGreen, 0, ButtonBorderStyle.Solid,
                Color.LightSeaGreen, 0, ButtonBorderStyle.Solid);
        }

        /// <summary>
        ///清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///设计器支持所需的方法 - 不要
        ///使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            timer1 = new System.Windows.Forms.Timer(components);
            form = new System.Windows.Forms.Panel();
            pnlTitle = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            LayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            dlPanel = new System.Windows.Forms.Panel();
            lblPromptBox = new System.Windows.Forms.LinkLabel();
            form.SuspendLayout();
            pnlTitle.SuspendLayout();
            dlPanel.SuspendLayout();
            SuspendLayout();
            //
            // timer1
            //
            timer1.Enabled = true;
            timer1.Interval = 300;
            timer1.Tick += new System.EventHandler(timer1_Tick);
            //
            // form
            //
            form.Controls.Add(pnlTitle);
            form.Controls.Add(LayoutPanel);
            form.Controls.Add(dlPanel);
            form.Dock = System.Windows.Forms.DockStyle.Fill;
            form.Location = new System.Drawing.Point(0, 0);
            form.Margin = new System.Windows.Forms.Padding(0);
            form.Name = "form";
            form.Padding = new System.Windows.Forms.Padding(1);
            form.Size = new System.Drawing.Size(265, 110);
            form.TabIndex = 0;
            form.Paint += new System.Windows.Forms.PaintEventHandler(form_Paint);
            //
            // pnlTitle
            //
            pnlTitle.BackColor = System.Drawing.Color.FromArgb(240, 244, 253);
            pnlTitle.Controls.Add(label1);
            pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            pnlTitle.Location = new System.Drawing.Point(1, 1);
            pnlTitle.Name = "label2";
            pnlTitle.Size = new System.Drawing.Size(263, 30);
            pnlTitle.TabIndex = 7;
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
            label1.ForeColor = System.Drawing.Color.Black;
            label1.Location = new System.Drawing.Point(5, 5);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(90, 20);
            label1.TabIndex = 1;
            label1.Text = "消息";
            //
            // LayoutPanel
            //
            LayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            LayoutPanel.Location = new System.Drawing.Point(1, 40);
            LayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            LayoutPanel.Name = "LayoutPanel";
            LayoutPanel.Size = new System.Drawing.Size(263, 36);
            LayoutPanel.TabIndex = 6;
            //
            // dlPanel
            //
            dlPanel.Controls.Add(lblPromptBox);
            dlPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            dlPanel.Location = new System.Drawing.Point(1, 75);
            dlPanel.Name = "dlPanel";
            dlPanel.Size = new System.Drawing.Size(263, 34);
            dlPanel.TabIndex = 5;
            dlPanel.Paint += new System.Windows.Forms.PaintEventHandler(dlPanel_Paint);
            //
            // lblPromptBox
            //
            lblPromptBox.AutoSize = true;
            lblPromptBox.Font = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
            lblPromptBox.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            lblPromptBox.LinkColor = System.Drawing.Color.FromArgb(10, 123, 255);
            lblPromptBox.Location = new System.Drawing.Point(184, 8);
            lblPromptBox.Name = "lblPromptBox";
            lblPromptBox.Size = new System.Drawing.Size(69, 20);
            lblPromptBox.TabIndex = 0;
            lblPromptBox.TabStop = true;
            lblPromptBox.Text = "忽略全部";
            lblPromptBox.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(lblPromptBox_LinkClicked);
            //
            // frmMessageNotice
            //
            AutoScaleDimensions = new System.Drawing.SizeF(8f, 15f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(265, 110);
            Controls.Add(form);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "frmMessageNotice";
            ShowInTaskbar = false;
            Text = "frmMessageNotice";
            TopMost = true;
            Load += new System.EventHandler(Form_Load);
            form.ResumeLayout(false);
            pnlTitle.ResumeLayout(false);
            pnlTitle.PerformLayout();
            dlPanel.ResumeLayout(false);
            dlPanel.PerformLayout();
            ResumeLayout(false);
        }

        private void lblPromptBox_LinkClicked(object object_0, LinkLabelLinkClickedEventArgs linkLabelLinkClickedEventArgs_0)
        {
            try
            {
                // Dismisses every notice in the shared list, including ones the filters above kept
                // out of view.
                AsApplication.NoticeMsgList.Clear();
                Hide();
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "lblPromptBox_LinkClicked");
            }
        }
    }
}
