using System.Drawing;
using System.Windows.Forms;

namespace EllaTec
{
    /// <summary>
    /// One row of the new-message pop-up (frmMessageNotice): visitor, source, last message and the
    /// unread count. The pop-up keeps the chat in Tag and handles Click and the hover colour.
    /// </summary>
    public class MessageNoticeItem : UserControl
    {
        private Label lblName;
        private Label lblSource;
        private Label lblMessage;
        private Label lblCount;

        public MessageNoticeItem(string visitorName, string sourceName, string lastMsg, string noReadCount)
        {
            this.InitializeComponent();
            this.lblName.Text = visitorName;
            this.lblSource.Text = sourceName;
            this.lblMessage.Text = lastMsg;
            this.lblCount.Text = noReadCount;
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.lblSource = new Label();
            this.lblMessage = new Label();
            this.lblCount = new Label();
            this.SuspendLayout();
            this.lblName.AutoEllipsis = true;
            this.lblName.Location = new Point(8, 3);
            this.lblName.Size = new Size(120, 17);
            this.lblSource.AutoEllipsis = true;
            this.lblSource.ForeColor = Color.Gray;
            this.lblSource.Location = new Point(130, 3);
            this.lblSource.Size = new Size(70, 17);
            this.lblMessage.AutoEllipsis = true;
            this.lblMessage.ForeColor = Color.Gray;
            this.lblMessage.Location = new Point(8, 21);
            this.lblMessage.Size = new Size(192, 17);
            this.lblCount.ForeColor = Color.Red;
            this.lblCount.Location = new Point(202, 12);
            this.lblCount.Size = new Size(30, 17);
            this.lblCount.TextAlign = ContentAlignment.MiddleRight;
            // The labels pass clicks and hover on to the row, which the pop-up listens to.
            foreach (Label label in new[] { this.lblName, this.lblSource, this.lblMessage, this.lblCount })
            {
                label.Click += (s, e) => this.OnClick(e);
                label.MouseEnter += (s, e) => this.OnMouseEnter(e);
                label.MouseLeave += (s, e) => this.OnMouseLeave(e);
                this.Controls.Add(label);
            }
            this.BackColor = Color.White;
            this.Cursor = Cursors.Hand;
            this.Margin = new Padding(0);
            this.Name = "MessageNoticeItem";
            this.Size = new Size(240, 41);
            this.ResumeLayout(false);
        }
    }
}
