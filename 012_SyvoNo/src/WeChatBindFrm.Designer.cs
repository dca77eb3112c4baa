namespace SyvoNo
{
    partial class WeChatBindFrm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WeChatBindFrm));
            this.mainPanel = new System.Windows.Forms.Panel();
            this.labTimeTip = new System.Windows.Forms.Label();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.labTip = new System.Windows.Forms.Label();
            this.linkRetry = new System.Windows.Forms.LinkLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsslLink = new System.Windows.Forms.ToolStripStatusLabel();
            this.bgw = new System.ComponentModel.BackgroundWorker();
            this.timeCount = new System.Windows.Forms.Timer(this.components);
            this.mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
            this.mainPanel.Controls.Add(this.linkRetry);
            this.mainPanel.Controls.Add(this.labTip);
            this.mainPanel.Controls.Add(this.labTimeTip);
            this.mainPanel.Controls.Add(this.picIcon);
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(379, 554);
            this.mainPanel.TabIndex = 5;
            // 
            // labTimeTip
            // 
            this.labTimeTip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
            this.labTimeTip.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold);
            this.labTimeTip.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.labTimeTip.Location = new System.Drawing.Point(3, 345);
            this.labTimeTip.Name = "labTimeTip";
            this.labTimeTip.Size = new System.Drawing.Size(376, 15);
            this.labTimeTip.TabIndex = 2;
            this.labTimeTip.Text = "请在60秒内完成扫码";
            this.labTimeTip.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // picIcon
            // 
            this.picIcon.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.picIcon.Image = ((System.Drawing.Image)(resources.GetObject("picIcon.Image")));
            this.picIcon.Location = new System.Drawing.Point(142, 76);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(110, 90);
            this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picIcon.TabIndex = 0;
            this.picIcon.TabStop = false;
            // 
            // labTip
            // 
            this.labTip.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labTip.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.labTip.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.labTip.Location = new System.Drawing.Point(3, 238);
            this.labTip.Name = "labTip";
            this.labTip.Size = new System.Drawing.Size(376, 37);
            this.labTip.TabIndex = 1;
            this.labTip.Text = "正在浏览器中完成微信扫码登录...";
            this.labTip.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // linkRetry
            // 
            this.linkRetry.BackColor = System.Drawing.Color.Transparent;
            this.linkRetry.DisabledLinkColor = System.Drawing.SystemColors.ControlLight;
            this.linkRetry.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.linkRetry.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.linkRetry.LinkArea = new System.Windows.Forms.LinkArea(0, 2);
            this.linkRetry.LinkColor = System.Drawing.SystemColors.ControlLight;
            this.linkRetry.Location = new System.Drawing.Point(0, 392);
            this.linkRetry.Name = "linkRetry";
            this.linkRetry.Size = new System.Drawing.Size(376, 23);
            this.linkRetry.TabIndex = 3;
            this.linkRetry.TabStop = true;
            this.linkRetry.Text = "重试";
            this.linkRetry.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.linkRetry.VisitedLinkColor = System.Drawing.SystemColors.ControlLight;
            this.linkRetry.Click += new System.EventHandler(this.linkRetry_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslLink});
            this.statusStrip1.Location = new System.Drawing.Point(0, 557);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(378, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsslLink
            // 
            this.tsslLink.IsLink = true;
            this.tsslLink.Name = "tsslLink";
            this.tsslLink.Size = new System.Drawing.Size(200, 17);
            this.tsslLink.Text = "如果扫码或显示异常，请点击此处！";
            this.tsslLink.Click += new System.EventHandler(this.tsslLink_Click);
            // 
            // bgw
            // 
            this.bgw.WorkerReportsProgress = true;
            this.bgw.WorkerSupportsCancellation = true;
            this.bgw.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgw_DoWork);
            this.bgw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgw_RunWorkerCompleted);
            // 
            // timeCount
            // 
            this.timeCount.Interval = 1000;
            this.timeCount.Tick += new System.EventHandler(this.timeCount_Tick);
            // 
            // WeChatBindFrm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(378, 579);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.mainPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "WeChatBindFrm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "微信绑定";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Load += new System.EventHandler(this.WeChatBindFrm_Load);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Label labTimeTip;
        private System.Windows.Forms.PictureBox picIcon;
        private System.Windows.Forms.LinkLabel linkRetry;
        private System.Windows.Forms.Label labTip;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsslLink;
        //后台操作对象
        private System.ComponentModel.BackgroundWorker bgw;
        //计时器
        private System.Windows.Forms.Timer timeCount;


    }
}
