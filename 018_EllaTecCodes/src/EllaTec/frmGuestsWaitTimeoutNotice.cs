using System;
using System.Drawing;
using System.Windows.Forms;

namespace EllaTec
{
    /// <summary>
    /// The notice that frmMain.AlertGuestsTimeout opens when the page reports visitors waiting
    /// too long for an agent: a small window at the bottom right of the working area, on top of the
    /// others; a click on it brings the main window forward and closes it.
    /// </summary>
    public class frmGuestsWaitTimeoutNotice : Form
    {
        private readonly frmMain mainForm;
        private Label lblNotice;

        public frmGuestsWaitTimeoutNotice(frmMain mainForm)
        {
            this.mainForm = mainForm;
            this.InitializeComponent();
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            this.Location = new Point(workingArea.Right - this.Width, workingArea.Bottom - this.Height);
            this.Show();
        }

        private void Notice_Click(object sender, EventArgs e)
        {
            this.mainForm.ShowForm();
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblNotice = new Label();
            this.SuspendLayout();
            this.lblNotice.Dock = DockStyle.Fill;
            this.lblNotice.TextAlign = ContentAlignment.MiddleCenter;
            this.lblNotice.Text = "访客等待超时";
            this.lblNotice.Click += new EventHandler(this.Notice_Click);
            this.ClientSize = new Size(260, 90);
            this.Controls.Add(this.lblNotice);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "frmGuestsWaitTimeoutNotice";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "等待坐席";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
