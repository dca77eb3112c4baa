/*
 * Starts a WinForms report window hosted in an embedded Chromium UI, taking its session settings
 * from the command line. Main initialises Chromium and stops quietly if that fails, then reads a
 * '#'-separated argument string into static PublicClass fields. It starts PublicClass.Init on a
 * background thread, runs InitDataBase on the main thread, registers the assembly's embedded
 * scheme and then shows frmLRReport. Any exception on this path is logged, and Main returns
 * without showing the window.
 */
using CymeRia.Code;
using Net.HtmlUI;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace CymeRia
{
    internal static class Program
    {
        [STAThread]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Main(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                bool flag = HtmlUILauncher.InitializeChromium(null, null);
                if (!flag)
                {
                    return;
                }
                // Defaults to false so the flag is set even when field 6 is not parsed.
                PublicClass.cdn = false;
                // Requires "-k" as the first argument, followed by a second argument holding all
                // the session fields.
                if (args != null && args.Length > 1 && string.Compare(args[0], "-k") == 0)
                {
                    // Fields 0 to 7 are mandatory; if there are fewer, indexing throws, and the
                    // outer catch logs it before any window opens.
                    string[] array = args[1].Split(new char[]
                    {
                        '#'
                    });
                    PublicClass.websiteid = HttpUtility.UrlDecode(array[0]);
                    PublicClass.loginname = HttpUtility.UrlDecode(array[1]);
                    PublicClass.cachefilepwd = HttpUtility.UrlDecode(array[2]);
                    // This path is replaced later when field 12 is present and non-empty.
                    PublicClass.historyfile = string.Format(PublicClass.LRDataPathFormat, PublicClass.websiteid, HttpUtility.UrlDecode(array[3]));
                    PublicClass.serverurl = HttpUtility.UrlDecode(array[4]);
                    PublicClass.sn = HttpUtility.UrlDecode(array[5]);
                    PublicClass.cdn = (string.Compare(array[6], "1") == 0);
                    PublicClass.historyfilepwd = PublicClass.cachefilepwd;
                    // The language and title fields are used as they are, with no URL-decoding.
                    PublicClass.lng = array[7];
                    if (array.Length > 8)
                    {
                        PublicClass.title = array[8];
                    }
                    if (array.Length > 9)
                    {
                        string text2 = array[9];
                        // "&A" stands for "=" in this field, so "a&Ab" becomes "a=b" before
                        // URL-decoding.
                        text2 = text2.Replace("&A", "=");
                        PublicClass.LRApplicationName = HttpUtility.UrlDecode(text2);
                    }
                    if (array.Length > 10)
                    {
                        PublicClass.LRDownLoadExcelPurview = (array[10] == "1");
                    }
                    if (array.Length > 11)
                    {
                        string text = HttpUtility.UrlDecode(array[11]);
                        string[] array2 = text.Split(new char[]
                        {
                            ' '
                        }, StringSplitOptions.RemoveEmptyEntries);
                        // Exactly six space-separated numbers, such as "10 20 30 40 50 60", are
                        // accepted; a token that does not parse sets its count to 0.
                        if (array2.Length == 6)
                        {
                            int.TryParse(array2[0], out PublicClass.JJDHWordCount);
                            int.TryParse(array2[1], out PublicClass.JJDHOWordCount);
                            int.TryParse(array2[2], out PublicClass.JHDHWordCount);
                            int.TryParse(array2[3], out PublicClass.JHDHOWordCount);
                            int.TryParse(array2[4], out PublicClass.PTDHWordCount);
                            int.TryParse(array2[5], out PublicClass.PTDHOWordCount);
                        }
                    }
                    if (array.Length > 12)
                    {
                        string text3 = HttpUtility.UrlDecode(array[12]);
                        if (text3.Length > 0)
                        {
                            // Concat adds no separator after the prefix, so "D:\data\" with site
                            // "42" and file "h.db" gives "D:\data\42\h.db".
                            PublicClass.historyfile = string.Concat(text3, PublicClass.websiteid, "\\", HttpUtility.UrlDecode(array[3]));
                        }
                    }
                    // Background thread, so Init runs alongside the database and UI setup and does
                    // not keep the process alive after the window closes.
                    Thread thread = new Thread(new ThreadStart(PublicClass.Init))
                    {
                        IsBackground = true
                    };
                    thread.Start();
                }
                else
                {
                    DialogResult dialogResult = MessageBox.Show("训练有误,是否继续?", "警告", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    if (dialogResult == DialogResult.OK)
                    {
                        Application.Exit();
                        return;
                    }
                }
                PublicClass.InitDataBase();
                HtmlUILauncher.RegisterEmbeddedScheme(Assembly.GetExecutingAssembly(), "local.example", null);
                Application.Run(new frmLRReport());
            }
            catch (Exception ex)
            {
                // Only the stack trace is written, and Main then returns.
                MyDeBug.debug(string.Concat("异常: 【", ex.StackTrace));
            }
        }
    }
}
