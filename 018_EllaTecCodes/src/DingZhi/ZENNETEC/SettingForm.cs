/*
 * Lets a user view and edit the two keyword lists held in the config of the KeywordTaggingService
 * singleton, one list per tab. On load, non-admin users trigger a fresh config load and regex
 * build, and each list fills a rich text box with one keyword per line. Save is enabled only for
 * admins. It reads the boxes back, rejects any keyword found in both lists, appends a version
 * entry, and sends the whole config as JSON to the service's save call.
 */
namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Newtonsoft.Json;
    using EllaTec.Codes.Common;
    public class SettingForm : Form
    {
        private bool _isAdmin = false;
        private IContainer components = null;
        private TabControl SystemTabControl;
        private TabPage SystemPage;
        private RichTextBox richTextBox1;
        private TabPage ApplicationPage;
        private RichTextBox richTextBox2;
        private Button SaveButton;
        private Button CloseButton;
        public SettingForm(bool isadmin)
        {
            InitializeComponent();
            this._isAdmin = isadmin;
        }
        private void SettingForm_Load(object sender, EventArgs e)
        {
            // Non-admins can view the lists but cannot save them.
            SaveButton.Enabled = _isAdmin;
            if (!_isAdmin)
            {
                // For admins the form uses whatever config the service already holds, so it is not
                // reloaded here.
                KeywordTaggingService.Instance.LoadKeywordTaggingConfig();
                KeywordTaggingService.Instance.InitKeywordRegex();
            }
            // With no config loaded, both boxes stay empty, and Save then does nothing.
            if (KeywordTaggingService.Instance._keywordConfig != null)
            {
                richTextBox1.SelectionBullet = true;
                richTextBox2.SelectionBullet = true;
                ShowListToRitch(richTextBox1, KeywordTaggingService.Instance._keywordConfig.AutomobileKeywords);
                ShowListToRitch(richTextBox2, KeywordTaggingService.Instance._keywordConfig.ElectromobileKeywords);
            }
        }
        private void ShowListToRitch(RichTextBox ritchbox, List<string> data)
        {
            try
            {
                // Setting Lines puts each list entry on its own line. Errors are logged instead of
                // thrown, which leaves the box empty.
                ritchbox.Lines = data.ToArray();
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, (string)(""));
            }
        }

        #region 界面按钮事件
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Both lists are replaced on the shared config object before validation, so a rejected
            // save still leaves the edited lists in memory.
            if (KeywordTaggingService.Instance._keywordConfig != null)
            {
                KeywordTaggingService.Instance._keywordConfig.AutomobileKeywords = GetKeyWordListFromRichbox(richTextBox1);
                KeywordTaggingService.Instance._keywordConfig.ElectromobileKeywords = GetKeyWordListFromRichbox(richTextBox2);
                //重复关键词验证
                List<string> jg = KeywordTaggingService.Instance._keywordConfig.AutomobileKeywords.Intersect(KeywordTaggingService.Instance._keywordConfig.ElectromobileKeywords).ToList();
                // Because each list is already deduplicated, a keyword appears here once even if
                // it was typed several times. For example, ["bus","van"] and ["van"] yield
                // ["van"], so the save is blocked and "van" is shown as JSON.
                if (jg != null && jg.Count > 0)
                {
                    MessageBox.Show(this, (string)("") + JsonConvert.SerializeObject(jg), (string)(""), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    ErrorLog.AddLog("" + Text + "" + JsonConvert.SerializeObject(jg));
                    return;
                }
                // A version entry is appended on every save attempt that passes validation. It
                // combines a yyyyMMddHHmmss timestamp with the current user's account id.
                KeywordTaggingService.Instance._keywordConfig.Versions.Add("修改:" + DateTime.Now.ToString("yyyyMMddHHmmss") + "," + EllaTec.Codes.Pool.AsApplication.UserInfo.AccountUserID + ";");
                string config = JsonConvert.SerializeObject(KeywordTaggingService.Instance._keywordConfig);
                var result = KeywordTaggingService.Instance.SaveKeywordTaggingConfig(config);
                // Item1 reports success, and Item2 carries the message shown on failure.
                bool isValed = result.Item1;
                if (isValed)
                {
                    Close();
                    MessageBox.Show("已成功更新配置数据到数据库");
                }
                else
                {
                    MessageBox.Show(result.Item2);
                }
            }
        }
        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion
        private List<string> GetKeyWordListFromRichbox(RichTextBox richbox)
        {
            var result = new List<string>();
            try
            {
                if (richbox != null)
                {
                    result.AddRange(richbox.Lines);
                }
                // Lines are trimmed, blank lines are dropped and duplicates are removed. For
                // example, [" a","a",""] becomes ["a"]. On an exception the untrimmed lines
                // collected so far are returned.
                return (from v in result
                        where (v.Trim()).Length > 0
                        select (string)v.Trim()).Distinct().ToList();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, (string)(""));
                return result;
            }
        }
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, and only if a
            // container exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the Save and Close click handlers and the Load handler. Without them, none of the
        /// logic above runs.
        /// </summary>
        private void InitializeComponent()
        {
            SystemTabControl = new TabControl();
            SystemPage = new TabPage();
            richTextBox1 = new RichTextBox();
            ApplicationPage = new TabPage();
            richTextBox2 = new RichTextBox();
            CloseButton = new Button();
            SaveButton = new Button();
            SystemTabControl.SuspendLayout();
            SystemPage.SuspendLayout();
            ApplicationPage.SuspendLayout();
            base.SuspendLayout();
            SystemTabControl.Controls.Add(SystemPage);
            SystemTabControl.Controls.Add(ApplicationPage);
            SystemTabControl.Dock = DockStyle.Top;
            SystemTabControl.Location = new Point(0, 0);
            SystemTabControl.Name = (string)("");
            SystemTabControl.SelectedIndex = 0;
            SystemTabControl.Size = new Size(512, 400);
            SystemTabControl.TabIndex = 0;
            SystemPage.Controls.Add(richTextBox1);
            SystemPage.Location = new Point(4, 22);
            SystemPage.Name = (string)("");
            SystemPage.Padding = new Padding(3);
            SystemPage.Size = new Size(504, 374);
            SystemPage.TabIndex = 0;
            SystemPage.Text = (string)("");
            SystemPage.UseVisualStyleBackColor = true;
            richTextBox1.Dock = DockStyle.Fill;
            richTextBox1.Location = new Point(3, 3);
            richTextBox1.Name = (string)("");
            richTextBox1.Size = new Size(498, 368);
            richTextBox1.TabIndex = 0;
            richTextBox1.Text = (string)("");
            ApplicationPage.Controls.Add(richTextBox2);
            ApplicationPage.Location = new Point(4, 22);
            ApplicationPage.Name = (string)("");
            ApplicationPage.Padding = new Padding(3);
            ApplicationPage.Size = new Size(504, 374);
            ApplicationPage.TabIndex = 1;
            ApplicationPage.Text = (string)("");
            ApplicationPage.UseVisualStyleBackColor = true;
            richTextBox2.Dock = DockStyle.Fill;
            richTextBox2.Location = new Point(3, 3);
            richTextBox2.Name = (string)("");
            richTextBox2.Size = new Size(498, 368);
            richTextBox2.TabIndex = 0;
            richTextBox2.Text = (string)("");
            CloseButton.Location = new Point(344, 415);
            CloseButton.Name = (string)("");
            CloseButton.Size = new Size(75, 23);
            CloseButton.TabIndex = 1;
            CloseButton.Text = (string)("");
            CloseButton.UseVisualStyleBackColor = true;
            CloseButton.Click += new EventHandler(CloseButton_Click);
            SaveButton.Location = new Point(425, 415);
            SaveButton.Name = (string)("");
            SaveButton.Size = new Size(75, 23);
            SaveButton.TabIndex = 2;
            SaveButton.Text = (string)("");
            SaveButton.UseVisualStyleBackColor = true;
            SaveButton.Click += new EventHandler(SaveButton_Click);
            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(512, 450);
            base.Controls.Add(SaveButton);
            base.Controls.Add(CloseButton);
            base.Controls.Add(SystemTabControl);
            MaximizeBox = false;
            MinimizeBox = false;
            base.Name = (string)("");
            StartPosition = FormStartPosition.CenterScreen;
            Text = "";
            base.Load += new EventHandler(SettingForm_Load);
            SystemTabControl.ResumeLayout(false);
            SystemPage.ResumeLayout(false);
            ApplicationPage.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
