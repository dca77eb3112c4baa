/*
 * Sets up the report form's window and defines small helper classes whose methods serve as
 * delegate targets for queries and HTML fragments. Lambdas is one shared, stateless instance that
 * builds month lists, projects hour keys, toggles column display, renders download links and input
 * boxes, and parses "key|value" parameter strings. The matcher classes each hold one row and test
 * whether another row has the same hour, and ColumnSelector shows only the listed columns.
 * ParameterUpdater saves parameters and posts the outcome back to the form's thread through
 * UpdateResult; its form and dicPara must be set before Run is called.
 */
using BM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Web;
using CymeRia.Code;
using Net.HtmlUI;
using CymeRia.Code.Common;
using Newtonsoft.Json;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        /// <summary>
        /// Sets size, icon and minimum size, centres the window and wires Load to frmLRReport_Load;
        /// SuspendLayout and ResumeLayout(false) apply these changes as one batch without forcing
        /// an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmFRLReport
            // 
            this.ClientSize = new System.Drawing.Size(1176, 589);
            this.Icon = global::CymeRia.Properties.Resources.report;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(800, 400);

            this.Name = "frmFRLReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmLRReport_Load);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Its methods hold no state, so the single Instance can serve every caller.
        /// </summary>
        [SerializableAttribute()]
        private sealed class Lambdas
        {
            public static readonly Lambdas Instance = new Lambdas();
            public Lambdas()
            {

            }
            /// <summary>
            /// Returns the first day of every month from the earlier input to the later, inclusive,
            /// in either argument order; for example, a mid-March input and an early-January input
            /// give January, February and March.
            /// </summary>
            public List<DateTime> GetMonths(DateTime dtOne, DateTime dtTwo)
            {
                List<DateTime> list = new List<DateTime>();
                // Formatting as "yyyy-MM" and parsing back drops the day and time, so the loop
                // below compares whole months only.
                DateTime dtNowOne = Convert.ToDateTime(dtOne.ToString("yyyy-MM"));
                DateTime dtNowTwo = Convert.ToDateTime(dtTwo.ToString("yyyy-MM"));
                //输入的开始月份大于结束月份，交换
                if (dtNowOne > dtNowTwo)
                {
                    DateTime tempDt = dtNowOne;
                    dtNowOne = dtNowTwo;
                    dtNowTwo = tempDt;
                }
                while (dtNowTwo >= dtNowOne)
                {
                    if (!list.Contains(dtNowOne))
                    {
                        list.Add(dtNowOne);
                    }
                    dtNowOne = dtNowOne.AddMonths(1);
                }
                return list;
            }
            /// <summary>
            /// Key selectors that project each hourly row onto its hour value.
            /// </summary>
            public string GetFluxHour(ReportModel.FluxHour o)
            {
                return o.hour;
            }
            public string GetChatHour(ReportModel.ChatHour o)
            {
                return o.hour;
            }
            public string GetColligateHour(ReportModel.ColligateHour o)
            {
                return o.hour;
            }
            /// <summary>
            /// Applied to every column in a list, this makes all of them visible.
            /// </summary>
            public void ShowColumn(ReportModel.DynamicCol o)
            {
                o.IsDisplay = true;
            }
            /// <summary>
            /// Key and value are URL-encoded so that quotes or spaces in them cannot break the
            /// quoted arguments of the DownFile script call.
            /// </summary>
            public string DownloadLink1(KeyValuePair<string, string> p)
            {
                return string.Concat(new string[]
			{
				"<a href=\"javascript:DownFile('",
				HttpUtility.UrlEncode(p.Key),
				"','",
				HttpUtility.UrlEncode(p.Value),
				"')\">下载</a>"
			});
            }
            /// <summary>
            /// Builds the same markup as DownloadLink1.
            /// </summary>
            public string DownloadLink2(KeyValuePair<string, string> p)
            {
                return string.Concat(new string[]
			{
				"<a href=\"javascript:DownFile('",
				HttpUtility.UrlEncode(p.Key),
				"','",
				HttpUtility.UrlEncode(p.Value),
				"')\">下载</a>"
			});
            }
            public string DownloadLink3(KeyValuePair<string, string> p)
            {
                return string.Concat(new string[]
			{
				"<a href=\"javascript:DownFile('",
				HttpUtility.UrlEncode(p.Key),
				"','",
				HttpUtility.UrlEncode(p.Value),
				"')\">下载</a>"
			});
            }
            public string DownloadLink4(KeyValuePair<string, string> p)
            {
                return string.Concat(new string[]
			{
				"<a href=\"javascript:DownFile('",
				HttpUtility.UrlEncode(p.Key),
				"','",
				HttpUtility.UrlEncode(p.Value),
				"')\">下载</a>"
			});
            }
            /// <summary>
            /// Each element must split on '|' into exactly two non-empty parts, or it is skipped;
            /// for example "a%20b|1" adds key "a b" with value "1", while "x|" leaves one part and
            /// is dropped. A '|' inside a value must therefore arrive URL-encoded. Empty decoded
            /// keys are ignored, and the first occurrence of a key wins.
            /// </summary>
            public Dictionary<string, string> ParseParameters(string[] strPara)
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                for (int i = 0; i < strPara.Length; i++)
                {
                    string[] array = strPara[i].Split(new char[]
			        {
				        '|'
			        }, StringSplitOptions.RemoveEmptyEntries);
                    if (array.Length == 2)
                    {
                        string text = HttpUtility.UrlDecode(array[0]);
                        string value = HttpUtility.UrlDecode(array[1]);
                        if (text.Length > 0 && !dictionary.ContainsKey(text))
                        {
                            dictionary.Add(text, value);
                        }
                    }
                }
                return dictionary;
            }
            public string DownloadLink5(KeyValuePair<string, string> p)
            {
                return string.Concat(new string[]
			{
				"<a href=\"javascript:DownFile('",
				HttpUtility.UrlEncode(p.Key),
				"','",
				HttpUtility.UrlEncode(p.Value),
				"')\">下载</a>"
			});
            }
            public string DownloadLink6(KeyValuePair<string, string> p)
            {
                return string.Concat(new string[]
			{
				"<a href=\"javascript:DownFile('",
				HttpUtility.UrlEncode(p.Key),
				"','",
				HttpUtility.UrlEncode(p.Value),
				"')\">下载</a>"
			});
            }
            /// <summary>
            /// Identity projection on the int value.
            /// </summary>
            public int SelectValue1(int p)
            {
                return p;
            }
            /// <summary>
            /// Renders a 34px centred text box prefilled with the number; every box shares the name
            /// 'text'.
            /// </summary>
            public string FormatInput1(int p)
            {
                return "<input type='text' name='text' style='width:34px;text-align:center;' value='" + p.ToString() + "'/>"; ;
            }
            public int SelectValue2(int p)
            {
                return p;
            }
            public string FormatInput2(int p)
            {
                return "<input type='text' name='text' style='width:34px;text-align:center;' value='" + p.ToString() + "'/>"; ;
            }
        }
        /// <summary>
        /// Compares case-insensitively under the current culture; resourcePath must be set first,
        /// and a null argument throws.
        /// </summary>
        private sealed class ResourcePathMatcher
        {
            public string resourcePath { get; set; }
            public ResourcePathMatcher()
            {
            }
            public bool IsMatch(string p)
            {
                return p.Equals(this.resourcePath, StringComparison.CurrentCultureIgnoreCase);
            }
        }
        /// <summary>
        /// li holds the reference row; IsMatch is true for a Flux row whose hour equals li's hour
        /// under ==.
        /// </summary>
        private sealed class FluxMatcher<T> where T : class
        {
            public ReportModel.FluxHour li { get; set; }
            public bool IsMatch(ReportModel.Flux o)
            {
                return o.hour == this.li.hour;
            }
        }
        /// <summary>
        /// Matches Flux rows against the hour of the ChatHour row held in cli.
        /// </summary>
        private sealed class FluxCompareMatcher<T> where T : class
        {
            public ReportModel.ChatHour cli { get; set; }
            public bool IsMatch(ReportModel.Flux o)
            {
                return o.hour == this.cli.hour;
            }
        }
        /// <summary>
        /// Matches Chat rows against the hour of the ChatHour row held in li.
        /// </summary>
        private sealed class ChatMatcher<T> where T : class
        {
            public ReportModel.ChatHour li { get; set; }
            public bool IsMatch(ReportModel.Chat o)
            {
                return o.hour == this.li.hour;
            }
        }

        /// <summary>
        /// Matches Chat rows against the hour of the ChatHour row held in cli.
        /// </summary>
        private sealed class ChatCompareMatcher<T> where T : class
        {
            public ReportModel.ChatHour cli { get; set; }
            public bool IsMatch(ReportModel.Chat o)
            {
                return o.hour == this.cli.hour;
            }
        }

        /// <summary>
        /// Matches Colligate rows against the hour of the held ColligateHour row.
        /// </summary>
        private sealed class ColligateMatcher<T> where T : class
        {
            public ReportModel.ColligateHour li { get; set; }
            public bool IsMatch(ReportModel.Colligate o)
            {
                return o.hour == this.li.hour;
            }
        }

        /// <summary>
        /// Matches Colligate rows against the hour of the ColligateHour row held in cli.
        /// </summary>
        private sealed class ColligateCompareMatcher<T> where T : class
        {
            public ReportModel.ColligateHour cli { get; set; }
            public bool IsMatch(ReportModel.Colligate o)
            {
                return o.hour == this.cli.hour;
            }
        }

        private sealed class ColumnSelector
        {
            public string[] cols { get; set; }
            public ColumnSelector()
            {
            }
            /// <summary>
            /// Sets IsDisplay both ways, so running it over all columns hides every column whose
            /// key's string form is not in cols; cols must be set or Contains throws.
            /// </summary>
            public void Apply(ReportModel.DynamicCol o)
            {
                bool flag = this.cols.Contains(o.ColumnKey.ToString());
                if (flag)
                {
                    o.IsDisplay = true;
                }
                else
                {
                    o.IsDisplay = false;
                }
            }
        }
        private sealed class ParameterUpdater
        {
            public Dictionary<string,string> dicPara { get; set; }
            public frmLRReport form;
            public ParameterUpdater( )
            {
                
            }
            /// <summary>
            /// Can run off the UI thread: the save result is posted with form.BeginInvoke, so
            /// Complete runs on the form's thread, which needs the form's handle to exist. If the
            /// save or the post throws, Run ends quietly and nothing is posted.
            /// </summary>
            public void Run()
            {
                try
                {
                    UpdateResult result = new UpdateResult();
                    // The back-reference lets Complete reach the updater and, through it, the
                    // form.
                    result.updater = this;
                    result.bIsSuccess = PublicClass.UpdateParameter(this.dicPara);
                    this.form.BeginInvoke(new Action(result.Complete));
                }
                catch { }
            }
        }

        private sealed partial class UpdateResult
        {
            public ParameterUpdater updater;
            /// <summary>
            /// Holds the value returned by PublicClass.UpdateParameter for dicPara.
            /// </summary>
            public bool bIsSuccess { get; set; }
            public UpdateResult()
            {
            }
        }
    }
}
