/*
 * Debug window that shows the cached operator list or webhook list as indented JSON in a multiline
 * text box, one button for each list. The main form's developer-tools menu command opens it.
 */
using Newtonsoft.Json;
using Net.HtmlUI;
using System;
using System.Windows.Forms;

namespace DorreBex
{
    public partial class devForm : Form
    {
        public devForm()
        {
            InitializeComponent();
        }
        private frmMain frmmain;
        public devForm(frmMain main)
        {
            InitializeComponent();
            frmmain = main;
        }

        private void btn_getoperator_Click(object sender, EventArgs e)
        {
            // Each click replaces the whole text with a fresh serialization, so the box shows the
            // cache as it stands at that moment.
            string val = JsonConvert.SerializeObject(
               Code.AsApplication.CacheOperatorList.GetList()
            , Formatting.Indented);
            textBox1.Text = val;
        }

        private void btn_getwebhook_Click(object sender, EventArgs e)
        {
            string val = JsonConvert.SerializeObject(
               Code.AsApplication.CacheWebHookList.GetList()
            , Formatting.Indented);
            textBox1.Text = val;
        }
    }
}
