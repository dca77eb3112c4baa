/*
 * Builds a Windows Forms window with two action buttons, an exit button and a multiline log box
 * docked to its bottom edge; the constructor creates every control through InitializeComponent,
 * which also wires each button's Click handler and the form's Load handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using EllaTec;
namespace EllaTec
{
	public class frmUpgrader2 : Form
	{
		private IContainer components;

		private Button btnUpdate;

		private Button btnDownload;

		private TextBox txtLog;

		private Button btnExit;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public frmUpgrader2()
		{
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void frmUpgrader2_Load(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnUpdate_Click(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnDownload_Click(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnExit_Click(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// Child components are released only on an explicit Dispose call, not from a
			// finalizer, and only when the container exists.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			btnUpdate = new System.Windows.Forms.Button();
			btnDownload = new System.Windows.Forms.Button();
			txtLog = new System.Windows.Forms.TextBox();
			btnExit = new System.Windows.Forms.Button();
			SuspendLayout();
			btnUpdate.Location = new System.Drawing.Point(12, 12);
			btnUpdate.Name = "btnUpdate";
			btnUpdate.Size = new System.Drawing.Size(149, 29);
			btnUpdate.TabIndex = 0;
			btnUpdate.Text = "&Update ZipProject";
			btnUpdate.UseVisualStyleBackColor = true;
			btnUpdate.Click += new System.EventHandler(btnUpdate_Click);
			btnDownload.Location = new System.Drawing.Point(168, 12);
			btnDownload.Name = "btnDownload";
			btnDownload.Size = new System.Drawing.Size(138, 29);
			btnDownload.TabIndex = 1;
			btnDownload.Text = "Download &Latest";
			btnDownload.UseVisualStyleBackColor = true;
			btnDownload.Click += new System.EventHandler(btnDownload_Click);
			txtLog.Dock = System.Windows.Forms.DockStyle.Bottom;
			txtLog.Location = new System.Drawing.Point(0, 172);
			txtLog.Multiline = true;
			txtLog.Name = "txtLog";
			txtLog.Size = new System.Drawing.Size(800, 278);
			txtLog.TabIndex = 2;
			btnExit.Location = new System.Drawing.Point(457, 15);
			btnExit.Name = "btnExit";
			btnExit.Size = new System.Drawing.Size(154, 23);
			btnExit.TabIndex = 4;
			btnExit.Text = "&Exit";
			btnExit.UseVisualStyleBackColor = true;
			btnExit.Click += new System.EventHandler(btnExit_Click);
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(800, 450);
			base.Controls.Add(btnExit);
			base.Controls.Add(txtLog);
			base.Controls.Add(btnDownload);
			base.Controls.Add(btnUpdate);
			Name = "frmUpgrader2";
			Text = "frmUpgrader2";
			Load += new System.EventHandler(frmUpgrader2_Load);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
