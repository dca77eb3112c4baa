namespace DorreBex
{
    partial class devForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btn_getoperator = new System.Windows.Forms.Button();
            this.btn_getwebhook = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.textBox1.Location = new System.Drawing.Point(153, 0);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(647, 450);
            this.textBox1.TabIndex = 0;
            // 
            // btn_getoperator
            // 
            this.btn_getoperator.Location = new System.Drawing.Point(12, 12);
            this.btn_getoperator.Name = "btn_getoperator";
            this.btn_getoperator.Size = new System.Drawing.Size(135, 35);
            this.btn_getoperator.TabIndex = 1;
            this.btn_getoperator.Text = "操作员列表";
            this.btn_getoperator.UseVisualStyleBackColor = true;
            this.btn_getoperator.Click += new System.EventHandler(this.btn_getoperator_Click);
            // 
            // btn_getwebhook
            // 
            this.btn_getwebhook.Location = new System.Drawing.Point(12, 53);
            this.btn_getwebhook.Name = "btn_getwebhook";
            this.btn_getwebhook.Size = new System.Drawing.Size(135, 35);
            this.btn_getwebhook.TabIndex = 2;
            this.btn_getwebhook.Text = "WebHook列表";
            this.btn_getwebhook.UseVisualStyleBackColor = true;
            this.btn_getwebhook.Click += new System.EventHandler(this.btn_getwebhook_Click);
            // 
            // devForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.btn_getwebhook);
            this.Controls.Add(this.btn_getoperator);
            this.Controls.Add(this.textBox1);
            this.Name = "devForm";
            this.Text = "devForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button btn_getoperator;
        private System.Windows.Forms.Button btn_getwebhook;
    }
}
