using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Chromium.Remote.Event;
using Net.HtmlUI;
using EllaTec.Properties;

namespace EllaTec
{
    public partial class frmMain : HtmlUIForm
    {
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
            this.notifyIcon = new NotifyIcon(this.components);
            this.trayMenu = new ContextMenuStrip(this.components);
            this.menuItem1 = new ToolStripMenuItem();
            this.menuItem2 = new ToolStripMenuItem();
            this.menuItem3 = new ToolStripMenuItem();
            this.separator1 = new ToolStripSeparator();
            this.menuItem4 = new ToolStripMenuItem();
            this.separator2 = new ToolStripSeparator();
            this.menuItem5 = new ToolStripMenuItem();
            this.separator3 = new ToolStripSeparator();
            this.menuItem6 = new ToolStripMenuItem();
            this.timer1 = new Timer(this.components);
            this.timer2 = new Timer(this.components);
            this.timer3 = new Timer(this.components);
            this.trayMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.trayMenu;
            this.notifyIcon.Icon = (Icon)resources.GetObject("notifyIcon.Icon");
            this.notifyIcon.Text = "Main";
            this.notifyIcon.DoubleClick += new EventHandler(this.notifyIcon_DoubleClick);
            this.notifyIcon.MouseClick += new MouseEventHandler(this.notifyIcon_MouseClick);
            this.notifyIcon.MouseDoubleClick += new MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            // 
            // trayMenu
            // 
            this.trayMenu.ImageScalingSize = new Size(15, 15);
            this.trayMenu.Items.AddRange(new ToolStripItem[] {
                this.menuItem1,
                this.menuItem2,
                this.menuItem3,
                this.separator1,
                this.menuItem4,
                this.separator2,
                this.menuItem5,
                this.separator3,
                this.menuItem6});
            this.trayMenu.Name = "trayMenu";
            this.trayMenu.Size = new Size(101, 154);
            // 
            // menuItem1
            // 
            this.menuItem1.Image = Resources.menuItem1;
            this.menuItem1.Name = "menuItem1";
            this.menuItem1.Size = new Size(100, 22);
            this.menuItem1.Tag = "menuItem1";
            this.menuItem1.Text = "menuItem1";
            this.menuItem1.Click += new EventHandler(this.menuItem_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Image = Resources.menuItem2;
            this.menuItem2.Name = "menuItem2";
            this.menuItem2.Size = new Size(100, 22);
            this.menuItem2.Tag = "menuItem2";
            this.menuItem2.Text = "menuItem2";
            this.menuItem2.Click += new EventHandler(this.menuItem_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Image = Resources.menuItem3;
            this.menuItem3.Name = "menuItem3";
            this.menuItem3.Size = new Size(100, 22);
            this.menuItem3.Tag = "menuItem3";
            this.menuItem3.Text = "menuItem3";
            this.menuItem3.Click += new EventHandler(this.menuItem_Click);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            this.separator1.Size = new Size(97, 6);
            // 
            // menuItem4
            // 
            this.menuItem4.Image = (Image)resources.GetObject("menuItem4.Image");
            this.menuItem4.Name = "menuItem4";
            this.menuItem4.Size = new Size(100, 22);
            this.menuItem4.Text = "menuItem4";
            this.menuItem4.ToolTipText = "menuItem4";
            this.menuItem4.Click += new EventHandler(this.menuItem4_Click);
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            this.separator2.Size = new Size(97, 6);
            // 
            // menuItem5
            // 
            this.menuItem5.Image = Resources.menuItem5;
            this.menuItem5.Name = "menuItem5";
            this.menuItem5.Size = new Size(100, 22);
            this.menuItem5.Tag = "menuItem5";
            this.menuItem5.Text = "menuItem5";
            this.menuItem5.Click += new EventHandler(this.menuItem_Click);
            // 
            // separator3
            // 
            this.separator3.Name = "separator3";
            this.separator3.Size = new Size(97, 6);
            // 
            // menuItem6
            // 
            this.menuItem6.Image = Resources.menuItem6;
            this.menuItem6.Name = "menuItem6";
            this.menuItem6.Size = new Size(100, 22);
            this.menuItem6.Tag = "menuItem6";
            this.menuItem6.Text = "menuItem6";
            this.menuItem6.Click += new EventHandler(this.menuItem_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Interval = 5000;
            this.timer2.Tick += new EventHandler(this.timer2_Tick);
            // 
            // timer3
            // 
            this.timer3.Interval = 300000;
            this.timer3.Tick += new EventHandler(this.timer3_Tick);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(896, 474);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(2);
            this.MinimumSize = new Size(806, 445);
            this.Name = "frmMain";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Main";
            this.WindowState = FormWindowState.Maximized;
            this.FormClosing += new FormClosingEventHandler(this.frmMain_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new EventHandler(this.frmMain_Load);
            this.Shown += new EventHandler(this.frmMain_Shown);
            this.Activated += new EventHandler(this.frmMain_Activated);
            this.Deactivate += new EventHandler(this.frmMain_Deactivate);
            this.Resize += new EventHandler(this.frmMain_Resize);
            this.SizeChanged += new EventHandler(this.frmMain_SizeChanged);
            this.trayMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region others

        void OnToggleMaximize(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool isMax = isMaximized;
            if (isMax)
            {
                isMaximized = false;
                // Restores the size and location kept in restoreSize and restoreLocation; it does
                // not change WindowState.
                this.Size = restoreSize;
                this.Location = restoreLocation;
                return;
            }
            else
            {
                SetMax();
            }
        }

        void ActivateMainWindow()
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                // Restores whatever state was stored in lastWindowState rather than Normal, so a
                // window minimized from maximized comes back maximized.
                this.WindowState = lastWindowState;
            }

            if (!this.Focused)
            {
                this.TopMost = true;
                // Toggling TopMost on then off raises the window above others once without leaving
                // it pinned on top; it runs only when the form lacks focus.
                this.TopMost = false;
            }
            EllaTec.Codes.Common.ImportFromDLL.SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
            this.Visible = true;
        }

        void SetMenuVisibility(int a)
        {
            // All three items are reset to visible first, so any value other than 1, 2 or 3 leaves
            // every item shown.
            menuItem1.Visible = menuItem2.Visible = menuItem3.Visible = true;
            if (a == 3)
            {
                menuItem1.Visible = false;
            }
            else if (a == 2)
            {
                menuItem2.Visible = false;
            }
            else if (a == 1)
            {
                menuItem3.Visible = false;
            }
        }

        #endregion
    }
}
