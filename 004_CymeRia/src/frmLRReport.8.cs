/*
 * Loads and saves two sets of chat column choices in the application settings and hands them to
 * scripts in the embedded page. The handlers take the V8 callback signature. Both getters parse
 * the shared PublicClass.chatkinds string into an id-to-name map, mark which ids the saved setting
 * selects, and call a script on the page element "szTalkType" only if that element exists. The
 * edit handlers store the first script argument unchanged, save the settings and write a log
 * entry, and the matching getter reads that stored value on its next call.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows.Forms;
using Chromium.Remote;
using Chromium.Remote.Event;
using CymeRia.Code;
using Newtonsoft.Json;
using Net.HtmlUI;

namespace CymeRia
{
    public class frmLRReport : HtmlUIForm
    {
        /// <summary>
        /// 获取聊天中员工的发言栏位
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void GetChatTalkType(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Ids listed in the saved ChatTalkType setting; each kind whose id appears here is
            // flagged selected.
            List<int> listTalkType = new List<int>();
            Dictionary<int, string> kinds = new Dictionary<int, string>();
            if (!String.IsNullOrEmpty(Properties.Settings.Default.ChatTalkType))
            {
                // Entries are '|'-separated and empty ones are dropped, so "3|5||7" gives 3, 5 and
                // 7; an entry that fails to parse is added as 0, because TryParse sets its out
                // value to 0 on failure.
                string[] selected = Properties.Settings.Default.ChatTalkType.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string tp in selected)
                {
                    int talktype = 0;
                    int.TryParse(tp, out talktype);
                    listTalkType.Add(talktype);
                }
            }
            // Each '|' entry is read as "id,name" with the name URL-decoded; entries with fewer
            // than two non-empty parts are skipped, and a repeated id keeps its first name.
            if (PublicClass.chatkinds.Length > 0)
            {
                string[] arr = PublicClass.chatkinds.Split('|');
                foreach (string json in arr)
                {
                    string[] pair = json.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (pair.Length >= 2)
                    {
                        int kindId = 0;
                        int.TryParse(pair[0], out kindId);
                        string kindName = HttpUtility.UrlDecode(pair[1]);
                        if (!kinds.ContainsKey(kindId))
                        {
                            kinds.Add(kindId, kindName);
                        }
                    }
                }
            }
            // Each kind becomes a JSON object, so szValue looks like
            // [{"id":1,"name":"A","selected":true},{"id":2,"name":"B","selected":false}].
            string list = string.Join(",", kinds.Select(kind => JsonConvert.SerializeObject(new { id = kind.Key, name = kind.Value, selected = listTalkType.Contains(kind.Key) })));
            string szValue = "[" + list + "]";
            // Without the element nothing is sent to the page, and the handler still returns
            // normally.
            if (Htmlcontrol.Document.GetElementById("szTalkType") != null)
            {
                string szjs = "GetSelectAttribute(" + szValue + ")";
                Htmlcontrol.Document.GetElementById("szTalkType").InvokeScript(szjs);
            }
        }

        /// <summary>
        /// 编辑聊天中员工的栏位
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void EditChatTalkType(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // With no argument an empty string is saved, so the next GetChatTalkType marks no kind
            // selected.
            string d = "";
            if (e.Arguments.Length > 0)
            {
                d = e.Arguments[0].ToString();
            }
            Properties.Settings.Default.ChatTalkType = d;
            Properties.Settings.Default.Save();
            // Runs after Save, so the log entry follows the stored change.
            Sqlite.insertLog(PublicClass.websiteid);
        }

        /// <summary>
        /// 获取客户聊天栏位
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void GetIntegrateCustomerColumn(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            List<int> listTalkType = new List<int>();
            // The two one-character separators are built from single bytes: itemSeparator splits
            // the ids inside a group, and groupSeparator splits the setting into its groups.
            var bytes = new byte[1];
            bytes[0] = 8;
            string itemSeparator = Encoding.UTF8.GetString(bytes);
            bytes[0] = 27;
            string groupSeparator = Encoding.UTF8.GetString(bytes);
            List<int> lizt = new List<int>();
            Dictionary<int, string> kinds = new Dictionary<int, string>();

            if (!String.IsNullOrEmpty(Properties.Settings.Default.IntegrateCustomerColumn))
            {
                // Exactly two groups are required; any other count leaves both lists empty, so no
                // kind is selected and the second script array is [].
                string[] m1 = Properties.Settings.Default.IntegrateCustomerColumn.Split(groupSeparator.ToCharArray());
                if (m1.Length == 2)
                {
                    string[] natureArr = m1[0].Split(itemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in natureArr)
                    {
                        int talktypeint = 0;
                        string tp = item;
                        int.TryParse(tp, out talktypeint);
                        // Only values 1 through 10 are kept, each at most once, so "2,2,15,0"
                        // keeps just 2.
                        if (talktypeint > 0 && talktypeint < 11)
                        {
                            if (!lizt.Contains(talktypeint))
                            {
                                lizt.Add(talktypeint);
                            }
                        }
                    }

                    // The second group holds the ids flagged selected in the kinds array, with
                    // unparsable items added as 0.
                    string[] ncc = m1[1].Split(itemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    for (int ii = 0; ii < ncc.Length; ii++)
                    {
                        int uidint = 0;
                        int.TryParse(ncc[ii], out uidint);
                        listTalkType.Add(uidint);
                    }
                }
            }
            else
            {
                // An empty setting selects all ten values.
                lizt.Add(1);
                lizt.Add(2);
                lizt.Add(3);
                lizt.Add(4);
                lizt.Add(5);
                lizt.Add(6);
                lizt.Add(7);
                lizt.Add(8);
                lizt.Add(9);
                lizt.Add(10);
            }

            if (PublicClass.chatkinds.Length > 0)
            {
                string[] arr = PublicClass.chatkinds.Split('|');
                foreach (string json in arr)
                {
                    string[] pair = json.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (pair.Length >= 2)
                    {
                        int kindId = 0;
                        int.TryParse(pair[0], out kindId);
                        string kindName = HttpUtility.UrlDecode(pair[1]);
                        if (!kinds.ContainsKey(kindId))
                        {
                            kinds.Add(kindId, kindName);
                        }
                    }
                }
            }

            string szDatasource = string.Join(",", kinds.Select(kind => JsonConvert.SerializeObject(new { id = kind.Key, name = kind.Value, selected = listTalkType.Contains(kind.Key) })));
            // Sorted ascending, so a stored "7,3" is sent as "3,7".
            string list = string.Join(",", lizt.OrderBy(p => p).Select(p => p.ToString()));
            string szValue = "[" + szDatasource + "],[" + list + "]";//传给构建客户聊天js的数据

            if (Htmlcontrol.Document.GetElementById("szTalkType") != null)
            {
                // The call takes two array arguments, for example
                // BuildListTypeIntegrateCustomer([{"id":1,...}],[3,7]).
                string szjs = "BuildListTypeIntegrateCustomer(" + szValue + ")";//构建客户聊天js
                Htmlcontrol.Document.GetElementById("szTalkType").InvokeScript(szjs);
            }
        }

        /// <summary>
        /// 编辑客户聊天的栏位
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void EditIntegrateCustomerColumn(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // A missing argument saves an empty string, which makes the getter fall back to all
            // ten values.
            string d = "";
            if (e.Arguments.Length > 0)
            {
                d = e.Arguments[0].ToString();
            }
            Properties.Settings.Default.IntegrateCustomerColumn = d;
            Properties.Settings.Default.Save();
            Sqlite.insertLog(PublicClass.websiteid);
        }
    }
}
