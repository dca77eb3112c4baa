/*
 * A WinForms diagnostic window for inspecting the in-memory chat pool at
 * Codes.Pool.AsApplication.ChatList. A query fills dgvChatList with one anonymous row per chat,
 * filtered by session ID, else by visitor ID, else unfiltered. Right-clicking a row selects it and
 * opens contextMenuChat. The menu handlers read the session ID back from the row's Item1 and then
 * dump the chat item or its site item as JSON into txtResult, or run the manual-receive check.
 * Other buttons call status routines on TaskInitData, or minimize the window and flash it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec
{
    public partial class CacheTest : Form
    {
        private IContainer components = null;
        private Button button1;
        private Button button2;
        private Button button3;
        private Button button4;
        private Button button5;
        private Label label1;
        private TextBox txtSessionId;
        private Button button6;
        private DataGridView dgvChatList;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TextBox txtResult;
        private ContextMenuStrip contextMenuChat;
        private ToolStripMenuItem toolStripMenuItem1;
        private TextBox txtVisitorId;
        private Label label2;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private Button button7;
        private TabPage tabPage3;
        private Button button8;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private TabPage tabPage4;
        private Button button9;
        private ToolStripMenuItem toolStripMenuItem6;
        private ComboBox comboBox1;
        private TabPage tabPage5;
        private Button button10;
        private Button button11;
        private ToolStripMenuItem toolStripMenuItem7;
        private TabPage tabPage6;
        private TextBox textBox1;
        private Label label3;
        private Button button12;
        private TextBox textBox2;
        private Label label4;
        private TabPage tabPage7;
        private ListView listView1;
        private TabPage tabPage8;
        private Button button13;
        private TextBox textBox3;
        private TabPage tabPage9;
        private TextBox textBox4;
        private Label label5;
        private TextBox textBox5;
        private Label label6;
        private TextBox textBox6;
        private Label label7;
        private TextBox textBox7;
        private Label label8;
        private Button button14;
        private TextBox textBox8;
        private Label label9;
        private Button button15;
        private TextBox textBox9;
        private Button button16;
        private Button button17;
        private Button button18;
        private ToolStripMenuItem toolStripMenuItem8;
        private Button button19;
        private Button button20;
        private Button button21;
        private OpenFileDialog openFileDialog1;
        private ToolStripMenuItem toolStripMenuItem9;
        private Button button22;
        /// <summary>
        /// Set only by the constructor that takes the main form; after the parameterless
        /// constructor it stays null.
        /// </summary>
        private frmMain mainForm;

        public CacheTest()
        {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Chains to the parameterless constructor, so InitializeComponent has built every control
        /// before mainForm is assigned.
        /// </summary>
        public CacheTest(frmMain main)
          : this()
        {
            this.mainForm = main;
        }
        
        private void button1_Click(object a, EventArgs c)
        {
        }
        
        private void btnOperatorStatus_Click(object a, EventArgs c)
        {
            Codes.Pool.AsApplication.TaskInitData.CurrentOperatorStatus();
        }
        
        private void btnQuDaoStatus_Click(object a, EventArgs c)
        {
            Codes.Pool.AsApplication.TaskInitData.QuDaoStatus();
        }
        
        private void btnMinimize_Click(object a, EventArgs c)
        {
            this.WindowState = FormWindowState.Minimized;
            // Flashes the minimized window's taskbar button 5 times, 100 ms apart.
            FlashWindowUtil.Start(this, 5, 100);
        }
        
        private void button2_Click(object a, EventArgs c)
        {
        }
        
        private void button3_Click(object a, EventArgs c)
        {
        }
        
        private void btnQuery_Click(object a, EventArgs c)
        {
            // The session ID box wins when both filter boxes hold text; the visitor ID is used
            // only when the session ID box is empty.
            if (!string.IsNullOrEmpty(this.txtSessionId.Text))
            {
                // Item1 must stay the session ID, because every context-menu handler reads that
                // property back from the bound row. Item7 and Item8 show fixed placeholder text
                // when the chat has no channel-robot or Baidu-robot info.
                var list = (from x in Codes.Pool.AsApplication.ChatList.GetListByWhere(x => x.SessionID == this.txtSessionId.Text)
                            select new { Item1 = x.SessionID, Item2 = x.AppID, Item3 = x.SwtVisitorInfo.VisitorID, Item4 = x.AppUserId, Item5 = x.Operator, Item6 = x.SwtVisitorInfo.CName, Item7 = x.QuDaoRobotInfo == null ? "未启用" : x.QuDaoRobotInfo.releasedqudaorobot, Item8 = x.BaiduRobotInfo == null ? "未启用" : x.BaiduRobotInfo.ReleasedBaiduRobot, Item9 = x.BaiduRobotIcon.IconDisplay }).ToList();
                // Binding a list of anonymous objects makes the grid generate columns named Item1
                // to Item9, with values copied from the chat items at query time.
                this.dgvChatList.DataSource = list;
            }
            else if (!string.IsNullOrEmpty(this.txtVisitorId.Text))
            {
                var list = (from x in Codes.Pool.AsApplication.ChatList.GetListByWhere(x => x.SwtVisitorInfo.VisitorID == this.txtVisitorId.Text)
                            select new { Item1 = x.SessionID, Item2 = x.AppID, Item3 = x.SwtVisitorInfo.VisitorID, Item4 = x.AppUserId, Item5 = x.Operator, Item6 = x.SwtVisitorInfo.CName, Item7 = x.QuDaoRobotInfo == null ? "未启用" : x.QuDaoRobotInfo.releasedqudaorobot, Item8 = x.BaiduRobotInfo == null ? "未启用" : x.BaiduRobotInfo.ReleasedBaiduRobot, Item9 = x.BaiduRobotIcon.IconDisplay }).ToList();
                this.dgvChatList.DataSource = list;
            }
            else
            {
                // With both filter boxes empty, every chat in the pool is listed.
                var list = (from x in Codes.Pool.AsApplication.ChatList.GetList()
                            select new { Item1 = x.SessionID, Item2 = x.AppID, Item3 = x.SwtVisitorInfo.VisitorID, Item4 = x.AppUserId, Item5 = x.Operator, Item6 = x.SwtVisitorInfo.CName, Item7 = x.QuDaoRobotInfo == null ? "未启用" : x.QuDaoRobotInfo.releasedqudaorobot, Item8 = x.BaiduRobotInfo == null ? "未启用" : x.BaiduRobotInfo.ReleasedBaiduRobot, Item9 = x.BaiduRobotIcon.IconDisplay }).ToList();
                this.dgvChatList.DataSource = list;
            }
        }
        
        private void dgvChatList_CellMouseDown(object a, DataGridViewCellMouseEventArgs c)
        {
            // A RowIndex of -1 is the column header row, so clicks there open no menu.
            if (c.RowIndex >= 0)
            {
                if (c.Button == MouseButtons.Right)
                {
                    // A right click outside the current selection replaces it with the clicked
                    // row. A right click inside an existing multi-row selection keeps that
                    // selection.
                    if (!this.dgvChatList.Rows[c.RowIndex].Selected)
                    {
                        this.dgvChatList.ClearSelection();
                        this.dgvChatList.Rows[c.RowIndex].Selected = true;
                    }
                    // The current cell moves only when a single row is selected and the click was
                    // on a real cell; a ColumnIndex of -1 means the row header.
                    if (this.dgvChatList.SelectedRows.Count == 1 && c.ColumnIndex >= 0)
                    {
                        this.dgvChatList.CurrentCell = this.dgvChatList.Rows[c.RowIndex].Cells[c.ColumnIndex];
                    }
                    // Control.MousePosition is in screen coordinates, which is what this Show
                    // overload takes, so the menu opens at the cursor.
                    this.contextMenuChat.Show(Control.MousePosition.X, Control.MousePosition.Y);
                    return;
                }
            }
        }
        
        private void menuShowChatItem_Click(object a, EventArgs c)
        {
            // Only the first selected row is used, even when several are selected.
            if (this.dgvChatList.SelectedRows.Count > 0)
            {
                DataGridViewRow dataGridViewRow = this.dgvChatList.SelectedRows[0];
                // DataBoundItem is an instance of the anonymous type, so it is turned into a
                // JObject to read Item1 by name without reflection.
                JObject jobject = (JObject)JToken.FromObject(dataGridViewRow.DataBoundItem);
                string sessionID = jobject["Item1"].ToString();
                ModChatItem chatItem = (ModChatItem) Codes.Pool.AsApplication.ChatList.GetChatItem(sessionID);
                JObject data = (JObject)JToken.FromObject(chatItem);
                // The message list is added as a separate ChatMsgList array built from
                // ChatMsgList.GetList(), so the dump holds the list's current entries.
                data.Add("ChatMsgList", JArray.FromObject(chatItem.ChatMsgList.GetList()));
                // The visitor info is serialized on its own and replaces whatever FromObject
                // produced for that property.
                data["SwtVisitorInfo"] = JObject.FromObject(chatItem.SwtVisitorInfo);
               
                this.txtResult.Text = JsonConvert.SerializeObject(data, Formatting.Indented);
            }
        }
        
        private void menuShowSiteItem_Click(object a, EventArgs c)
        {
            if (this.dgvChatList.SelectedRows.Count > 0)
            {
                DataGridViewRow dataGridViewRow = this.dgvChatList.SelectedRows[0];
                JObject jobject = (JObject)JToken.FromObject(dataGridViewRow.DataBoundItem);
                string sessionID = jobject["Item1"].ToString();
                ModChatItem livechatitem;
                ModSwtPoolSyncItem siteitem;
                // VerifyChatAndSite fills both out parameters from the session ID; only the site
                // item is dumped here.
                LrCommonHelper.VerifyChatAndSite(sessionID, out livechatitem, out siteitem);
                JObject data = (JObject)JToken.FromObject(siteitem);
                // ChatlistNode_Show and SwtOperatorList are replaced with arrays, the operator
                // list taken from SwtOperatorList.GetList().
                data["ChatlistNode_Show"] = JArray.FromObject(siteitem.ChatlistNode_Show);
                data["SwtOperatorList"] = JArray.FromObject(siteitem.SwtOperatorList.GetList());
              
                // Unlike the chat dump, this JSON is written without indentation.
                this.txtResult.Text = JsonConvert.SerializeObject(data);
            }
        }
        
        private void menuCheckManualReceive_Click(object a, EventArgs c)
        {
            if (this.dgvChatList.SelectedRows.Count > 0)
            {
                DataGridViewRow dataGridViewRow = this.dgvChatList.SelectedRows[0];
                JObject jobject = (JObject)JToken.FromObject(dataGridViewRow.DataBoundItem);
                string sessionID = jobject["Item1"].ToString();
                ModChatItem chatItem;
                ModSwtPoolSyncItem siteItem;
                bool flag;
                Tuple<bool, string> tuple;
                LrCommonHelper.VerifyChatAndSite(sessionID, out chatItem, out siteItem);
                // The check returns a pair: Item1 tells whether the robot chat can be taken over
                // manually, and Item2 holds the reason shown on failure.
                tuple = chatItem.CheckIsCanManualReceiveRobotChat(siteItem);
                flag = tuple.Item1;
                if (!flag)
                {
                    // The failure reason follows the fixed prefix on a new line, with no further
                    // action.
                    MessageBox.Show("失败\r\n" + tuple.Item2);
                    return;
                }
                else
                {
                    // The success message is shown only after the check has passed.
                    MessageBox.Show("启动成功");
                }
            }
        }
    }
}
