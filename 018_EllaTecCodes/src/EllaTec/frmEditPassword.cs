/*
 * Declares the dialog's controls and builds them in InitializeComponent: a red prompt label, a
 * disabled job-number box, two masked password boxes and OK/Cancel buttons. It also wires the
 * Click, Load and FormClosing events to the handlers in the other part.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EllaTec
{
    public partial class frmEditPassword
    {
        private IContainer components;
        private Label lblMessage;
        private Label lblJobNumber;
        private Label lblPassword;
        private Label lblConfirm;
        private TextBox txtConfirm;
        private TextBox txtPassword;
        private TextBox txtJobNumber;
        private Button btnOK;
        private Button btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lblMessage = new Label();
            lblJobNumber = new Label();
            lblPassword = new Label();
            lblConfirm = new Label();
            txtConfirm = new TextBox();
            txtPassword = new TextBox();
            txtJobNumber = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            lblMessage.AutoSize = true;
            lblMessage.ForeColor = Color.Red;
            lblMessage.Location = new Point(67, 30);
            lblMessage.Margin = new Padding(3, 3, 3, 0);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(29, 12);
            lblMessage.TabIndex = 0;
            lblMessage.Text = "接口";

            lblJobNumber.AutoSize = true;
            lblJobNumber.Location = new Point(67, 89);
            lblJobNumber.Name = "lblJobNumber";
            lblJobNumber.Size = new Size(41, 12);
            lblJobNumber.TabIndex = 1;
            lblJobNumber.Text = "工号：";

            lblPassword.AutoSize = true;
            lblPassword.Location = new Point(67, 117);
            lblPassword.Name = "lblPassword";
            lblPassword.Size = new Size(41, 12);
            lblPassword.TabIndex = 2;
            lblPassword.Text = "密码：";

            lblConfirm.AutoSize = true;
            lblConfirm.Location = new Point(67, 145);
            lblConfirm.Name = "lblConfirm";
            lblConfirm.Size = new Size(101, 12);
            lblConfirm.TabIndex = 3;
            lblConfirm.Text = "再次输入新密码：";

            txtConfirm.Location = new Point(203, 142);
            txtConfirm.Name = "txtC08";
            txtConfirm.PasswordChar = '*';
            txtConfirm.Size = new Size(348, 21);
            txtConfirm.TabIndex = 6;

            txtPassword.Location = new Point(203, 114);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(348, 21);
            txtPassword.TabIndex = 5;

            txtJobNumber.Enabled = false;
            txtJobNumber.Location = new Point(203, 86);
            txtJobNumber.Name = "txtJobNumber";
            txtJobNumber.Size = new Size(348, 21);
            txtJobNumber.TabIndex = 4;

            btnOK.Location = new Point(414, 195);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(57, 25);
            btnOK.TabIndex = 7;
            btnOK.Text = "&OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(btnOK_Click);

            btnCancel.Location = new Point(494, 195);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(57, 25);
            btnCancel.TabIndex = 8;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new System.EventHandler(btnCancel_Click);

            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(616, 249);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(txtJobNumber);
            Controls.Add(txtPassword);
            Controls.Add(txtConfirm);
            Controls.Add(lblConfirm);
            Controls.Add(lblPassword);
            Controls.Add(lblJobNumber);
            Controls.Add(lblMessage);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EditPassword";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "修改密码";
            FormClosing += new FormClosingEventHandler(frmEditPassword_FormClosing);
            Load += new System.EventHandler(frmEditPassword_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
