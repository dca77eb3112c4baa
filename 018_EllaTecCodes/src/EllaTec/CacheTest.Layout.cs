using System;
using System.Drawing;
using System.Windows.Forms;

namespace EllaTec
{
    /// <summary>
    /// The window of the debug inspector (frmMain's DebugForm menu): its designer code stands
    /// nowhere, so the controls that CacheTest.cs's handlers use are laid out here. Page 1 lists
    /// the cached chats (query by session id or visitor id, right-click a row for the chat, its
    /// site, or the manual-receive check); page 2 shows the result; the three buttons under the
    /// pages run the operator-status and channel-status tasks and minimize the window.
    /// </summary>
    public partial class CacheTest
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            this.label1 = new Label();
            this.txtSessionId = new TextBox();
            this.label2 = new Label();
            this.txtVisitorId = new TextBox();
            this.button1 = new Button();
            this.dgvChatList = new DataGridView();
            this.txtResult = new TextBox();
            this.contextMenuChat = new ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripMenuItem();
            this.button2 = new Button();
            this.button3 = new Button();
            this.button4 = new Button();
            this.SuspendLayout();

            this.label1.Text = "会话ID";
            this.label1.Location = new Point(8, 12);
            this.label1.AutoSize = true;
            this.txtSessionId.Location = new Point(70, 8);
            this.txtSessionId.Size = new Size(220, 21);
            this.label2.Text = "访客ID";
            this.label2.Location = new Point(300, 12);
            this.label2.AutoSize = true;
            this.txtVisitorId.Location = new Point(360, 8);
            this.txtVisitorId.Size = new Size(220, 21);
            this.button1.Text = "查询";
            this.button1.Location = new Point(590, 6);
            this.button1.Click += new EventHandler(this.btnQuery_Click);
            this.dgvChatList.Location = new Point(8, 36);
            this.dgvChatList.Size = new Size(760, 420);
            this.dgvChatList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dgvChatList.ReadOnly = true;
            this.dgvChatList.AllowUserToAddRows = false;
            this.dgvChatList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvChatList.CellMouseDown += new DataGridViewCellMouseEventHandler(this.dgvChatList_CellMouseDown);

            this.toolStripMenuItem1.Text = "查看会话";
            this.toolStripMenuItem1.Click += new EventHandler(this.menuShowChatItem_Click);
            this.toolStripMenuItem2.Text = "查看站点";
            this.toolStripMenuItem2.Click += new EventHandler(this.menuShowSiteItem_Click);
            this.toolStripMenuItem3.Text = "检查人工接待";
            this.toolStripMenuItem3.Click += new EventHandler(this.menuCheckManualReceive_Click);
            this.contextMenuChat.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItem1, this.toolStripMenuItem2, this.toolStripMenuItem3 });

            this.tabPage1.Text = "会话";
            this.tabPage1.Controls.AddRange(new Control[] { this.label1, this.txtSessionId, this.label2, this.txtVisitorId, this.button1, this.dgvChatList });
            this.txtResult.Multiline = true;
            this.txtResult.ScrollBars = ScrollBars.Both;
            this.txtResult.Dock = DockStyle.Fill;
            this.tabPage2.Text = "结果";
            this.tabPage2.Controls.Add(this.txtResult);
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Size = new Size(784, 490);
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl1.TabPages.AddRange(new TabPage[] { this.tabPage1, this.tabPage2 });

            this.button2.Text = "坐席状态";
            this.button2.Location = new Point(8, 498);
            this.button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.button2.Click += new EventHandler(this.btnOperatorStatus_Click);
            this.button3.Text = "渠道状态";
            this.button3.Location = new Point(90, 498);
            this.button3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.button3.Click += new EventHandler(this.btnQuDaoStatus_Click);
            this.button4.Text = "最小化";
            this.button4.Location = new Point(172, 498);
            this.button4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.button4.Click += new EventHandler(this.btnMinimize_Click);

            this.ClientSize = new Size(784, 530);
            this.Controls.AddRange(new Control[] { this.tabControl1, this.button2, this.button3, this.button4 });
            this.Name = "CacheTest";
            this.Text = "CacheTest";
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
